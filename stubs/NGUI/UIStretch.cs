// Stand-in for NGUI's UIStretch (NGUI UI library): stretches an object to the screen; it only needs to
// be a component that can be turned on and off.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
}
