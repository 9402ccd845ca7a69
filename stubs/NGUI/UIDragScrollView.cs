// Stand-in for NGUI's UIDragScrollView (NGUI UI library): passes drags on its object to a scroll view;
// with no input here it only holds the scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
