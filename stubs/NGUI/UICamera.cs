// Stand-in for NGUI's UICamera (NGUI UI library): the camera that turns input into UI events. There is
// no input and no physics here, so no touch is current, nothing is hovered and raycasts hit nothing.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
    }

    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    public static Vector3 lastWorldPosition = Vector3.zero;

    Camera mCam;

    public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

    // Finds the UI object under a screen point and makes it the hovered object; nothing is ever hit.
    public static bool Raycast(Vector3 inPos)
    {
        hoveredObject = null;
        return false;
    }
}
