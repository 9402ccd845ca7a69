/*
 * Activates whichever of three GameObject lists matches a faction and deactivates the others.
 * Start resolves the faction once, either from the current world view's world or from the session
 * profile. SetForFaction can also set it from outside, and a value set before Start wins. OnEnable
 * applies the stored faction again, which is the enum's default until one is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class FactionSpecificComponent : MonoBehaviour
{
    public enum FactionDecider
    {
        UserProfile,
        CanvasWorld
    }

    public List<GameObject> Autobot;
    public List<GameObject> Decepticon;
    public List<GameObject> Neutral;

    public FactionDecider DecideFaction;

    /// <summary>
    /// Lets SetForFaction apply its first value even when it equals the enum default, and stops
    /// Start from overriding a faction set from outside.
    /// </summary>
    private bool factionSet;
    private FactionUtils.Factions faction;

    private void Start()
    {
        if (Session.HasProfile && !factionSet)
        {
            // CanvasWorld falls back to the profile when no world view or world exists.
            if (DecideFaction == FactionDecider.CanvasWorld && WorldView.Current != null && WorldView.Current.World != null)
            {
                var canvasFaction = FactionUtils.ResolveFaction(WorldView.Current.World);
                SetForFaction(canvasFaction);
            }
            else
            {
                //default: user's profile
                var actorFaction = FactionUtils.ResolveFaction(Session.Instance.Profile);
                SetForFaction(actorFaction);
            }
        }
    }

    private void OnEnable()
    {
        ResetFaction();
    }

    private void ResetFaction()
    {
        if (Neutral != null)
        {
            foreach (var instance in Neutral)
            {
                if (instance != null)
                {
                    instance.SetActive(faction == FactionUtils.Factions.Neutral);
                }
            }
        }

        if (Autobot != null)
        {
            foreach (var go in Autobot)
            {
                if (go != null)
                {
                    go.SetActive(faction == FactionUtils.Factions.Autobot);
                }
            }
        }

        if (Decepticon != null)
        {
            foreach (var go in Decepticon)
            {
                if (go != null)
                {
                    go.SetActive(faction == FactionUtils.Factions.Decepticon);
                }
            }
        }
    }

    public void SetForFaction(FactionUtils.Factions newFaction)
    {
        if (!factionSet || faction != newFaction)
        {
            factionSet = true;
            faction = newFaction;
            ResetFaction();
        }
    }

}
