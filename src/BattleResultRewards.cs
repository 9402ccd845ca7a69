using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The rewards row of the battle screens: the resources a battle gives the attacker, one per
/// resource symbol (spare symbols are hidden), and the event points it gives.
/// </summary>
public class BattleResultRewards : MonoBehaviour
{
	[SerializeField] private ResourceAmountSymbol[] resourceSymbols = new ResourceAmountSymbol[0];
	[SerializeField] private UILabel eventPointsLabel;

	/// <summary>
	/// What winning the battle would give.
	/// </summary>
	public void SetUpToWin(BattleWorldSetup setup)
	{
		ShowResources(setup.GetAttackerRewardResourcesForDisplay(true), false);
	}

	/// <summary>
	/// What the finished battle gave: the winning rewards if the user won, else the losing ones.
	/// </summary>
	public void SetUpWon(BattleDirector director, bool animated)
	{
		if (director != null && director.World != null && director.World.Setup != null)
		{
			ShowResources(director.World.Setup.GetAttackerRewardResourcesForDisplay(director.UserWon), animated);
		}
	}

	public void SetupEventsRewards(BattleWorldSetup setup)
	{
		int points = setup.GetEventPointsOnWin();
		gameObject.SetActive(points > 0);
		PopulateUtil.Populate(eventPointsLabel, StringUtils.AddCommasToNumber(points));
	}

	private void ShowResources(List<Resource> resources, bool animated)
	{
		for (int i = 0; i < resourceSymbols.Length; i++)
		{
			var symbol = resourceSymbols[i];
			if (!symbol)
			{
				continue;
			}
			bool used = i < resources.Count;
			symbol.gameObject.SetActive(used);
			if (used)
			{
				symbol.Set(resources[i].type, resources[i].amount, animated);
			}
		}
	}
}
