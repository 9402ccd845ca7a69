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
	/// The battle badge counts the battles the player's battle stones pay for.
	/// </summary>
	public static void SetBattleStoneRooster(RoosterSymbol rooster)
	{
		if (rooster != null)
		{
			rooster.SetRoosterFormula(() => {
				var cost = Config.Shared.battleConfig.battleCost;
				if (!Session.HasProfile || cost == null || cost.amount <= 0)
				{
					return 0;
				}
				return Session.Instance.Profile.Resources.Get(cost.type) / cost.amount;
			});
		}
	}
}
