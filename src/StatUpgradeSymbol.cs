using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// One stat line of an upgrade screen: its name, the value now and the value after the upgrade,
/// with an arrow between them.
/// </summary>
public class StatUpgradeSymbol : MonoBehaviour, Symbolic
{
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel beforeLabel;
	[SerializeField] private UILabel afterLabel;
	[SerializeField] private GameObject arrowSprite;

	public string StatName
	{
		set { PopulateUtil.Populate(nameLabel, value); }
	}

	public string StatBeforeValue
	{
		set { PopulateUtil.Populate(beforeLabel, value); }
	}

	public string StatAfterValue
	{
		set { PopulateUtil.Populate(afterLabel, value); }
	}

	public bool DisplayArrowSprite
	{
		set { GameObjectUtils.SetActiveIfExists(arrowSprite, value); }
	}

	/// <summary>
	/// At the last level there is no next value: only the current one shows, with no arrow.
	/// </summary>
	public void SetStat(TroopTemplate troop, TechniqueTemplate technique, TechniqueLevelTemplate current, TechniqueLevelTemplate next)
	{
		StatName = Lang.Tran(technique.statName);
		StatBeforeValue = technique.TranValue(current, troop);
		StatAfterValue = next != null ? technique.TranValue(next, troop) : string.Empty;
		DisplayArrowSprite = next != null;
	}
}
