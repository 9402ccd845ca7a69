/*
 * Holds the state of one mana particle: the spline path and parameters its current animator
 * writes, its start points, and the slot it belongs to. Ownership goes through ManaAnimator.
 * SetNewAnimator tells the previous animator to release the element before switching, and
 * animators check IsManaAnimator to know whether they still own it. Destroying the element or
 * calling RemoveFromSlot disconnects it from its ManaSlot.
 */
using System;
using UnityEngine;

public class ManaElement : MonoBehaviour
{
    public IManaParticleAnimator ManaAnimator {get; private set;}

    public Vector3 StartPointWorld;
    public Vector2 StartPointUI;
    public float Progress;

    public float Rotation;
    public float RadiusMultiplier;
    public int Index;
    public Vector2[] path;

    GameObject ManaParticle;

    public bool InHand;
    public ManaSlot ManaSlot;

    ParticleRenderer[] particleRenderers;

    void Awake()
    {
        // Cached once, so renderers added to children later are not decayed.
        particleRenderers = gameObject.GetComponentsInChildren<ParticleRenderer>();
    }

    void OnDestroy()
    {
        if (ManaSlot)
        {
            ManaSlot.DisconnectManaElement();
        }
    }

    public bool IsManaAnimator(IManaParticleAnimator animator)
    {
        return ManaAnimator == animator;
    }

    public void SetNewAnimator(IManaParticleAnimator animator)
    {
        if (ManaAnimator != null)
        {
            // Lets the old owner drop the element from its own list before ownership changes.
            ManaAnimator.ReleaseManaElement(this);
        }

        ManaAnimator = animator;
    }

    public void DecayRenderers(float decay = 0.75f)
    {
        foreach (var r in particleRenderers)
        {
            // Compounds on every call; two calls at 0.75 leave 0.5625 of the size.
            r.maxParticleSize *= decay;
        }
    }

    public void ResetProgress()
    {
        Progress = 0;
    }

    public void CaptureStartPoint()
    {
        // Takes x and y of the world position and drops z.
        StartPointUI = new Vector2(transform.position.x, transform.position.y);
    }

    public void RemoveFromSlot()
    {
        if (ManaSlot)
        {
            ManaSlot.DisconnectManaElement();
        }
    }
}
