// Stand-in for NGUI's UIDragDropItem (NGUI UI library): an item that can be dragged and dropped. The
// drag messages start and end the drop; the surface is the object under the touch when it ends.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    protected bool mDragging;

    void OnDragStart()
    {
        if (!enabled || mDragging) return;
        OnDragDropStart();
    }

    void OnDragEnd()
    {
        if (!enabled || !mDragging) return;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropStart()
    {
        mDragging = true;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mDragging = false;
    }
}
