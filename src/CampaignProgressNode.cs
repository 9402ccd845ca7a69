/*
 * Shows one mission marker as locked, current or complete. For the current mission it sets a
 * tooltip whose reward list is filled in when the tooltip appears.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignProgressNode : MonoBehaviour, Symbolic
{
    [SerializeField] private GameObject locked;
    [SerializeField] private GameObject current;
    [SerializeField] private GameObject complete;
    [SerializeField] private CustomTextTooltipAnchor tooltipAnchor;

    public void SetUp(PlayerCampaignNode node, bool forceLocked = false)
    {
        // A completed node shows only the complete marker, and a playable unfinished node shows
        // the current marker. Any other node shows the locked marker.
        if (!forceLocked)
        {
            GameObjectUtils.SetActiveIfExists(locked, !node.Completed && !node.CanPlay());
            bool show = !node.Completed && node.CanPlay();
            GameObjectUtils.SetActiveIfExists(current, show);
            GameObjectUtils.SetActiveIfExists(complete, node.Completed);

            if (show && tooltipAnchor != null)
            {
                var header = Lang.Tran("campaign-tool-tip-header", new Dictionary<string, string>()
                    {
                        { "number", node.NodeTemplate.id.ToString() }
                    }, "Mission [number]:");

                // The tooltip body is left empty because the rewards are supplied by the tooltip
                // component wired below.
                tooltipAnchor.Set(
                    header,
                    string.Empty
                );

                // The tooltip object is only available once it is shown, so the reward setup runs
                // in this callback against DisplayedTooltip.
                tooltipAnchor.OnTooltipShown += () =>
                {
                    var tip = tooltipAnchor.DisplayedTooltip;

                    if (tip != null)
                    {
                        var rewardEditor = tip.GetComponent<CampaignProgressNodeRewardTooltip>();
                        if (rewardEditor != null)
                        {
                            rewardEditor.SetUp(node);
                        }

                        tip.gameObject.SetActive(true);
                    }
                };
            }
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(locked, true);
            GameObjectUtils.SetActiveIfExists(current, false);
            GameObjectUtils.SetActiveIfExists(complete, false);
        }
    }
}
