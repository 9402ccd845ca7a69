using System;
using UnityEngine;

/// <summary>
/// Bridges animation events to code. Listeners can subscribe to the start and stop events raised
/// from animations.
/// </summary>
public class AnimationEventHook : MonoBehaviour
{
    public event Action<string> OnAnimationStarted;
    public event Action OnAnimationStopped;

    public void TriggerAnimationStarted(string name)
    {
        if (OnAnimationStarted != null)
        {
            OnAnimationStarted(name);
        }
    }
    public void TriggerAnimationStopped()
    {
        if (OnAnimationStopped != null)
        {
            OnAnimationStopped();
        }
    }

    public static AnimationEventHook GetOrCreate(GameObject go)
    {
        // Unity overrides equality for destroyed components, but ?? does not use it, so a
        // destroyed hook that is still referenced is checked with == instead.
        AnimationEventHook hook = go.GetComponent<AnimationEventHook>();
        return hook != null ? hook : go.AddComponent<AnimationEventHook>();
    }
}
