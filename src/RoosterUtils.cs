using System;
using System.Globalization;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The values roosters (the count badges) are measured against, kept on the device per
/// RoosterType: a time (unix milliseconds, such as when the battle log was last seen) or a count;
/// and the formulas of the roosters that count something live.
/// </summary>
public static class RoosterUtils
{
	private const string KEY_PREFIX = "Rooster_";

	/// <summary>
	/// A time never set reads as the unix epoch, so everything counts as new.
	/// </summary>
	public static DateTime GetRoosterValueAsTime(RoosterType type)
	{
		return DateUtils.UnixTimeStampToDateTime(GetRoosterValue(type));
	}

	public static void SetRoosterToCurrentTime(RoosterType type)
	{
		SetRoosterValue(type, ServerTime.Instance.GetCurrentTimeLong());
	}

	/// <summary>
	/// Records how many there were and when the player saw them.
	/// </summary>
	public static void SetCountAndCurrentTime(RoosterType countType, int count, RoosterType timeType)
	{
		SetRoosterValue(countType, count);
		SetRoosterToCurrentTime(timeType);
	}

	/// <summary>
	/// The quest's rooster shows while the quest can be claimed.
	/// </summary>
	public static void SetUpIndividualQuestRooster(RoosterSymbol rooster, QuestTemplate quest)
	{
		rooster.SetRoosterFormula(() =>
		{
			var quests = Session.HasProfile ? Session.Instance.Quests : null;
			var status = quests == null ? null : quests.GetQuestStatus(quest.id);
			return status != null && status.CanComplete() ? 1 : 0;
		});
	}

	/// <summary>
	/// The battle rooster counts the battles the player's battle stones pay for.
	/// </summary>
	public static void SetBattleStoneRooster(RoosterSymbol rooster)
	{
		if (rooster == null)
		{
			return;
		}
		rooster.SetRoosterFormula(() =>
		{
			var cost = Config.Shared.battleConfig.battleCost;
			if (!Session.HasProfile || cost == null || cost.amount <= 0)
			{
				return 0;
			}
			return Session.Instance.Profile.Resources.Get(cost.type) / cost.amount;
		});
	}

	private static long GetRoosterValue(RoosterType type)
	{
		long value;
		return long.TryParse(PlayerPrefs.GetString(KEY_PREFIX + type, "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0L;
	}

	private static void SetRoosterValue(RoosterType type, long value)
	{
		PlayerPrefs.SetString(KEY_PREFIX + type, value.ToString(CultureInfo.InvariantCulture));
	}
}
