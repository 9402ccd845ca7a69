/*
 * Fills one row of the battle zone list from a zone template: name, battle cost, faction image,
 * reward panels, lock state and difficulty. When the zone's requirements pass, the button starts a
 * player search for that zone, or for the event variant when one was given. When they fail, a
 * requirement message replaces the cost. A click flag stops repeated launches until the row is
 * enabled again.
 */
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class BattleZoneItem : MonoBehaviour
{
	[SerializeField] UILabel nameLabel;
	[SerializeField] ButtonSymbol button;
	[SerializeField] ResourceAmountSymbol battleCost;
	[SerializeField] UIScalingSprite imageSprite;
	[SerializeField] BattleZoneResourceReward HonourReward;
	[SerializeField] BattleZoneResourceReward XPReward;
	[SerializeField] BattleZonePointsEventReward PointsReward;
	[SerializeField] BattleZoneResourceReward[] ResourceRewards;
	[SerializeField] GameObject reqBG;
	[SerializeField] UILabel reqLabel;
	[SerializeField] UILabel difficultyLabel;
	[SerializeField] GameObject suggestedLabel;
	[SerializeField] FactionSpecificComponent backingGrid;

	BattleZoneTemplate template;
	/// <summary>
	/// Optional event variant. When set, the click searches with it instead of the plain template,
	/// and its points range feeds the points reward.
	/// </summary>
	EventBattleZoneTemplate eventBattleZone;
	/// <summary>
	/// Cleared once a search starts and set back to true in OnEnable, so a row launches at most one
	/// search per enable.
	/// </summary>
	bool allowClicks = true;
	
	public void Populate(BattleZoneTemplate template, EventBattleZoneTemplate eventBattleZone = null)
	{
		this.template = template;
		this.eventBattleZone = eventBattleZone;

		if (nameLabel != null)
		{
            nameLabel.text = Lang.Tran(template.name);
		}
		
		if (battleCost != null)
		{
			// With feature flags present and battle stones off, the cost is cleared. With no
			// feature flags object, the template cost is still shown.
			if (Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones)
				battleCost.SetCost(null);
			else
				battleCost.SetCost(template.battleCost);
		}
		
		if (imageSprite && Session.HasProfile && Session.Instance.Profile.Faction.HasFaction())
		{
			ResourceLoader.Instance.LoadInto(imageSprite, FactionUtils.Resolve(template.uiImageByFaction, Session.Instance.Profile.Faction.Faction), true);
		}

		if (XPReward != null)
		{
			// The multiplier is shown as a bonus percentage: an xpMultiplier of 1.5 gives (1.5 -
			// 1) * 100 = 50, displayed as 50%.
			string xpString = Lang.Tran("battleszone-xp-bonus-value", new Dictionary<string, string> { { "percentage", StringUtils.AddCommasToNumber((template.xpMultiplier - 1) * 100) } } , "[percentage]%");
			XPReward.OverrideTitle(Lang.Tran("battlezone-xp-bonus-title", "XP Bonus"));
			XPReward.OverrideValue(xpString);
			XPReward.OverrideSprite(Config.Shared.uiConfig.troopXpIcon);
		}

		if (HonourReward != null)
		{
			HonourReward.SetResource(Lang.Tran("battlezone-max-honor-title", "Honor Cap"), template.honorCap, ResourceType.Honour);
		}

		if (PointsReward != null)
		{
			PointsReward.SetResource(eventBattleZone);
		}

		
		// Caps that have a range fill the reward slots in template order. Caps without a range are
		// skipped, and caps beyond the slot count are dropped. Leftover slots are then hidden; for
		// example, 2 usable caps with 4 slots hide slots 2 and 3.
		int count = 0;
		foreach (ResourceRange resourceCap in template.resourceCaps)
		{
			if (resourceCap.range != null && count < ResourceRewards.Length)
			{
				ResourceRewards[count].SetResource(Lang.Tran("battlezone-max-reward-title","Max Reward"),resourceCap.range.max, resourceCap.type);
				count++;
			}
		}
		
		for (int i = count; i < ResourceRewards.Length; i++)
		{
			GameObjectUtils.SetActiveIfExists(ResourceRewards[i], false);
		}
		
		// This single evaluation drives the button, backing grid, requirement label and cost
		// visibility below.
		var req = Requirements.Eval(BasePredicate.Create(template.requirements));
		// The click handler, button text and highlight key are set only when the requirements
		// pass.
		if (button != null && req.Passed)
		{
			button.ResetOnClick(HandleClick);
            button.SetText(Lang.Tran("battlezone-battle", "Battle"));
	
			HighlightsManager.SetHighlightKeyForObject(button.gameObject, "battlezone:" + template.id);
		}
		
		if (backingGrid != null)
		{
			// Locked zones, or a missing profile, use the neutral faction look.
			backingGrid.SetForFaction((!req.Passed || !Session.HasProfile) ? FactionUtils.Factions.Neutral : FactionUtils.ResolveFaction(Session.Instance.Profile));
		}
		
		GameObjectUtils.SetActiveIfExists(reqBG, !req.Passed);
		
		if (!req.Passed)
		{
			if (reqLabel != null)
			{
				reqLabel.gameObject.SetActive(true);
				reqLabel.text = req.GetShortMessage();

				// While the zone is locked, the cost's icon and amount are hidden so the
				// requirement message stands alone.
				if(battleCost != null && battleCost.InternalSprite != null && battleCost.InternalLabel)
				{
					battleCost.InternalSprite.gameObject.SetActive(false);
					battleCost.InternalLabel.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if (reqLabel != null)
			{
				reqLabel.gameObject.SetActive(false);
			}

			if(battleCost != null && battleCost.InternalSprite != null && battleCost.InternalLabel)
			{
				battleCost.InternalSprite.gameObject.SetActive(true);
				battleCost.InternalLabel.gameObject.SetActive(true);
			}
		}
		
		if (difficultyLabel != null)
		{
			float power = BattleZoneUtils.GetPower(template);
			// Shows the zone's power rounded to a whole number. It is coloured by the difficulty
			// band resolved for the player's profile when one exists.
			difficultyLabel.text = Mathf.RoundToInt(power).ToString();
			
			BattleDifficultyTemplate difficulty = BattleZoneUtils.GetDifficulty(template, Session.Instance.Profile);
			if (difficulty != null)
			{
				difficultyLabel.color = CmsConverter.ParseColor(difficulty.colour);
			}
		}
	}
	
	/// <summary>
	/// Requirements.Act reports through a callback. Only a successful result blocks further clicks,
	/// starts the search command and logs an analytics view named after the difficulty, with an
	/// empty suffix when no difficulty is found.
	/// </summary>
	private void HandleClick(ButtonSymbol obj)
	{
		if (allowClicks)
		{
			Requirements.Act(template.requirements, result =>
			{
				if (result.Success)
				{
					allowClicks = false;
					
					if (eventBattleZone == null)
					{
						comms.FindPlayerToAttackPvPCommand.StartCoroutine(template);
					}
					else
					{
						comms.FindPlayerToAttackPvPCommand.StartCoroutine(eventBattleZone);
					}
					
					BattleDifficultyTemplate difficulty = BattleZoneUtils.GetDifficulty(template, Session.Instance.Profile);
					Analytics.TrackEvent("app.view", "app_funnel_page", "BattleZonesDialog-" + (difficulty != null ? difficulty.name : string.Empty));
				}
			});
		}
	}
	
	public void SetSuggested(bool suggested)
	{
		GameObjectUtils.SetActiveIfExists(suggestedLabel, suggested);
	}
	
	void OnEnable()
	{
		allowClicks = true;
	}
}
