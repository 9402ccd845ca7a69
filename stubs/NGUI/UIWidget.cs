// Stand-in for NGUI's UIWidget (NGUI UI library): a rectangle with colour, alpha, depth, pivot and size.
// It keeps what is set on it and draws nothing; its geometry (corners, bounds, fill) is computed.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public bool autoResizeBoxCollider;

    protected UIPanel mPanel;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

    public float finalAlpha { get { return CalculateFinalAlpha(Time.frameCount); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    /// <summary>
    /// Only stores the pivot, unlike NGUI, which also moves the transform so the widget's rectangle
    /// stays where it was.
    /// </summary>
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    /// <summary>
    /// Width and height here take any value, zero or negative too, unlike NGUI, which raises a
    /// smaller value to the widget's minimum size.
    /// </summary>
    public int width
    {
        get { return mWidth; }
        set { mWidth = value; if (autoResizeBoxCollider) ResizeCollider(); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; if (autoResizeBoxCollider) ResizeCollider(); }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
        if (autoResizeBoxCollider) ResizeCollider();
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public UIPanel panel { get { if (mPanel == null) CreatePanel(); return mPanel; } }

    public UIPanel CreatePanel()
    {
        if (mPanel == null && enabled && gameObject.activeInHierarchy)
            mPanel = UIPanel.Find(transform, false, gameObject.layer);
        return mPanel;
    }

    public virtual Texture mainTexture { get { return null; } set { } }

    public virtual Material material { get { return null; } set { } }

    // Left, bottom, right and top of the drawn area in local space.
    public virtual Vector4 drawingDimensions
    {
        get
        {
            var offset = pivotOffset;
            float left = -offset.x * mWidth;
            float bottom = -offset.y * mHeight;
            return new Vector4(left, bottom, left + mWidth, bottom + mHeight);
        }
    }

    public Vector3[] localCorners
    {
        get
        {
            var offset = pivotOffset;
            float left = -offset.x * mWidth;
            float bottom = -offset.y * mHeight;
            float right = left + mWidth;
            float top = bottom + mHeight;
            return new[] { new Vector3(left, bottom), new Vector3(left, top), new Vector3(right, top), new Vector3(right, bottom) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            var corners = localCorners;
            for (int i = 0; i < 4; i++) corners[i] = transform.TransformPoint(corners[i]);
            return corners;
        }
    }

    // The widget's corners as bounds in its own space.
    public Bounds CalculateBounds()
    {
        var corners = localCorners;
        var b = new Bounds(corners[0], Vector3.zero);
        for (int i = 1; i < 4; i++) b.Encapsulate(corners[i]);
        return b;
    }

    // Fits a BoxCollider on this object, if any, to the widget's rectangle.
    public void ResizeCollider()
    {
        var box = GetComponent<BoxCollider>();
        if (box == null) return;
        var b = CalculateBounds();
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
    }

    // Anchors all four edges to go's edges.
    public void SetAnchor(GameObject go)
    {
        SetAnchor(go, 0, 0, 0, 0);
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        var t = go != null ? go.transform : null;
        leftAnchor.Set(t, 0f, left);
        bottomAnchor.Set(t, 0f, bottom);
        rightAnchor.Set(t, 1f, right);
        topAnchor.Set(t, 1f, top);
        UpdateAnchors();
    }

    // Brings the rectangle up to date: reapplies the anchors and refits the collider.
    public void UpdateRect()
    {
        UpdateAnchors();
        if (autoResizeBoxCollider) ResizeCollider();
    }

    protected override void OnAnchor()
    {
        var pos = transform.localPosition;
        var offset = pivotOffset;
        float left = pos.x - offset.x * mWidth;
        float bottom = pos.y - offset.y * mHeight;
        float right = left + mWidth;
        float top = bottom + mHeight;
        ApplyAnchors(ref left, ref bottom, ref right, ref top);
        mWidth = Mathf.RoundToInt(right - left);
        mHeight = Mathf.RoundToInt(top - bottom);
        transform.localPosition = new Vector3(left + offset.x * mWidth, bottom + offset.y * mHeight, pos.z);
        if (autoResizeBoxCollider) ResizeCollider();
    }

    protected override void OnInit()
    {
        mPanel = null;
        CreatePanel();
    }

    /// <summary>
    /// Only forgets the panel, unlike NGUI, which also removes the widget from its panel.
    /// </summary>
    protected override void OnDisable()
    {
        mPanel = null;
    }

    public virtual void MakePixelPerfect()
    {
        var pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
    }

    // Adds this widget's geometry; a plain widget has none.
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}
