/*
 * Shows the battle's elapsed time as friendly text, floored to a whole number first (83.9 becomes
 * 83).
 */
using UnityEngine;

public class BattleResultInfoTimeTaken : BattleResultInfo
{
    [SerializeField] private UILabel TimeTakenLabel;

    public override void Setup(BattleDirector director)
    {
        Logger.InfoCh("UI", GetType().Name + ".Setup");

        if (TimeTakenLabel)
        {
            TimeTakenLabel.text = DateUtils.CreateFriendlyTimeSpanString(Mathf.FloorToInt(director.TimeSinceStart));
        }
    }
}
