/*
 * Drives the battle selection hub. It picks a featured campaign for the portrait, gates the PvP
 * entry behind two layers of configured requirements, and routes clicks to the campaign, battle
 * zone and alliance war screens. Show loads the prefab and calls Setup, which stores where the
 * player came from. Start later reads those flags to open the battle zone list after a battle, or
 * the campaign list after a campaign. Close uses the same flags to send the player back to their
 * home world when the current view shows a different world.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.liveconfig;
using System.Collections;
using UnityEngine;
using Fabric;

public class BattleSelectDialog : BaseDialog
{
	public CampaignGroupsDialog CampaignsPrefab;
	public BattleZonesDialog BattleZonesPrefab;

	public PortraitPanelSymbol featuredCampaignPortrait;

	/// <summary>
	/// Chosen by ComputeFeaturedCampaign in Setup. Null means no campaign qualifies, which switches
	/// the panel to the completion message.
	/// </summary>
	CampaignGroup featuredCampaign;
	/// <summary>
	/// Set only in Setup. Start reads it to open a sub-dialog, and Close reads it to decide whether
	/// to return home.
	/// </summary>
	bool cameFromPostBattle = false;
	bool cameFromPostCampaign = false;

	public GameObject PvpAvailable;
	public GameObject PvpLocked;
	public UILabel LockedHeader;
	public UILabel LockedDesc;
	public ButtonSymbol LockedButton;

	public UILabel NoCampaignHeader;
	public UILabel NoCampaignLabel;

	void Setup(bool postBattle, bool postCampaign)
	{
		cameFromPostBattle = postBattle;
		cameFromPostCampaign = postCampaign;

		featuredCampaign = ComputeFeaturedCampaign();

		if (featuredCampaignPortrait != null)
		{
			featuredCampaignPortrait.SetTemplate(featuredCampaign);
		}

		// With a featured campaign, both completion labels are hidden. Without one, they are shown
		// with translated fallback text.
		if (featuredCampaign != null)
		{
			if (NoCampaignLabel != null)
			{
				NoCampaignLabel.gameObject.SetActive(false);
			}

			if (NoCampaignHeader != null)
			{
				NoCampaignHeader.gameObject.SetActive(false);
			}
		}
		else
		{
			if (NoCampaignHeader != null)
			{
				NoCampaignHeader.gameObject.SetActive(true);
				NoCampaignHeader.text = Lang.Tran("campaigns-done-head", "CAMPAIGN COMPLETE");
			}

			if (NoCampaignLabel != null)
			{
				NoCampaignLabel.gameObject.SetActive(true);
				NoCampaignLabel.text = Lang.Tran("campaigns-done-desc", "More Campaigns Coming Soon!");
			}
		}

		ProcessPvpRequirements();
    }

    /// <summary>
    /// Evaluates the hard lock first and, only if it passes, the soft call-to-action requirement.
    /// The first failure decides the locked state and returns. Only when both pass, or are not
    /// configured, is the available panel shown. Each requirement is read from live config first
    /// and falls back to the baked config when the live value is null.
    /// </summary>
    void ProcessPvpRequirements()
    {
        // First, check the hard requirements.  If these aren't passed, then there's NO CTA.
        RequirementTemplate req = Config.Shared.uiConfig.pvpHardLockRequirement ?? Config.SharedBaked.uiConfig.pvpHardLockRequirement;

		if (req != null)
		{
			BasePredicate pred = BasePredicate.Create(req);
			Requirements.EvalResult result = Requirements.Eval(pred);

			// Hard failure: the locked button is disabled and shows the failure message, so there
			// is nothing to click.
			if (!result.Passed)
			{
				if (PvpAvailable != null)
				{
					PvpAvailable.SetActive(false);
				}

				if (PvpLocked != null)
				{
					PvpLocked.SetActive(true);
				}

				if (LockedButton != null)
				{
					LockedButton.Enabled = false;
					LockedButton.SetText(result.GetShortMessage());
				}

				return;
			}
		}

        // Second, check the soft CTA requirements.
        req = Config.Shared.uiConfig.pvpCtaRequirement ?? Config.SharedBaked.uiConfig.pvpCtaRequirement;
		if (req != null)
		{
			BasePredicate pred = BasePredicate.Create(req);
			Requirements.EvalResult result = Requirements.Eval(pred);

			// Soft failure: the button stays clickable and instead takes the player to the
			// building that meets the requirement, while the message goes to the description
			// label.
			if (!result.Passed)
			{
				if (PvpAvailable != null)
				{
					PvpAvailable.SetActive(false);
				}

				if (PvpLocked != null)
				{
					PvpLocked.SetActive(true);
				}
				
				if (LockedButton != null)
				{
					// The lambda captures req, which at this point holds the CTA requirement
					// assigned above. req is not reassigned later in this method.
					LockedButton.ResetOnClick((a)=>HighlightBuilding(req));
				}
				
				if (LockedDesc != null)
				{
					LockedDesc.text = result.GetShortMessage();
				}

				return;
			}
		}

        // Nothing failed; they're good to go.
        if (PvpAvailable != null)
        {
            PvpAvailable.SetActive(true);
        }

        if (PvpLocked != null)
        {
            PvpLocked.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only for a BuildingRequirement with a selector and upgrade path; other requirement
    /// kinds do nothing. It scans shop categories in config order and takes the first category
    /// holding an item whose building has the same upgrade path. It then opens that category and,
    /// if a dialog came back, schedules a highlight on that item's building id. If no category
    /// matches, nothing opens.
    /// </summary>
    private void HighlightBuilding(RequirementTemplate req)
    {
        if (req is BuildingRequirement)
        {
            var building = req as BuildingRequirement;
            if (building == null || building.selector == null || building.selector.upgradePath == null)
            {
                return;
            }
  
            // Find the first ShopCategoryItem with this requirement.
            String highlightKey = string.Empty;
            ShopCategory shopCategoryWithRequirement = null;
            ShopCategory[] shopCategories = Config.Shared.shopCategories;

            for (int i = 0; i < shopCategories.Length; i++)
            {
                ShopCategory cat = shopCategories[i];
                ShopCategoryItem shopItem = ConfigUtils.GetFirstItemMeetingCondition(cat, item => item.building != null && item.building.buildingUpgradePath == building.selector.upgradePath);
                if (shopItem != null)
                {
                    shopCategoryWithRequirement = cat;
                    highlightKey = shopItem.building.id;
                    break;
                }
            }
  
            if (shopCategoryWithRequirement == null)
            {
                return;
            }
  
            ShopCategoryDialog shopCategoryDialog = ShopDialog.ShowShopCategoryImmediate(shopCategoryWithRequirement);

            if (shopCategoryDialog == null)
            {
                return;
            }

            // The coroutine runs on Session.Instance rather than on this dialog, so it keeps
            // running if this dialog is closed or disabled during the wait.
            Session.Instance.StartCoroutine(ShowHighlight(highlightKey));
        }
    }
  
	private IEnumerator ShowHighlight(string highlight)
	{
		// Waits half a second after the shop category dialog was opened before setting the
		// highlight key.
		yield return new WaitForSeconds(0.5f);

		var highlights = Session.Instance.Highlights;

		if (highlights != null)
		{
			highlights.SetUiActiveHighlightKey(highlight);
		}
	}

    public void CampaignClicked()
	{
		ShowCampaignGroupsDialog();
    }

	/// <summary>
	/// Returns a copy of the configured campaign groups sorted by ascending sortOrder. Cloning
	/// leaves the shared config array's own order unchanged.
	/// </summary>
	static CampaignGroup[] GetSortedCampaigns()
	{
		CampaignGroup[] campaigns = (CampaignGroup[])Config.Shared.campaignGroups.Clone();
		Array.Sort(campaigns, (a, b) => a.sortOrder - b.sortOrder);
		return campaigns;
	}

	/// <summary>
	/// Walks campaigns in sort order and returns the first one that meets four conditions: the
	/// player has not completed it (no player record counts as not complete), its requirements
	/// pass, its show requirements pass, and it has at least one node. For example, with groups A
	/// (complete), B (locked) and C (open, with nodes), C is featured. Returns null when none
	/// qualify.
	/// </summary>
	static CampaignGroup ComputeFeaturedCampaign()
	{
		CampaignGroup[] campaigns = GetSortedCampaigns();

		foreach (CampaignGroup group in campaigns)
		{
			PlayerCampaignGroup playerGroup = Session.Instance.Profile.Campaign.FindGroup(group.id, false);
			if (playerGroup == null || !playerGroup.IsComplete())
			{
				if (Requirements.Eval(group.requirements) &&
					Requirements.Eval(group.showRequirements) &&
					group.campaignNodes.Length > 0)
				{
					return group;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Lists every group whose show requirements pass and which has nodes, in sort order. Unlike
	/// the featured pick, this list still includes completed groups and groups with unmet play
	/// requirements.
	/// </summary>
	private void ShowCampaignGroupsDialog()
	{
		CampaignGroup[] campaigns = GetSortedCampaigns();

		List<CampaignGroup> campaignGroups = new List<CampaignGroup>();

		foreach (CampaignGroup campaign in campaigns)
		{
			if (Requirements.Eval(campaign.showRequirements) && campaign.campaignNodes.Length > 0)
			{
				campaignGroups.Add(campaign);
			}
		}

		CampaignGroupsDialog.Show(campaignGroups, CampaignsPrefab.gameObject);
	}

    /// <summary>
    /// Passes every configured battle zone whose show requirements pass. BattleZonesDialog then
    /// sorts them and picks a suggestion.
    /// </summary>
    public void BattlezoneClicked()
	{
		BattleZoneTemplate[] zones = Config.Shared.battleZoneConfig;

		List<BattleZoneTemplate> zonesToShow = new List<BattleZoneTemplate>();

		foreach (BattleZoneTemplate zone in zones)
		{
			if (Requirements.Eval(zone.showRequirements))
			{
				zonesToShow.Add(zone);
			}
		}

		BattleZonesDialog.Show(zonesToShow, BattleZonesPrefab.gameObject);
	}

	/// <summary>
	/// In an alliance, an available kingdom league contest takes precedence over the war dialog.
	/// Outside an alliance, locked alliances go to the alliance menu, a pending membership request
	/// shows the waiting dialog, and otherwise the join dialog opens.
	/// </summary>
	public void AllianceWarClicked()
	{
		if (Session.Instance.Profile.InAlliance)
		{
			if (Session.Instance.Contests.KingdomLeague.FindAvailableContest() != null)
			{
				Session.Instance.Contests.KingdomLeague.ShowMainDialog();
			}
			else 
			{
				Session.Instance.Contests.War.ShowMainDialog();
			}
		}
		else
		{
			bool locked = !AllianceUtils.AreAlliancesUnlocked();
			if (locked)
			{
				Session.Instance.Scenes.GoToAllianceMenu();
			}
			else if (Session.Instance.Profile.MembershipRequest != null && Session.Instance.Profile.MembershipRequest.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Requested)
			{
				WaitingJoinAllianceDialog.Show();
			}
			else
			{
				JoinAllianceDialog.Show();
			}
		}
	}

	/// <summary>
	/// Runs every frame while this dialog is active, once a session exists.
	/// </summary>
	void LateUpdate()
	{
		if (Session.Exists)
		{
			Session.Instance.Queues.PopNonBattleQueue();
		}
	}

    /// <summary>
    /// The base close runs first. A home-world trip then starts only when all of these hold: the
    /// player arrived from a post-battle or post-campaign flow, a profile exists, no scene change
    /// is under way, and the current world view shows a world other than the player's.
    /// </summary>
    public override void Close()
    {
        base.Close();

        // We only change scene if you won your battle, or completed a campaign. Whereas if you lost a battle or lost a campaign, you're already back at home world, so no need to scene change.
        if (cameFromPostBattle || cameFromPostCampaign)
        {
            if (Session.HasProfile && !Session.Instance.Scenes.TravellingOrTransitioning && WorldView.Current && WorldView.Current.World != Session.Instance.Profile.World)
            {
                Session.Instance.Scenes.GoToHomeWorld(null);
            }
        }
    }

    public override bool IsBlocking
    {
        get { return false; }
    }

    /// <summary>
    /// Setup runs right after the prefab is added, before Unity calls Start on the new dialog, so
    /// Start sees the post-battle and post-campaign flags.
    /// </summary>
    public static BattleSelectDialog Show(bool fromPostBattle = false, bool fromPostCampaign = false)
    {
		GameObject prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.battleSelectDialog) as GameObject;
		BattleSelectDialog dialog = RootUI.AddDialogPrefab(prefab).GetComponent<BattleSelectDialog>();
		dialog.Setup(fromPostBattle, fromPostCampaign);

		return dialog;
    }

	void OnEnable()
	{
		Sound.SwitchMusic(Sound.Music.BattleSelect);
	}

    protected override void Start()
    {
        base.Start();

        // Post-battle wins if both flags are set and opens the battle zone list. Otherwise
        // post-campaign opens the campaign groups list.
        if (cameFromPostBattle)
        {
            BattlezoneClicked();
        }
        else if (cameFromPostCampaign)
        {
            CampaignClicked();
        }
    }

    /// <summary>
    /// The coroutine runs on App.Instance, so the delayed Show does not depend on any dialog
    /// staying alive. It always opens with both flags false.
    /// </summary>
    public static void ShowAfterDelay(float delaySeconds)
    {
        App.Instance.StartCoroutine(DoShowAfterDelay(delaySeconds));
    }

    static IEnumerator DoShowAfterDelay(float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        Show();
    }
}
