// Stand-in for NGUI's UIPanel (NGUI UI library): groups the widgets below it, with an alpha, a depth and
// an optional clip region. It keeps what is set on it and draws nothing; anchors move its clip region.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    // Centre x, y and size z, w of the clip region in local space.
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public bool widgetsAreStatic;
    public bool cullWhileDragging = true;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }

    public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }

    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    // The clip region moved by the clip offset; an unclipped panel covers the screen.
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public float width { get { return finalClipRegion.z; } }

    public override Vector3[] worldCorners
    {
        get
        {
            var r = finalClipRegion;
            float hx = r.z * 0.5f, hy = r.w * 0.5f;
            return new[]
            {
                transform.TransformPoint(r.x - hx, r.y - hy, 0f),
                transform.TransformPoint(r.x - hx, r.y + hy, 0f),
                transform.TransformPoint(r.x + hx, r.y + hy, 0f),
                transform.TransformPoint(r.x + hx, r.y - hy, 0f),
            };
        }
    }

    public override float CalculateFinalAlpha(int frameID)
    {
        var parent = transform.parent;
        var parentPanel = parent != null ? parent.GetComponentInParent<UIPanel>() : null;
        return mAlpha * (parentPanel != null ? parentPanel.CalculateFinalAlpha(frameID) : 1f);
    }

    // Marks every widget for a rebuild; nothing is drawn, so there is nothing to rebuild.
    public void Invalidate(bool includeChildren) { }

    protected override void OnAnchor()
    {
        if (mClipping == UIDrawCall.Clipping.None) return;
        var pos = transform.localPosition;
        float cx = pos.x + mClipOffset.x + mClipRange.x;
        float cy = pos.y + mClipOffset.y + mClipRange.y;
        float left = cx - mClipRange.z * 0.5f, right = cx + mClipRange.z * 0.5f;
        float bottom = cy - mClipRange.w * 0.5f, top = cy + mClipRange.w * 0.5f;
        ApplyAnchors(ref left, ref bottom, ref right, ref top);
        mClipRange = new Vector4(
            (left + right) * 0.5f - pos.x - mClipOffset.x,
            (bottom + top) * 0.5f - pos.y - mClipOffset.y,
            right - left,
            top - bottom);
    }

    public static UIPanel Find(Transform trans) { return Find(trans, false, -1); }

    // The nearest panel at or above trans; with createIfMissing, one is added to the topmost object.
    public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
    {
        if (trans == null) return null;
        var panel = trans.GetComponentInParent<UIPanel>();
        if (panel == null && createIfMissing)
        {
            panel = trans.root.gameObject.AddComponent<UIPanel>();
            if (layer >= 0) NGUITools.SetLayer(panel.gameObject, layer);
        }
        return panel;
    }
}
