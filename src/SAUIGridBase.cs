/*
 * Serves as an abstract base for scrolling NGUI grids. On start it creates one child UIPanel whose
 * clip region is anchored to this widget's edges, adds a scroll view, and optionally adds a
 * center-on-child helper and a drag collider. Subclasses size items with GetBounds and position
 * them with PlaceElement relative to the pivot. They track the first and last indices and
 * positions, which RemoveAll resets and the scroll helpers target. Press, drag and scroll events
 * on this widget are forwarded to the scroll view.
 */
using UnityEngine;

public abstract class SAUIGridBase : UIWidget
{
    public bool CellSizeFromWidget;
    public float CellWidth;
    public float CellHeight;
    public bool Horizontal;
    public bool BothDirection;
    public Vector2 ClipSoftness;
    /// <summary>
    /// Positions of the beginning and end of the content; the scroll helpers move the scroll view
    /// to their negation, and RemoveAll resets both to zero.
    /// </summary>
    protected Vector3 BeginningPosition;
    protected Vector3 EndPosition;
    public float Padding = 10f;
    protected SpringPanel spring;
    public bool CreateDragCollider = true;
    public bool CentreOnChild = false;

    public UIPanel GridPanel { get; protected set; }
    public UIScrollView ScrollView { get; protected set; }
    public UICenterOnChild CenterChild { get; protected set; }
    public UIDrawCall.Clipping Clipping = UIDrawCall.Clipping.SoftClip;
    public bool BoundsConsiderInactive = true;

    public int BeginningIndex { get; protected set; }
    public int EndIndex { get; protected set; }

    protected override void OnStart()
    {
        base.OnStart();
        InitGrid();
    }

    public virtual void InitGrid()
    {
        // Skipped outside play mode, so no panel or scroll view is created in the editor.
        if (!Application.isPlaying)
            return;
        var trans = transform;

        // The panel, scroll view and collider are created only once; later calls only reapply
        // clipping, anchors and movement.
        if (!GridPanel)
        {
            // Starts at -1, the same empty value RemoveAll restores.
            BeginningIndex = -1;
            CreatePanel();
            GridPanel = NGUITools.AddChild<UIPanel>(gameObject);
            var panel = this.panel;
			if (!panel)
			{
				panel = UIPanel.Find(cachedTransform, false, cachedGameObject.layer);
			}
            // One depth above the enclosing panel draws the grid content over it; with no panel
            // found, depth 2 is used.
            GridPanel.depth = panel ? panel.depth + 1 : 2;

            ScrollView = GridPanel.gameObject.AddComponent<UIScrollView>();
			if(CentreOnChild)
			{
				CenterChild = GridPanel.gameObject.AddComponent<UICenterOnChild>();
				ScrollView.centerOnChild = CenterChild;
			}
			if (CreateDragCollider)
            {
                gameObject.AddComponent<BoxCollider>();
                autoResizeBoxCollider = true;
                ResizeCollider();
            }
        }

        GridPanel.clipping = Clipping;
        GridPanel.clipSoftness = ClipSoftness;

		// All four anchors on this transform with zero offset make the clip region follow the
		// widget's rectangle exactly.
		GridPanel.leftAnchor.target = trans;
		GridPanel.leftAnchor.absolute = 0;
		GridPanel.rightAnchor.target = trans;
        GridPanel.rightAnchor.absolute = 0;
        GridPanel.topAnchor.target = trans;
        GridPanel.topAnchor.absolute = 0;
        GridPanel.bottomAnchor.target = trans;
        GridPanel.bottomAnchor.absolute = 0;
        GridPanel.UpdateAnchors();

        ScrollView.disableDragIfFits = true;
        // BothDirection overrides Horizontal and allows unrestricted movement.
        if (BothDirection)
            ScrollView.movement = UIScrollView.Movement.Unrestricted;
        else if (Horizontal)
            ScrollView.movement = UIScrollView.Movement.Horizontal;
        else
            ScrollView.movement = UIScrollView.Movement.Vertical;

        // The content pivot follows the widget pivot, so content lines up at the same corner or
        // edge that PlaceElement uses.
        ScrollView.contentPivot = pivot;
    }

    /// <summary>
    /// Shifts pos so the element's bounds, not its origin, line up with the pivot. For a Left
    /// pivot, a 100-wide element centred at 0 gets pos.x += 50, which puts its left edge at pos.x;
    /// for right pivots it gets pos.x -= 50. The vertical switch does the same for the top and
    /// bottom edges.
    /// </summary>
    protected virtual void PlaceElement(GameObject go, Bounds bounds, Vector3 pos)
    {
        var t1 = go.transform;
        switch (pivot)
        {
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.BottomLeft: pos.x += bounds.extents.x - bounds.center.x; break;
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.Bottom: pos.x -= bounds.center.x; break;
            default: pos.x -= bounds.extents.x + bounds.center.x; break;
        }
        switch (pivot)
        {
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.TopRight: pos.y -= bounds.extents.y + bounds.center.y; break;
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.Right: pos.y -= bounds.center.y; break;
            default: pos.y += bounds.extents.y - bounds.center.y; break;
        }

        t1.localPosition = pos;
    }
    protected virtual void EnsureScrollParent(Transform t)
    {
        // Reparents only when the parent differs, so an element already under the scroll view is
        // left where it is.
        if (t != null && ScrollView != null && t.parent != ScrollView.transform)
            t.parent = ScrollView.transform;
    }

    /// <summary>
    /// Picks the bounds in this order: the widget's own bounds when CellSizeFromWidget is set and a
    /// widget exists, then a fixed cell when both sizes are positive, then bounds computed from the
    /// children. For example, CellWidth 80 with CellHeight 0 falls through to the computed bounds.
    /// </summary>
    protected virtual Bounds GetBounds(Transform t)
    {
        if (CellSizeFromWidget)
        {
            UIWidget widget;
            if (widget = t.GetComponent<UIWidget>())
                return widget.CalculateBounds();
        }

        if (CellWidth <= 0 || CellHeight <= 0)
            return NGUIMath.CalculateRelativeWidgetBounds(t, BoundsConsiderInactive);
        return new Bounds(Vector3.zero, new Vector3(CellWidth, CellHeight));
    }

   /// <summary>
   /// True when the pivot sits at the far end of the scroll axis: right-side pivots for horizontal
   /// grids, bottom pivots for vertical ones.
   /// </summary>
   public virtual bool Reversed
   {
       get { return Horizontal && (pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight || pivot == UIWidget.Pivot.TopRight) ||
                   !Horizontal && (pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.BottomRight); }
    }

    public virtual void RemoveAll()
    {
        // Clears every child of the grid panel and resets the indices and positions to the empty
        // state.
        GameObjectUtils.DestroyChildren(GridPanel, false);
        BeginningIndex = -1;
        EndIndex = 0;
        BeginningPosition = Vector3.zero;
        EndPosition = Vector3.zero;
    }

    public virtual bool IsScrollNearBeginning(float range = 30)
    {
        if (!ScrollView)
            return true;

        Vector3 scrollPos = ScrollView.transform.localPosition;
        // Adds the scroll offset to the beginning position. With the default range of 30 and a
        // zero beginning, an offset of (-20, 10) counts as near and (-40, 0) does not.
        return (scrollPos.x + BeginningPosition.x > -range) && (scrollPos.y + BeginningPosition.y < range);
    }



    public virtual void ScrollToBeginning(float strength = 20f)
    {
        if (!ScrollView)
            return;

        // A positive strength animates there with a SpringPanel whose completion calls
        // FinishedScrolling; zero or less jumps immediately.
        if (strength > 0)
        {
            spring = SpringPanel.Begin(ScrollView.gameObject, -BeginningPosition, strength);
            spring.onFinished = FinishedScrolling;
        }
        else
        {
            ScrollView.transform.localPosition = -BeginningPosition;
        }
    }

    public virtual void ScrollToEnd(float strength = 20f)
    {
        if (!ScrollView)
            return;

        if (strength > 0)
        {
            StartedScrolling();
            spring = SpringPanel.Begin(ScrollView.gameObject, -EndPosition, strength);
            spring.onFinished = FinishedScrolling;
        }
        else
        {
            ScrollView.transform.localPosition = -EndPosition;
        }
    }


    protected virtual void StartedScrolling(){}
    protected virtual void FinishedScrolling(){}

    /// <summary>
    /// The drag collider created in InitGrid makes NGUI send these events here, so pressing or
    /// dragging anywhere on the widget moves the scroll view.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (ScrollView && enabled && NGUITools.GetActive(gameObject))
            ScrollView.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (ScrollView && NGUITools.GetActive(this))
            ScrollView.Drag();
    }

    void OnScroll(float delta)
    {
        if (ScrollView && NGUITools.GetActive(this))
            ScrollView.Scroll(delta);
    }
}
