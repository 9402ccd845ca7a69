// Stand-in for NGUI's UIDragScrollView (NGUI UI library): passes drags on its object to a scroll view;
// with no input here it is only a marker.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
