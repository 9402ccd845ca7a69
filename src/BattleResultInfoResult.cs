/*
 * Sets the title label's text and colour from the battle outcome: victory or epic victory in
 * winColor, otherwise retreat, failed defence or failed attack in looseColor.
 */
using UnityEngine;

public class BattleResultInfoResult : BattleResultInfo
{
    [SerializeField] private UILabel VictoryOrFailLabel;
    [SerializeField] private Color winColor;
    [SerializeField] private Color looseColor;

    public override void Setup(BattleDirector director)
    {
        Logger.InfoCh("UI", GetType().Name + ".Setup");

        if (VictoryOrFailLabel)
        {
            if (director.DidUserOrAllyWin())
            {
                // Plain victory when any destruction is left undone, for example 9 of 10. Epic
                // only once DestructionDone reaches DestructionAvaviable.
                if (director.DestructionDone < director.DestructionAvaviable)
                {
                    VictoryOrFailLabel.text = Lang.Tran("battle-result-epic-title", "VICTORY!");
                }
                else
                {
                    VictoryOrFailLabel.text = Lang.Tran("battle-result-epic-victory-title", "EPIC VICTORY!");
                }
                VictoryOrFailLabel.color = winColor;
            }
            else if (director.UserRetreated)
            {
                VictoryOrFailLabel.text = Lang.Tran("battle-result-retreat-title", "RETREAT!");
                VictoryOrFailLabel.color = looseColor;
            }
            else if (director.UserOnDefense)
            {
                VictoryOrFailLabel.text = Lang.Tran("battle-result-def-loss-title", "DEFENCE FAILED!");
                VictoryOrFailLabel.color = looseColor;
            }
            else
            {
                VictoryOrFailLabel.text = Lang.Tran("battle-result-loss-title", "ATTACK FAILED!");
                VictoryOrFailLabel.color = looseColor;
            }
        }
    }
}
