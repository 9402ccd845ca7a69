/*
 * Shows one totaliser reward: its points threshold, a portrait of its first event reward, and a
 * marker when that reward is a chest with promoted upgrade paths, which also gates the contents
 * dialog. When the profile says the player cannot earn more of this reward, the points label
 * becomes a claimed count, the tick and frame are tinted, and the glow is hidden.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventRewardItem : MonoBehaviour
{
	[SerializeField] private PortraitPanelSymbol rewardPortrait;
	[SerializeField] private UILabel rewardPoints;
	[SerializeField] private UILabel rewardName;
	[SerializeField] private GameObject roosterObj;
	[SerializeField] private GameObject prizeObtained;
	[SerializeField] private UISprite rewardFrame;
	[SerializeField] private UISprite rewardGlow;
	[SerializeField] private UISprite rewardTick;
	/// <summary>
	/// Tint for the name, tick and frame once the player cannot earn more of this reward.
	/// </summary>
	[SerializeField] private Color tint = StringUtils.GetColorFromHexString("909090");

	private ClientChestTemplate crystalTemplate;

	public void SetupReward(TotaliserReward reward, int eventPointsOffset)
	{
		// Reset so a reused item does not keep the previous reward's chest.
		crystalTemplate = null;

		if (rewardPoints != null)
		{
			// The offset is added to the requirement, so 5000 required with an offset of 1000
			// shows 6000, formatted.
			rewardPoints.text = StringUtils.AddCommasToNumber(reward.eventPointsRequired + eventPointsOffset);
		}
		
		if (rewardPortrait != null && reward.eventRewardIds.Length > 0)
		{
			// Only the first reward id is shown; later ids are not read here.
			string rewardId = reward.eventRewardIds[0];
			EventReward eventReward = Config.Shared.GetEventRewardById(rewardId);

			if (eventReward != null)
			{
				rewardPortrait.SetTemplate(eventReward.reward, 1, true);

				if (eventReward.reward is ChestReward)
				{
					ChestReward chest = eventReward.reward as ChestReward;
					crystalTemplate = chest.chestId;
				}

				ChangeStateIfUserCantEarnMoreRewards(eventReward.id);
			}
		}

		// The marker shows only for a chest reward with at least one promoted upgrade path.
		GameObjectUtils.SetActiveIfExists(roosterObj, ShouldShowContentsDialog());
	}

	public void SetObtained(bool obtained)
	{
		GameObjectUtils.SetActiveIfExists(prizeObtained, obtained);
	}

	private bool ShouldShowContentsDialog()
	{
		return crystalTemplate != null && crystalTemplate.promotedTroopUpgradePaths.Length > 0;
	}

	public void ShowCrystalContents()
	{
		if (ShouldShowContentsDialog())
		{
			CrystalContentsDialog.Show(crystalTemplate);
		}
	}

	private void ChangeStateIfUserCantEarnMoreRewards(String rewardId)
	{
		if (Session.HasProfile && Session.Instance.Profile.EventPointsRewards != null)
		{
			var color = Color.white;
			var totaliserRewards = Session.Instance.Profile.EventPointsRewards;
			bool canEarnMoreRewards = totaliserRewards == null || totaliserRewards.CanEarnMoreTotalizerRewards(rewardId);
			if (!canEarnMoreRewards)
			{
				if (rewardPoints != null)
				{
					var amount = StringUtils.AddCommasToNumber(totaliserRewards.AmountOfReward(rewardId));
					// The amount fills both placeholders, so an amount of 3 reads "3/3 claimed"
					// with the fallback text.
					rewardPoints.text = Lang.Tran("points-event-totaliser-max-rewards", new Dictionary<string, string> { { "max", amount } }, "[max]/[max] claimed");
					rewardPoints.color = Color.white;
				}

				color = tint;

				if (rewardTick != null) rewardTick.color = color;
				if (rewardFrame != null) rewardFrame.color = color;
			}

			// Set in both cases, so the name is white while more can still be earned.
			if (rewardName != null) rewardName.color = color;

			// Glow shines behind rewards that can still be earned
			if (rewardGlow != null) rewardGlow.gameObject.SetActive(canEarnMoreRewards);
		}
	}
}
