/*
 * Lists campaign groups and scrolls to the first one the player has not finished. Show
 * instantiates the prefab and populates it straight away. Populate works out the index and fills
 * the grid, and Update does the scroll on a later frame and then stops checking.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class CampaignGroupsDialog : BaseDialog
{
    public CampaignItem ItemPrefab;
    public SAPooledUITable Grid;
    private bool centred = false;
    private int inProgressIndex = -1;

    private void Populate(List<CampaignGroup> groups)
    {
		if (Dialog != null)
		{
			Dialog.Title = Lang.Tran("campaign-group-select-header", "Campaigns");
		}
        if (Session.HasProfile)
        {
            inProgressIndex = -1;

            // The loop stops at the first group that has no player record or is not yet complete.
            // If every group is complete, the index ends on the last group. With no groups or no
            // profile, it stays -1 and no scroll happens.
            for (int i = 0; i < groups.Count; i++)
            {
                inProgressIndex = i;

                var group = groups[i];
                var playerGroup = Session.Instance.Profile.Campaign.FindGroup(group.id);
                if (playerGroup != null)
                {
                    // if its in progress, skip out
                    if (!playerGroup.IsComplete())
                    {
                        break;
                    }
                }
                else
                {
                    // found a new group that isn't initialised
                    break;
                }
            }
        }

        Grid.Populate(ItemPrefab, groups, (ui, item) =>
        {
            if (Session.HasProfile)
            {
                var groupUi = Session.Instance.Profile.Campaign.FindGroup(item, true);
                ui.Setup(item, groupUi);
            }
            else
            {
                ui.Setup(item, null);
            }
        });
    }

    public static CampaignGroupsDialog Show(List<CampaignGroup> groups, GameObject prefab)
    {
        var dlg = RootUI.AddDialogPrefab(prefab).GetComponent<CampaignGroupsDialog>();
        dlg.Populate(groups);

        return dlg;
    }

    protected override void Update()
    {
        base.Update();

        if (!centred)
        {
            // The centred flag stays false while the index is -1, so this check repeats every
            // frame.
            if (inProgressIndex >= 0)
            {
                Grid.ScrollToIndex(inProgressIndex, 20);
                centred = true;
            }
        }
    }
}
