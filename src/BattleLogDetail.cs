/*
 * Fills the detail pane for one selected battle with the enemy's name and alliance, the
 * destruction percentage and the time taken. It then passes the same result and flag to every
 * non-null info panel in battleLogInfos. A null result leaves the pane unchanged.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleLogDetail : MonoBehaviour
{
	public UILabel EnemyNameLabel;
	public UILabel EnemyAllianceLabel;
	public UILabel DestructionLabel;
	public UILabel TimeTakenLabel;
	public BaseBattleLogInfo[] battleLogInfos;

	public void Populate(BattleResultTO resultTo, bool isAttack)
	{
		if (resultTo != null)
		{
            // The enemy is the defender on the attack log and the attacker on the defence log.
            PopulateUtil.Populate(EnemyNameLabel, !isAttack ? resultTo.attackerName : resultTo.defenderName);

            AllianceTO alliance = !isAttack ? resultTo.attackerAlliance : resultTo.defenderAlliance;
            // With no alliance, an empty string is passed rather than null.
            PopulateUtil.Activate(EnemyAllianceLabel, alliance == null ? string.Empty : alliance.name);

            PopulateUtil.Populate(DestructionLabel, 
                () => Lang.Tran("percent-destruction", new System.Collections.Generic.Dictionary<string, string>() { { "Amount", resultTo.destruction.ToString() } }, "[Amount]% Destruction") );

            PopulateUtil.Populate(TimeTakenLabel, DateUtils.CreateFriendlyTimeSpanString(ConfigUtils.GetTimeTaken(resultTo, true)));

			foreach (var item in battleLogInfos)
			{
                if (item != null)
                {
				    item.Populate(resultTo, isAttack);
                }
			}
		}
	}
}
