/*
 * Positions objects relative to the camera and converts points between model, view, screen and UI
 * space. Model and view space differ only by swapped y and z. Ground picking raycasts onto the y =
 * 0 plane and returns the hit with its z moved into y. UI positions go from the world camera to
 * screen pixels and then through the UI camera. The bounce helper builds and plays a two-step
 * scale sequence.
 */
using UnityEngine;

public static class TileViewUtils
{
    /// <summary>
    /// The ground is the horizontal plane through the origin, y = 0.
    /// </summary>
    private static readonly Plane groundPlane = new Plane(Vector3.up, Vector3.zero);

    //  Transform utils

    public static void PushAwayFromCamera(GameObject go, float amountToPush, Camera camera)
    {
        // store current rotation
        Quaternion tempEulers = go.transform.rotation;

        //rotate and position so the probe is facing the camera
        go.transform.rotation = Quaternion.LookRotation(camera.transform.forward, Vector3.up);
        // Translate works in local space, so after facing along the camera's forward this moves
        // the object directly away from the camera; the restored rotation means only the position
        // changes.
        go.transform.Translate(Vector3.forward * amountToPush);

        //set rotation back to saved
        go.transform.rotation = tempEulers;
    }

    public static void FaceToCamera(Transform transform, Camera theCamera)
    {
        // This copies the camera's viewing direction rather than pointing at the camera's
        // position.
        transform.forward = theCamera.transform.forward;
    }

    //  Position conversion

    public static Vector3 ModelToView(Vector3 modelPosition)
    {
        // Swaps y and z, e.g. (1, 2, 3) becomes (1, 3, 2); the swap is its own inverse, which is
        // why ViewToModel is identical.
        return new Vector3(modelPosition.x, modelPosition.z, modelPosition.y);
    }

    public static Vector3 ViewToModel(Vector3 position)
    {
        return new Vector3(position.x, position.z, position.y);
    }

    public static Vector3 UIPositionFromWorldView(Vector3 viewPosition, Transform uiTransform)
    {
        if (WorldView.Current != null && WorldView.Current.Camera != null && WorldView.Current.Camera.theCamera != null)
        {
            return UIPositionFromView(WorldView.Current.Camera.theCamera, viewPosition, uiTransform);
        }

        // Without a world camera, the view position is returned unconverted.
        return viewPosition;
    }

    public static Vector3 UIPositionFromView(Camera worldCamera,Vector3 viewPosition, Transform uiTransform)
    {
        if(worldCamera != null)
        {
            // The result is in pixels, with z holding the distance from the world camera.
            Vector3 viewWorldspace = worldCamera.WorldToScreenPoint(viewPosition);
            Camera uiCamera = RootUI.Instance.Camera.GetComponent<Camera>();
            //This is the position in world space, as UI is in our 2D space
            Vector3 uiWorldspace = uiCamera.ScreenToWorldPoint(viewWorldspace);

            // Without a UI transform, z keeps the world camera distance.
            if(uiTransform != null) {
                //We must match Z to be able to click on it!
                uiWorldspace.z = uiCamera.WorldToScreenPoint(uiTransform.position).z;
            }

            return uiWorldspace;
        }
        return viewPosition;
    }

    public static Vector3 GetGroundPointFromScreenCenter(Camera camera)
    {
        return GetGroundPointFromScreen(camera, new Vector3(Screen.width * 0.5f, Screen.height * 0.5f));
    }

    public static Vector3 GetGroundPointFromScreen(Camera camera, Vector2 pos, float heightOffest = 0)
    {
        Ray ray = camera.ScreenPointToRay(pos);

        float d;
        // d is the distance along the ray to the y = 0 plane.
        groundPlane.Raycast(ray, out d);

        // The offset is subtracted along the ray, not vertically, e.g. a hit at distance 10 with
        // offset 2 gives the point 8 units along the ray.
        Vector3 hitPosition = ray.GetPoint(d - heightOffest);

        Vector3 newPosition = hitPosition;
        // A ground hit has y near 0, so (4, 0, 7) becomes (4, 7, 0).
        newPosition.y = newPosition.z;
        newPosition.z = 0;

        return newPosition;
    }

    public static Holoville.HOTween.Sequence DoBounceAnimation(Transform t, Holoville.HOTween.Sequence bounceSeq = null, float scale = 1.2f, float time = 0.3f, float originalScale = 1.0f)
    {
        if (bounceSeq != null)
        {
            // The previous sequence is killed so two sequences don't drive localScale at once.
            bounceSeq.Kill();
        }

        var baseScale = originalScale;
        // With the defaults, the scale grows from 1 to 1.2 over 0.3 seconds, then returns to 1
        // over 0.45 seconds.
        float scaledScale = baseScale * scale;
        bounceSeq = new Holoville.HOTween.Sequence();
        bounceSeq.Append(Holoville.HOTween.HOTween.To(t, time, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(scaledScale, scaledScale, scaledScale)).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
        var downParms = new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(baseScale, baseScale, baseScale)).Ease(Holoville.HOTween.EaseType.EaseOutBack);
        // EaseOutBack overshoots, so completion snaps the scale exactly back to the base value.
        downParms.OnComplete(p_callbackData => { t.localScale = Vector3.one * baseScale; });
        bounceSeq.Append(Holoville.HOTween.HOTween.To(t, time * 1.5f, downParms));
        bounceSeq.Play();

        return bounceSeq;
    }

}
