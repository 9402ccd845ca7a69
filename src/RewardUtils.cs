/*
 * Builds the localised notification text for a reward. A non-empty message on the reward is used
 * as the translation key; otherwise a default key and fallback text are chosen by reward type.
 * Placeholders are filled from the reward's data, and null is returned when no key could be
 * chosen.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using JsonFx.Json;
using UnityEngine;

public static class RewardUtils
{
	public static string GetRewardMessage(this BaseReward rewardTemplate, UserProfile profile)
	{
		string translation = rewardTemplate.message;
		// An empty message is treated the same as a missing one, so the type defaults apply.
		if (translation != null && translation.Length == 0)
		{
			translation = null;
		}

		string defaultMessage = null;
		var replacements = new Dictionary<string, string>();
		if (rewardTemplate is CurrencyReward)
		{
			Resource resource = ((CurrencyReward) rewardTemplate).resource;
			if (translation == null)
			{
				translation = "reward-resource-received";
				defaultMessage = "[Amount] [Currency] received!";
			}
			replacements["Currency"] = WolfLang.GetName(resource.type);
			replacements["Amount"] = StringUtils.AddCommasToNumber(resource.amount);
		}
		else if (rewardTemplate is BattleBoosterReward)
		{
			string boostId = ((BattleBoosterReward) rewardTemplate).boost_id;
			BattleBoost boost = Config.Shared.GetBoostById(boostId);
			// If the boost id does not resolve and the reward has no message, no key is set and
			// the method returns null.
			if (boost != null)
			{
				if (translation == null)
				{
					translation = "reward-battle-booster-received";
					defaultMessage = "Booster: [Booster] received!";
				}
				replacements["Booster"] = Lang.Tran(boost.name);
			}
		}
		else if (rewardTemplate is LeagueLevelReward)
		{
			if (translation == null)
			{
				int levelChange = ((LeagueLevelReward) rewardTemplate).level;
				// A positive level change counts as a promotion; zero or a negative change counts
				// as a demotion.
				if (levelChange > 0)
				{
					translation = "reward-league-gained";
					defaultMessage = "You were promoted in league!";
				}
				else
				{
					translation = "reward-league-lost";
					defaultMessage = "You were demoted in league!";
				}
			}
		}
		else
		{
			// Unknown reward types are logged as JSON and still use their own message key, if they
			// have one, with no replacements.
			Logger.WarnCh("notification", "Unknown reward " + JsonWriter.Serialize(rewardTemplate));
		}
		return translation == null ? null : Lang.Tran(translation, replacements, defaultMessage);
	}

	public static bool IsAllianceReward(this BaseReward reward)
	{
		return reward is AllianceLeagueProgressReward || reward is AllianceLeagueLevelReward;
	}
}
