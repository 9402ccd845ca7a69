/*
 * Fills one battle-log row with how long ago the battle happened, victory or defeat text and
 * colours, the attacker's name and a castle icon.
 */
using System;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleLogItem : MonoBehaviour
{
	public UISprite StatusIcon;
	public UILabel StatusName;
	public UILabel AttackTime;
	public UILabel AttackerName;
	public Color VictoryColour;
	public Color DefeatColour;
	public UIWidget[] RecolouredWidgets;
	public BooleanSwitcher VictorySwitch;

	public void Populate(BattleResultTO battleResult, bool attackLog)
	{
		// The timestamp is read as a Unix time and subtracted from the server's current time to
		// give the "ago" span.
		DateTime attackDateTime = DateUtils.UnixTimeStampToDateTime((long)battleResult.timestamp);

		PopulateUtil.Populate(AttackTime,
		   Lang.Tran("battle-log-time-ago", new System.Collections.Generic.Dictionary<string, string>() { { "Time", DateUtils.CreateShortTimeSpanString(ServerTime.Instance.GetCurrentTime() - attackDateTime, string.Empty) } }, "[Time] ago")
		);

        // Victory means the viewer's side won: on the attack log when attackerWon is true, on the
        // defence log when it is false.
        bool victory = attackLog == battleResult.attackerWon;
		PopulateUtil.Populate(StatusName, victory ? Lang.Tran("battle-log-victory", "VICTORY!") : Lang.Tran("battle-log-defeat", "DEFEAT"));
		PopulateUtil.Populate(AttackerName, battleResult.attackerName);

        if (VictorySwitch)
            VictorySwitch.SetSwitch(victory);

		foreach (UIWidget widget in RecolouredWidgets)
			widget.color = victory ? VictoryColour : DefeatColour;

		if (StatusIcon)
			StatusIcon.spriteName = battleResult.attackerWon ? "PVP_Castle_defeated" : "PVP_Castle_ready";
	}
}
