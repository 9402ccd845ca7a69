// Stand-in for NGUI's NGUIMath (NGUI UI library): pivot offsets, texture coordinates, hex colours,
// spring steps and the bounds of the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
    // The pivot as a fraction of the widget's size from its bottom-left corner.
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        var v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    // A pixel rectangle of a width x height texture as 0..1 texture coordinates.
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        if (width == 0 || height == 0) return rect;
        return new Rect(rect.x / width, rect.y / height, rect.width / width, rect.height / height);
    }

    // 0xRRGGBBAA as a colour.
    public static Color HexToColor(uint val)
    {
        return new Color(((val >> 24) & 0xFF) / 255f, ((val >> 16) & 0xFF) / 255f, ((val >> 8) & 0xFF) / 255f, (val & 0xFF) / 255f);
    }

    // One frame's step of a spring from 'from' towards 'to'; a stronger spring closes more of the gap.
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, 1f - Mathf.Exp(-strength * deltaTime));
    }

    // The bounds of every widget at or below content, in relativeTo's space; empty at the origin if none.
    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return WidgetBounds(trans, trans, false); }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return WidgetBounds(trans, trans, considerInactive); }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return WidgetBounds(content, relativeTo, false); }

    // The bounds of every enabled widget at or below trans, in world space.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        return WidgetBounds(trans, null, false);
    }

    static Bounds WidgetBounds(Transform content, Transform relativeTo, bool considerInactive)
    {
        if (content == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool any = false;
        var b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (var w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !w.enabled) continue;
            foreach (var corner in w.worldCorners)
            {
                var p = relativeTo != null ? relativeTo.InverseTransformPoint(corner) : corner;
                if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
                else b.Encapsulate(p);
            }
        }
        return b;
    }
}
