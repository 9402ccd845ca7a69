/*
 * Plays an intro animation from a configured prefab and drives the camera from the animated
 * object's transform until the animation stops. StartFollowingEntity loads the asset, instantiates
 * it and starts its "Intro" clip, and DoCameraLogic then copies the object's position, offset by
 * cameraOriginalPosition, and its rotation to the camera each frame. The camera cancels itself
 * when no Animation was found, or once the clip stops playing, destroying the instantiated object
 * in that case.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class CanvasIntroCamera : SpecialCamera
{
    private Animation animatedTarget;

    public override void StartFollowingEntity(TileEntity entity, Camera camera, Vector3 currentGroundPos)
    {
        base.StartFollowingEntity(entity, camera, currentGroundPos);

        // Pick the prefab we should use for the intro animation
        UnityAsset cameraIntro = Config.Shared.globals.introCamera;
        // The shared config's intro asset wins, and the baked config is read only when the shared
        // one is null.
        if (cameraIntro == null)
        {
            cameraIntro = Config.SharedBaked.globals.introCamera;
        }
        if (cameraIntro != null)
        {
            GameObject introPrefab = ResourceLoader.Instance.Load(cameraIntro) as GameObject;
            if (introPrefab != null)
            {
                // Start it up
                GameObject introGo = Object.Instantiate<GameObject>(introPrefab);
                if (introGo != null)
                {
                    animatedTarget = introGo.GetComponent<Animation>();
                    if (animatedTarget != null)
                    {
                        animatedTarget.Play("Intro");
                    }
                }
            }
        }
    }

    protected override void DoCameraLogic(Camera theCamera)
    {
        if (animatedTarget == null)
        {
            CancelCamera(theCamera, true);
            return;
        }

        // Tell it to end if the animation is over
        if (!animatedTarget.isPlaying)
        {
            // Actually go away
            Object.Destroy(animatedTarget.gameObject);
            CancelCamera(theCamera, true);
            return;
        }

        // The animated position is added to cameraOriginalPosition, so the animation moves the
        // camera relative to where it stood.
        theCamera.transform.position = cameraOriginalPosition + animatedTarget.gameObject.transform.position;
        theCamera.transform.rotation = animatedTarget.gameObject.transform.rotation;
    }

    protected override float GetReturnDuration()
    {
        return 0.0f;
    }

    public override bool CancelledByTouch()
    {
        // You may not cancel this by touch!
        return false;
    }
}
