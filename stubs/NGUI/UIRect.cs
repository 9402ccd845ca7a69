// Stand-in for NGUI's UIRect (NGUI UI library): the base of widgets and panels. It holds the four edge
// anchors and the alpha chain; anchors are applied on Start and whenever UpdateAnchors is called.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    public abstract float alpha { get; set; }

    // This rect's edges as world-space corners: bottom-left, top-left, top-right, bottom-right.
    public abstract Vector3[] worldCorners { get; }

    bool isAnchored
    {
        get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
    }

    // Own alpha times the alpha of the nearest rect above this one.
    public virtual float CalculateFinalAlpha(int frameID)
    {
        var parent = transform.parent;
        var parentRect = parent != null ? parent.GetComponentInParent<UIRect>() : null;
        return alpha * (parentRect != null ? parentRect.CalculateFinalAlpha(frameID) : 1f);
    }

    public void UpdateAnchors()
    {
        if (isAnchored) OnAnchor();
    }

    // Sets the rect from its anchors: left, bottom, right and top in the parent's space.
    protected abstract void OnAnchor();

    // Moves the edges that have an anchor target to the target's edge (relative) plus the offset (absolute).
    protected void ApplyAnchors(ref float left, ref float bottom, ref float right, ref float top)
    {
        var parent = transform.parent;
        if (leftAnchor.target) left = AnchorValue(leftAnchor, parent, true);
        if (rightAnchor.target) right = AnchorValue(rightAnchor, parent, true);
        if (bottomAnchor.target) bottom = AnchorValue(bottomAnchor, parent, false);
        if (topAnchor.target) top = AnchorValue(topAnchor, parent, false);
    }

    static float AnchorValue(AnchorPoint anchor, Transform relativeTo, bool horizontal)
    {
        var rect = anchor.target.GetComponent<UIRect>();
        var corners = rect != null ? rect.worldCorners : new[] { anchor.target.position, anchor.target.position };
        float min = float.MaxValue, max = float.MinValue;
        foreach (var corner in corners)
        {
            var p = relativeTo != null ? relativeTo.InverseTransformPoint(corner) : corner;
            var v = horizontal ? p.x : p.y;
            min = Mathf.Min(min, v);
            max = Mathf.Max(max, v);
        }
        return Mathf.Lerp(min, max, anchor.relative) + anchor.absolute;
    }

    protected virtual void Awake() { }

    protected virtual void OnEnable() { OnInit(); }

    protected virtual void OnInit() { }

    protected virtual void OnDisable() { }

    protected void Start()
    {
        OnStart();
        UpdateAnchors();
    }

    protected virtual void OnStart() { }
}
