/*
 * Shows the time left until the player's stones recharge, or a localised FULL text once the stone
 * count reaches its cap. The label is recomputed every frame from the stored harvest time, the
 * configured recharge seconds and the server clock.
 */
using System;
using UnityEngine;
using JsonFx.Json;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

public class StoneCountdownLabel : MonoBehaviour
{
    public UILabel Label;

    private StoredResources observedResources;

    private UserProfile profile;

    private string fullText;

    void Start()
    {
        if (!Session.HasProfile)
        {
            // Without a profile the component disables itself, so Update never runs against a
            // missing profile.
            enabled = false;
            return;
        }

        profile = Session.Instance.Profile;
        fullText = Lang.Tran("stone-full", "FULL");

        // Calling Update here fills the label at once instead of waiting for the next frame.
        Update();
    }

    void Update()
    {
        if (!Label)
        {
            return;
        }

        bool isFull = profile.Resources.Get(ResourceType.Stones) >= profile.Resources.GetCap(ResourceType.Stones);
        if (isFull)
        {
            Label.text = fullText;
        }
        else
        {
            uint delta = Config.Shared.globals.stoneRechargeTimeSeconds;
            DateTime unlock = profile.Records.stonesHarvestTime.AddSeconds(delta);
            TimeSpan span = unlock - ServerTime.Instance.GetCurrentTime();
            // A negative span means the recharge time has already passed, and the label is then
            // left empty.
            if (span.TotalSeconds >= 0)
            {
                Label.text = DateUtils.CreateFriendlyTimeSpanString(span, string.Empty, false);
            }
            else
            {
                Label.text = string.Empty;
            }
        }
    }
}
