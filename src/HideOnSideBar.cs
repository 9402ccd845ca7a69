/*
 * Fades its widget out as the side bar slides open, or toggles its GameObject when it has no
 * widget. It listens to whichever bar is current at Start.
 */
using UnityEngine;

public class HideOnSideBar : MonoBehaviour
{
    UIWidget widget;
    SideBar sb;

    void Start()
    {
        widget = GetComponent<UIWidget>();
        sb = SideBar.Current;
        if (sb)
        {
            sb.VisibilityChanged += VisibilityChanged;
        }
    }

    void OnDestroy()
    {
        if (sb)
        {
            sb.VisibilityChanged -= VisibilityChanged;
        }
    }

    void VisibilityChanged(float visibility)
    {
        if (this) // check MonoBehavior is not destroyed
        {
            if (widget)
            {
                // Fades three times faster than the bar opens: visibility 0.2 gives alpha 0.4, and
                // from about 0.33 up the widget is fully transparent.
                widget.alpha = Mathf.Clamp(1.0f - visibility * 3, 0, 1);
            }
            else
            {
                gameObject.SetActive(visibility < 0.5f);
            }
        }
    }
}
