/*
 * Shows or hides its own GameObject from the battle outcome, using inspector flags paired with the
 * user's or the attacker's win or loss.
 */
using UnityEngine;

public class BattleResultInfoEnabler : BattleResultInfo
{
    [SerializeField] private bool enableOnUserWin;
    [SerializeField] private bool disableOnUserWin;

    [SerializeField] private bool enableOnUserLose;
    [SerializeField] private bool disableOnUserLose;

    [SerializeField] private bool enableOnAttackerWin;
    [SerializeField] private bool disableOnAttackerWin;

    [SerializeField] private bool enableOnAttackerLose;
    [SerializeField] private bool disableOnAttackerLose;

    /// <summary>
    /// Checks run in this order and each may set the active state, so a later match overrides an
    /// earlier one: a disable flag beats its enable flag for the same outcome, and attacker flags
    /// beat user flags. When no set flag matches the outcome, the active state is left as it was.
    /// </summary>
    public override void Setup(BattleDirector director)
    {
        Logger.InfoCh("UI", GetType().Name + ".Setup");

        if(enableOnUserWin && director.UserWon)
        {
            this.gameObject.SetActive(true);
        }

        if(disableOnUserWin && director.UserWon)
        {
            this.gameObject.SetActive(false);
        }

        if(enableOnUserLose && !director.UserWon)
        {
            this.gameObject.SetActive(true);
        }

        if(disableOnUserLose && !director.UserWon)
        {
            this.gameObject.SetActive(false);
        }

        if(enableOnAttackerWin && director.AttackerWon)
        {
            this.gameObject.SetActive(true);
        }

        if(disableOnAttackerWin && director.AttackerWon)
        {
            this.gameObject.SetActive(false);
        }

        if(enableOnAttackerLose && !director.AttackerWon)
        {
            this.gameObject.SetActive(true);
        }

        if(disableOnAttackerLose && !director.AttackerWon)
        {
            this.gameObject.SetActive(false);
        }
    }

}
