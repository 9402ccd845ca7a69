using System;
using com.torvinex.wolf.config;

/// <summary>
/// Reads and writes the player's rooster values and gives rooster badges their formulas.
/// </summary>
public static class RoosterUtils
{
	private static UserRoosterData Data
	{
		get { return Session.Instance.Profile.RoosterData; }
	}

	public static DateTime GetRoosterValueAsTime(RoosterType rooster)
	{
		return Data.GetRoosterValueAsTime(rooster);
	}

	public static void SetRoosterToCurrentTime(RoosterType rooster)
	{
		Data.SetRoosterToCurrentTime(rooster);
	}

	/// <summary>
	/// Records a count and the time it was seen, saving once for both.
	/// </summary>
	public static void SetCountAndCurrentTime(RoosterType countRooster, int count, RoosterType timeRooster)
	{
		Data.SetRoosterCount(countRooster, count, false);
		Data.SetRoosterToCurrentTime(timeRooster);
	}

	/// <summary>
	/// The quest's badge shows 1 while the quest can be claimed.
	/// </summary>
	public static void SetUpIndividualQuestRooster(RoosterSymbol rooster, QuestTemplate quest)
	{
		rooster.SetRoosterFormula(() => {
			var status = Session.Instance.Quests.GetQuestStatus(quest);
			return status != null && status.CanComplete() && !status.IsCompleted() ? 1 : 0;
		});
	}

	/// <summary>
	/// The battle badge counts the troops that became available for battle since the battle setup
	/// last recorded how many there were.
	/// </summary>
	public static void SetBattleStoneRooster(RoosterSymbol rooster)
	{
		if (rooster != null)
		{
			rooster.SetRoosterFormula(() => {
				if (!Session.Exists || Session.Instance.Profile == null)
				{
					return 0;
				}
				int available = Session.Instance.Profile.Troops.GetTroopsAvailableForBattle().Count;
				return Math.Max(0, available - Data.GetRoosterValue(RoosterType.TroopsAvailableCount));
			});
		}
	}
}
