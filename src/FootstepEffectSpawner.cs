/*
 * Watches registered foot objects each frame and raises OnSpawnVFX once per footfall, when a foot
 * drops below the floor height. Each foot's FootstepTracker remembers whether it has already
 * fired. That flag is cleared only after the foot rises above the higher air height, so small
 * wobbles near the floor do not fire again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FootstepEffectSpawner : MonoBehaviour
{
    public Action<GameObject> OnSpawnVFX;

    private float AIR_THRESHOLD = 0.05f;
    /// <summary>
    /// Never assigned in this class, so it keeps the float default 0; with AIR_THRESHOLD at 0.05, a
    /// foot at -0.01 fires, at 0.03 stays triggered, and at 0.06 is reset.
    /// </summary>
    private float FLOOR_THRESHOLD;
    private List<FootstepTracker> footNodes = new List<FootstepTracker>();

    private void LateUpdate()
    {
        for (int i = 0; i < footNodes.Count; i++)
        {
            FootstepTracker tracker = footNodes[i];
            GameObject node = footNodes[i].node;

            Vector3 position = node.transform.position;

            if (position.y < FLOOR_THRESHOLD)
            {
                if (!tracker.triggered)
                {
                    if (OnSpawnVFX != null)
                    {
                        OnSpawnVFX(node);
                    }
                    // FootstepTracker is a class, so this sets the flag on the list entry itself.
                    tracker.triggered = true;
                }
            }
            else if (tracker.triggered)
            {
                if (node.transform.position.y > AIR_THRESHOLD)
                {
                    tracker.triggered = false;
                }
            }
        }
    }

    public void AddFoot(GameObject foot)
    {
        // Duplicates are skipped by comparing the GameObject reference.
        foreach (FootstepTracker node in footNodes)
        {
            if (node.node == foot)
            {
                return;
            }
        }

        FootstepTracker tracker = new FootstepTracker();
        tracker.node = foot;
        footNodes.Add(tracker);
    }

    public void ClearFeet()
    {
        footNodes.Clear();
    }
}

public class FootstepTracker
{
    public GameObject node;
    public bool triggered;
}
