/*
 * Each frame, moves the camera toward the ground point at the screen centre, clamped to the
 * world's width and height, keeps its current height, and turns it to look straight down. For the
 * first two seconds after StartFollowingEntity, if SetShouldFollow(true) was called and a target
 * exists, the target's centre is used instead. It cannot be cancelled by touch.
 */
using UnityEngine;

public class EditCamera : SpecialCamera
{
    private float timeActive;
    private bool shouldFollow;

    protected override void DoCameraLogic(Camera theCamera)
    {
        Vector2 middleOfScreen = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        // The ground point's depth comes back in y, so it is moved into z below; the z clamp
        // against Setup.Height and the use of CenterPosition.y for z follow the same mapping.
        Vector3 endPos3D = TileViewUtils.GetGroundPointFromScreen (theCamera, middleOfScreen, 0.0f);
        // Do not lerp the y.
        endPos3D.z = endPos3D.y;
        Vector3 theCamPos = theCamera.transform.position;
        endPos3D.y = theCamPos.y;

        // Now clamp the endPos between care areas (map dimensions)
        if (endPos3D.x < 0)
        {
            endPos3D.x = 0;
        }
        // With a width of 40, x = -3 becomes 0 and x = 45 becomes 40.
        if (endPos3D.x > WorldView.Current.World.Setup.Width)
        {
            endPos3D.x = WorldView.Current.World.Setup.Width;
        }

        if (endPos3D.z < 0)
        {
            endPos3D.z = 0;
        }
        if (endPos3D.z > WorldView.Current.World.Setup.Height)
        {
            endPos3D.z = WorldView.Current.World.Setup.Height;
        }

        // Start off by center the building, then allow the player to control it
        if (timeActive < 2 && shouldFollow && targetEntity != null)
        {
            Vector3 tePos = targetEntity.CenterPosition;
            endPos3D.x = tePos.x;
            endPos3D.z = targetEntity.CenterPosition.y;
        }

        // Activate as normal by moving to the center of the screen
        theCamera.transform.position = Vector3.Lerp(theCamera.transform.position,
                              endPos3D,
                              Time.deltaTime * GameFeatures.Instance.EditCam_MoveSpeed);

        // Looking along -y with +z as up points the camera straight down. With deltaTime 0.02 and
        // speed 5, each frame covers 10% of the remaining turn, as the position lerp above does.
        theCamera.transform.rotation = Quaternion.Slerp(theCamera.transform.rotation,
                                                        Quaternion.LookRotation(new Vector3(0, -1, 0), new Vector3(0, 0, 1)),
                                                        Time.deltaTime * GameFeatures.Instance.EditCam_RotateSpeed);
        // The only reset is in StartFollowingEntity; once this reaches 2, centring stops and the
        // screen centre is followed.
        timeActive += Time.deltaTime;
    }

    public override void StartFollowingEntity (TileEntity entity, Camera camera, Vector3 currentGroundPos)
    {
        base.StartFollowingEntity (entity, camera, currentGroundPos);
        timeActive = 0;
    }

    public override bool CancelledByTouch() {
        return false;
    }

    protected override float GetReturnDuration ()
    {
        return GameFeatures.Instance.EditCam_ReturnSpeed;
    }

    public void SetShouldFollow(bool shouldFollowEntity) 
    {
        shouldFollow = shouldFollowEntity;
    }

}
