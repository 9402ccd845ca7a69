/*
 * Builds a battle result from the director's setup and shows troop XP gains: a summary label, plus
 * one TroopXpGain entry per earned-experience record in the grid.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleResultInfoTroopXP : BattleResultInfo
{
    [SerializeField] private UIGrid troopExperienceGrid;
    [SerializeField] private TroopXpGain troopXpPrefab;
    [SerializeField] private UILabel xpLabel;
    /// <summary>
    /// Kept on the component and handed to ContentFill on each Setup together with the prefab and
    /// grid.
    /// </summary>
    List<TroopXpGain> troopXpHandles = new List<TroopXpGain>();

    public override void Setup(BattleDirector director)
    {
        BattleResultTO battle = director.Setup.PopulateToBattleResult(director.World);

        if (xpLabel != null)
        {
            int xp = 0;
            // The summary uses only the first record's xpEarned, and zero or no records hides the
            // label. For example, 12345 shows as "Gained 12,345 XP".
            if (battle.troopsExperienceEarned != null && battle.troopsExperienceEarned.Length > 0)
            {
                xp = battle.troopsExperienceEarned[0].xpEarned;
            }

            if (xp == 0)
            {
                xpLabel.gameObject.SetActive(false);
            }
            else
            {
                xpLabel.gameObject.SetActive(true);
                xpLabel.text = SALang.Tran("result-xp-gain", new Dictionary<string, string>
                {
                    { "xp", StringUtils.AddCommasToNumber(xp) }
                }, "Gained [xp] XP");
            }
        }

        ContentFiller.ContentFill(troopExperienceGrid.gameObject, troopXpPrefab, troopXpHandles, battle.troopsExperienceEarned, (ui, troop) =>
        {
            ui.Setup(troop);
        });
    }
}
