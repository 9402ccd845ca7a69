// Stand-in for NGUI's UIRoot (NGUI UI library): the top of a UI hierarchy. Its active height is the
// screen height kept between the minimum and maximum heights.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    public int activeHeight
    {
        get { return Mathf.Clamp(Screen.height, minimumHeight, Mathf.Max(minimumHeight, maximumHeight)); }
    }
}
