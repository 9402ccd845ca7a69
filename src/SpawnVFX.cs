/*
 * Each time its state is entered, spawns a particle effect prefab from Resources at a named socket
 * transform, keeps it following the socket during the state, and hands it to a VFXFadeOut
 * component for release. The socket is found once, falling back to the animator's own transform.
 * With releaseOnExit, the effect is released when the state exits; otherwise it is released at
 * once while its emitters keep running. OnDestroy releases whatever effect is still tracked.
 */
using System;
using JsonFx.Json;
using UnityEngine;


public class SpawnVFX : StateMachineBehaviour
{
    [SerializeField]
    private string vfxPrefabResource;
    [SerializeField]
    private bool releaseOnExit;
    [SerializeField]
    private string socketName;
    [SerializeField]
    private Vector3 worldOffset;
    [SerializeField]
    private float releaseTime = 1f;
    [SerializeField]
    private bool trackSocketPosition = true;
    [SerializeField]
    private bool trackSocketRotation = true;

    /// <summary>
    /// Only the most recently spawned effect is tracked; a later entry overwrites this field and
    /// vfxTransform.
    /// </summary>
    VFXFadeOut vfxFader;

    Transform vfxTransform;
    Transform socket;

    private bool initialised;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if (!initialised)
        {
            //Find spawn point
            if (!String.IsNullOrEmpty(socketName) && animator != null)
            {
                socket = FindChild(animator.transform, socketName);
            }
            // Also covers a socket name that matches no transform.
            if (socket == null && animator != null)
            {
                socket = animator.transform;
            }

            initialised = true;
        }
        if (socket != null)
        {
            // worldOffset is added in world space, so it does not turn with the socket.
            Vector3 startPosition = socket.position + worldOffset;
            Quaternion startOrientation = socket.rotation;

            //Spawn VFX at socket

            GameObject vfxPrefab = Resources.Load<GameObject>(vfxPrefabResource);
            if (vfxPrefab != null)
            {
                GameObject vfx = Instantiate(vfxPrefab, startPosition, startOrientation) as GameObject;
                if (vfx != null)
                {
                    vfxTransform = vfx.transform;
                    //Get VFX fader
                    vfxFader = vfx.GetComponent<VFXFadeOut>();
                    if (vfxFader == null)
                        vfxFader = vfx.AddComponent<VFXFadeOut>();
                    if (vfxFader != null)
                    {
                        // releaseTime is passed as the fader's destroy delay, whether release
                        // starts now or at state exit.
                        vfxFader.DestroyInSecs = releaseTime;
                        if (!releaseOnExit) //then spawn and forget
                        {
                            vfxFader.DontStopEmitters = true; //Dont stop spawning new particles
                            vfxFader.StartReleasing();
                        }
                    }
                }
            }
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        // Effects released at spawn still follow the socket here, because their fader stays
        // tracked.
        if (vfxFader != null && socket != null)
        {
            if (trackSocketPosition)
            {
                vfxTransform.position = socket.position + worldOffset;
            }
            if (trackSocketRotation)
            {
                vfxTransform.rotation = socket.rotation;
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        if (releaseOnExit && vfxFader != null)
        {
            vfxFader.StartReleasing();
        }
    }

    /// Recursively finds the transform (this one or a descendant) with the given name
    /// Returns null if no such transform found
    public static Transform FindChild(Transform transform, string name)
    {
        if (transform.name == name)
            return transform;

        // The search is depth-first, so when several descendants share the name, the first match
        // in child order wins.
        foreach (Transform child in transform)
        {
            Transform result = FindChild(child, name);
            if (result != null)
                return result;
        }
        return null;
    }

    private void OnDestroy()
    {
        //release any spawned VFX (this will release tracking)
        if (vfxFader != null)
        {
            vfxFader.StartReleasing();
        }
    }
}
