// Stand-in for NGUI's UICenterOnChild (NGUI UI library): centres a scroll view on its nearest child when
// a drag ends; with no drags here it only marks the scroll view.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
}
