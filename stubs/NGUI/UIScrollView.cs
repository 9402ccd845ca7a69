// Stand-in for NGUI's UIScrollView (NGUI UI library): moves the content under a clipped panel, keeping
// the clip region in place, and can pull the content back inside the clip region. With no input here,
// presses and drags carry no movement; a scroll moves the content by its delta along the scroll axis.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public bool iOSDragEmulation = true;
    public UICenterOnChild centerOnChild;

    bool mPressed;
    bool mDragging;
    UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    public bool isDragging { get { return mPressed && mDragging; } }

    // The bounds of the content, in this object's space.
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }

    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

    public void Press(bool pressed)
    {
        mPressed = pressed;
        if (pressed) return;
        mDragging = false;
        if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None);
    }

    // Follows the current touch; there is none, so nothing moves.
    public void Drag()
    {
        var touch = UICamera.currentTouch;
        if (!mPressed || touch == null) return;
        mDragging = true;
        var delta = new Vector3(canMoveHorizontally ? touch.delta.x : 0f, canMoveVertically ? touch.delta.y : 0f);
        MoveRelative(delta);
    }

    public void Scroll(float delta)
    {
        if (!enabled) return;
        if (canMoveVertically) MoveRelative(new Vector3(0f, -delta));
        else if (canMoveHorizontally) MoveRelative(new Vector3(delta, 0f));
    }

    // Moves the content; the panel's clip offset moves back by as much, so the clip region stays put.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null)
        {
            var co = panel.clipOffset;
            panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
        }
    }

    // Pulls the content back inside the clip region, at once or by a spring; false if it was inside.
    public bool RestrictWithinBounds(bool instant)
    {
        if (panel == null) return false;
        var b = bounds;
        var clip = panel.finalClipRegion;
        var offset = Vector3.zero;
        if (canMoveHorizontally) offset.x = Constrain(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, false);
        if (canMoveVertically) offset.y = Constrain(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, true);
        if (offset.sqrMagnitude < 0.01f) return false;
        if (instant) MoveRelative(offset);
        else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
        return true;
    }

    // The shift that brings [min, max] inside [clipMin, clipMax]; content smaller than the clip keeps to
    // the start edge (the top when vertical, the left otherwise).
    static float Constrain(float min, float max, float clipMin, float clipMax, bool fromTop)
    {
        if (max - min <= clipMax - clipMin) return fromTop ? clipMax - max : clipMin - min;
        if (min > clipMin) return clipMin - min;
        if (max < clipMax) return clipMax - max;
        return 0f;
    }
}
