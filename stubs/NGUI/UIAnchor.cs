// Stand-in for NGUI's UIAnchor (NGUI UI library): pins an object to a side of the screen with a pixel
// offset. It keeps its side and offset; with no screen drawn it moves nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Side side = Side.Center;
    public Vector2 pixelOffset = Vector2.zero;
}
