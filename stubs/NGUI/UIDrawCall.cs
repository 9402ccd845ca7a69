// Stand-in for NGUI's UIDrawCall (NGUI UI library): only its clipping modes are used; nothing is drawn.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None,
        TextureMask,
        SoftClip,
    }
}
