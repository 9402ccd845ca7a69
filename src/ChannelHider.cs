/*
 * Keeps a static registry from channel name to the enabled ChannelHider components hiding it,
 * raising Changed only when a channel gains its first hider or loses its last. OnEnable and
 * OnDisable add and remove the component, SetChannel re-registers an enabled one under its new
 * name, and Set adds or destroys components on a GameObject so at most one hides a given channel
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keep track of hiden channels via their components
/// </summary>
public class ChannelHider: MonoBehaviour
{
    [SerializeField]
    string channel;

    /// <summary>
    /// A channel counts as hidden while it has a key here; empty sets are removed, so key presence
    /// alone answers the query.
    /// </summary>
    internal static Dictionary<string, HashSet<ChannelHider>> Hiders = new Dictionary<string, HashSet<ChannelHider>>();

    public static event System.Action<string> Changed;

    public static void Set(GameObject go, string channel, bool shouldHide)
    {
        var channelHiders = go.GetComponents<ChannelHider>();
        var foundMatching = false;
        if (channelHiders != null)
        {
            foreach (var ch in channelHiders)
            {
                if (ch.channel == channel)
                {
                    // With shouldHide true and two matching hiders, the first is kept and the
                    // second destroyed; with shouldHide false, both are destroyed.
                    if (!shouldHide || foundMatching)
                    {
                        Destroy(ch);
                    }
                    foundMatching = true;
                }
            }
        }

        if (!foundMatching)
        {
            if (shouldHide)
            {
                var channelHider = go.AddComponent<ChannelHider>();
                channelHider.SetChannel(channel);
            }
        }
    }

    public void SetChannel(string newChannel)
    {
        if (newChannel != channel)
        {
            // Unregisters under the old name before renaming, so the old channel's set does not
            // keep holding this component.
            if (this.enabled)
                OnDisable();
            
            channel = newChannel;

            if (this.enabled)
                OnEnable();
        }
    }

    void OnEnable()
    {
        // A null or empty channel is never registered, so it never hides anything.
        if (!string.IsNullOrEmpty(channel))
        {
            HashSet<ChannelHider> hider;
            if (!Hiders.TryGetValue(channel, out hider))
            {
                hider = new HashSet<ChannelHider>();
                Hiders.Add(channel, hider);

                if (Changed != null)
                    Changed(channel);
            }

            hider.Add(this);
        }
    }

    void OnDisable()
    {
        if (!string.IsNullOrEmpty(channel))
        {
            HashSet<ChannelHider> hider;
            if (Hiders.TryGetValue(channel, out hider))
            {
                hider.Remove(this);
                if (!hider.Any())
                {
                    Hiders.Remove(channel);

                    if (Changed != null)
                        Changed(channel);
                }
            }
            else
                Logger.Warn("No hider channel found " + channel, this);
        }
    }
}
