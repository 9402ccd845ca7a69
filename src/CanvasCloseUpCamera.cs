using UnityEngine;

public class CanvasCloseUpCamera : SpecialCamera
{
    /// <summary>
    /// Last mouse position while the button is held; null between drags, so the first frame of a
    /// drag only records a position and never jumps.
    /// </summary>
    private Vector3? prevTouch;
    private float targetRotation;
    private float targetHeight;

    // The addition to this camera is that we want to show the animated 3D interface made of canvas
    // For troops only, find the TroopViewComponent so we can position it relative to that
    private TroopViewComponent troopView;

    public override void StartFollowingEntity(TileEntity entity, Camera camera, Vector3 currentGroundPos)
    {
        base.StartFollowingEntity(entity, camera, currentGroundPos);

        // See if there is a TroopViewComponent for this entity and remember it
        if (targetEntityView != null)
        {
            troopView = targetEntityView.FindViewComponent<TroopViewComponent>();
        }
    }

    protected override void DoCameraLogic(Camera theCamera)
    {
        if (targetEntity == null)
        {
            CancelCamera(theCamera, true);
            return;
        }

        // A removed or dead troop ends the view and drops the reference so later frames take the
        // null branch.
        if (targetEntity.IsRemoved || !targetEntity.Status.Alive)
        {
            CancelCamera(theCamera, true);
            targetEntity = null;
            return;
        }

        if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.MoveableCanvasTroopCam))
        {
            // If the mouse is pressed, allow the player to move the camera a little
            if (Input.GetMouseButton(0))
            {
                Vector3 touchPos = Input.mousePosition;
                if (this.prevTouch != null)
                {
                    // Dragging right gives a negative x delta and turns the view the other way;
                    // dragging up lowers targetHeight.
                    Vector3 delta = this.prevTouch.Value - touchPos;
                    // Rotation is clamped right after each change, so it stays within minus the
                    // left extent and plus the right extent in degrees.
                    targetRotation += delta.x * GameFeatures.Instance.CanvasCam_RotSpeed;
                    if (targetRotation < -GameFeatures.Instance.CanvasCam_RotationExtentLeft)
                    {
                        targetRotation = -GameFeatures.Instance.CanvasCam_RotationExtentLeft;
                    }
                    if (targetRotation > GameFeatures.Instance.CanvasCam_RotationExtentRight)
                    {
                        targetRotation = GameFeatures.Instance.CanvasCam_RotationExtentRight;
                    }
                    // Height is clamped with max checked first, then min; if min exceeds max, min
                    // wins.
                    targetHeight -= delta.y * GameFeatures.Instance.CanvasCam_HeightSpeed;

                    if (targetHeight > GameFeatures.Instance.CanvasCam_MaxHeight)
                    {
                        targetHeight = GameFeatures.Instance.CanvasCam_MaxHeight;
                    }

                    if (targetHeight < GameFeatures.Instance.CanvasCam_MinHeight)
                    {
                        targetHeight = GameFeatures.Instance.CanvasCam_MinHeight;
                    }
                }
                this.prevTouch = touchPos;
            }
            else
            {
                this.prevTouch = null;
            }
        }

        // We want to look at the entity, from somewhere else
        Vector3 focusPos = targetEntity.ProjectedViewPosition;

        if (troopView != null)
        {
            // Newer troop graphics support canvas, grab that instead (slightly different from what we use for combat)
            focusPos = troopView.transform.position;
        }

        // Go away from the entity by a bit to get some perspective
        Vector3 away = new Vector3(1.0f, 0, -1.0f);
        // The offset starts diagonally at 45 degrees with length about 1.41, so the horizontal
        // distance is about 1.41 times CanvasCam_Distance, turned by the player's rotation.
        away = Quaternion.Euler(0.0f, targetRotation, 0.0f) * away;

        Vector3 camPos = focusPos + away * GameFeatures.Instance.CanvasCam_Distance;

        // Consider the total height of the troop plus whatever height is added there
        camPos.y += EntityTemplateCommonUtils.GetProjectileTargetHeight(targetEntity.TemplateAsTroop) + GameFeatures.Instance.CanvasCam_BaseHeight + targetHeight;

        // FocusHeight scales the troop height; for example 0.5 with a troop height of 2 aims one
        // unit above the focus point.
        focusPos.y += EntityTemplateCommonUtils.GetProjectileTargetHeight(targetEntity.TemplateAsTroop) * GameFeatures.Instance.CanvasCam_FocusHeight;

        // Lerp by deltaTime times speed eases toward the target; if that product reaches 1 or more
        // the camera snaps there in one frame.
        Vector3 curPos = Vector3.Lerp(theCamera.transform.position, camPos, Time.deltaTime * GameFeatures.Instance.FightCam_MoveSpeed);
        theCamera.transform.position = curPos;

        // Look at the entity
        Quaternion lookQuat = Quaternion.LookRotation(focusPos - curPos, new Vector3(0.0f, 1.0f, 0.0f));
        // Turn the camera towards it
        theCamera.transform.rotation = Quaternion.Slerp(theCamera.transform.rotation, lookQuat, Time.deltaTime * GameFeatures.Instance.FightCam_RotateSpeed);
    }

    protected override float GetReturnDuration()
    {
        return GameFeatures.Instance.TechniqueCam_ReturnDuration;
    }

    public override bool CancelledByTouch()
    {
        // Touch only cancels while the return timer is running, never during the follow itself.
        return cameraReturnTimer > 0;
    }
}
