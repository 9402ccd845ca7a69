/*
 * Shows a replay button for one battle result. Populate stores the result and sets the button live
 * or greyed according to CanShowReplay. ShowReplay starts a coroutine that either waits on the
 * replay command or shows a "not available" dialog. CanShowReplay reads the stored result, so
 * Populate must run before either of the other two.
 */
using System.Collections;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleInfoReplay : BaseBattleLogInfo
{
	public ButtonSymbol Button;

	private BattleResultTO battleResult;

	public override void Populate(BattleResultTO result, bool isAttack)
	{
		battleResult = result;

		if (Button != null)
		{
			if (CanShowReplay())
			{
				// Disabling and then enabling takes the button through a full state change even if
				// it was already enabled.
				Button.Disable();
				Button.Enable();
			}
			else
			{
				Button.EnableUsingDisabledState();
			}
		}
	}

	public void ShowReplay()
	{
		StartCoroutine(DoShowReplay());
	}

	public IEnumerator DoShowReplay()
	{
		if (CanShowReplay())
		{
			yield return comms.ReplayAttackCommand.StartCoroutine(new BattleReplayId
			{
				AttackClide = battleResult.attackerClide,
				ReplayId = battleResult.battleId,
				battleType = battleResult.type,
			});
		}
		else
		{
			BasicDialog.Show (new BasicDialog.DialogData ("title-headline-2")
			                  {
				                  Title = Lang.Tran ("replay-not-available-title", "Replay"),
				                  Headline = Lang.Tran ("replay-not-available-headline", "Sorry!"),
				                  Body = Lang.Tran ("replay-not-available", "Replay not available."),
			                  });
		}
	}

	public bool CanShowReplay()
	{
		// A replay counts only when it has inputs and both its config version and engine version
		// equal the running ones; a mismatch in either greys the button.
		return battleResult.replay != null && battleResult.replay.inputs != null && battleResult.replay.configVersion == Config.WorldConfig.battleConfigVersion && battleResult.replay.engineVersion == Constants.BATTLE_ENGINE_VERSION;
	}
}
