/*
 * Shows or hides its GameObject depending on whether the shared ChannelHider registry has any
 * hider for its channel. It subscribes to ChannelHider.Changed in Awake, snaps to the current
 * state in Start, and afterwards reacts only to change events for its own channel, optionally
 * fading alpha.
 */
using UnityEngine;

/// <summary>
/// Enables/disables a gameObject if any ChannelHiders are not attempting to hide that object
/// </summary>
public class ChannelHidden: MonoBehaviour
{
    [SerializeField]
    string channel;
    [SerializeField]
    float alphaTweenTime;

    /// <summary>
    /// Tracks the last requested state rather than activeSelf, so during a fade-out the object is
    /// still active while this is already false.
    /// </summary>
    bool wasActive;

    public void SetChannel(string chan)
    {
        channel = chan;
    }

    void Awake()
    {
        ChannelHider.Changed += HandleChanged;
    }

    void OnDestroy()
    {
        ChannelHider.Changed -= HandleChanged;
    }

	void Start()
    {
        wasActive = this.gameObject.activeSelf;
        UpdateSwitch(false);
    }

    void HandleChanged(string changedChannel)
    {
        if (changedChannel == channel)
            UpdateSwitch(true);
    }

    void UpdateSwitch(bool animate)
    {
        var isActive = !ChannelHider.Hiders.ContainsKey(channel);

        SetSwitch(isActive, animate);
    }

    public void SetSwitch(bool shouldBeActive, bool animate)
    {
        // if state is not changing, return
        if (wasActive != shouldBeActive)
        {
            wasActive = shouldBeActive;

            // Fading needs both a positive alphaTweenTime and animate; otherwise the object
            // switches at once.
            if (alphaTweenTime > 0 && animate == true)
            {
                if (!this.gameObject.GetComponent<UIWidget>()) 
                    this.gameObject.AddComponent<UIWidget>(); // to use TweenAlpha we need a UIWidget

                if (shouldBeActive)
                {
                    this.gameObject.SetActive(true);
                    var tweener = TweenAlpha.Begin(gameObject, alphaTweenTime, 1);
                    // Clears a deactivate callback left by an earlier fade-out on this tweener, so
                    // it cannot hide the object after fading in.
                    tweener.onFinished.Clear();
                }
                else
                {
                    var tweener = TweenAlpha.Begin(gameObject, alphaTweenTime, 0);
                    // Deactivation waits until the fade ends so the fade stays visible.
                    tweener.SetOnFinished(() => this.gameObject.SetActive(false));
                }
            }
            else
            {
                this.gameObject.SetActive(shouldBeActive);
            }
        }
    }
}
