using UnityEngine;

/// <summary>
/// The ViewRotater class will find this component under its target and direct the center of its circle
/// to be on the transform in Focus.  It is expected to be on a simple GameObject under the target object
/// that you would like the view rotater to focus on.  If no Focus is set, this object itself is used.
/// Without this component, the view rotater looks for a SkinnedMeshRenderer, then a MeshFilter, and finally
/// uses the transform of the target itself.  This last resort will still work for filling the viewport but will
/// appear to rotate around the center of the mecha and not its chest.
/// </summary>
public class ViewRotaterFocusPoint : MonoBehaviour
{
    public GameObject Focus;

    public void Awake()
    {
        // An unset Focus makes this object itself the focus point.
        if (!Focus)
            Focus = this.gameObject;
    }
}
