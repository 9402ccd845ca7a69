/*
 * A context-menu panel that follows a tracked transform and closes when its background is clicked.
 * Start adds a background widget that covers the panel, and clicks on it go to
 * CloseFromBackground. Track sets the target and lifts this panel's depth above the target's
 * panel. LateUpdate moves the menu whenever the target has moved, then pushes it up so that
 * BoundWidget's bottom stays on screen. Subclasses can change the close, collider and offset
 * behaviour through the virtual hooks.
 */
using UnityEngine;
using com.torvinex.wolf.config;

[RequireComponent(typeof(UIPanel))]
public class BaseContextMenuOverlay : MonoBehaviour
{
    protected Transform trackingTransform;
    protected Vector3 trackingOffset;
    protected UIWidget backgroundCollider;

    public UIWidget BoundWidget;

    private Vector3 lastPos;
    protected virtual void Start()
    {
        AddBackgroundCollider();
    }

    protected virtual void AddBackgroundCollider()
    {
        // A second call, or a subclass that already set backgroundCollider, returns here so no
        // duplicate collider is added.
        if (backgroundCollider)
            return;

        var backgroundGO = NGUITools.AddChild(gameObject);
        backgroundCollider = backgroundGO.AddComponent<UIWidget>();
        backgroundCollider.depth = -1000;    // Arbitrarily chosen to ignore all of children's depths!

        backgroundGO.AddComponent<BoxCollider>();
        backgroundGO.AddComponent<ButtonSymbolMessage>().OnClickAction = CloseFromBackground;
        // Anchoring to this object with zero offsets stretches the widget over the whole overlay,
        // and auto-resize keeps the box collider at that size.
        backgroundCollider.autoResizeBoxCollider = true;
        backgroundCollider.SetAnchor(gameObject, 0, 0, 0, 0);

    }

    public void Track(Transform t, Vector3 offset)
    {
        trackingTransform = t;
        trackingOffset = offset;
        var trackPanel = UIPanel.Find(t);
        if (trackPanel)
        {
            // Put us on top of the panel we're tracking
            var ourPanel = GetComponent<UIPanel>();
            // This only ever raises our depth. For example, a tracked panel at depth 5 lifts ours
            // from 3 to 6, while ours at 10 stays at 10.
            if (ourPanel.depth <= trackPanel.depth)
                ourPanel.depth = trackPanel.depth + 1;
        }
    }

    protected virtual void LateUpdate()
    {
        if (trackingTransform)
        {
            var pos = trackingTransform.position;
            if (lastPos != pos)
            {
                lastPos = pos;
                // The world position is copied first and the offset is then added in local space,
                // so trackingOffset is measured in this overlay's parent units.
                transform.position = trackingTransform.position;
                transform.localPosition += trackingOffset;
                FitWithinScreen();
            }
        }
    }

    protected virtual void FitWithinScreen()
    {
        if (BoundWidget)
        {
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(BoundWidget.transform);
            float minY = -RootUI.Instance.Height * 0.5f;    // Assumes that the size is centered at 0,0
            // This treats localPosition.y as the menu's top edge. Example: with Height 600, minY
            // is -300; y = -250 with a bound height of 100 gives lowerEdge -350, so the menu moves
            // up by 50.
            float lowerEdge = transform.localPosition.y - bounds.size.y;
            if (lowerEdge < minY)
            {
                var offset = new Vector3(0, minY - lowerEdge);
                transform.localPosition += offset;
                OnFitWithinScreenOffset(offset);
            }
        }
    }

    protected virtual void OnFitWithinScreenOffset(Vector3 offset)
    {
    }

    protected virtual void CloseFromBackground()
    {
        Close();
    }

    public virtual void Close()
    {
        // Destroys the whole overlay object, including the background collider added as its child.
        Destroy(gameObject);
    }
}
