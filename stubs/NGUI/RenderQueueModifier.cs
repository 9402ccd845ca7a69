// Stand-in for RenderQueueModifier, the NGUI add-on that draws an object's renderers in front of
// a widget: it holds the widget and the side; there is no drawing to reorder.
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour
{
    public enum RenderType
    {
        FRONT,
    }

    public UIWidget m_target;
    public RenderType m_type = RenderType.FRONT;
}
