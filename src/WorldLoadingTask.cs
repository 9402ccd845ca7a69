/*
 * Chooses the first scene after sync. If the sync reported an ongoing attack and
 * restoreOngoingBattle resolves true (default false), it rebuilds that battle's world by battle
 * type. Otherwise, or when no world is rebuilt, it goes to home or the last attack.
 */
using System.Collections;
using UnityEngine;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class WorldLoadingTask : LoadingTask
{
	/// <summary>
	/// Assigned by the caller to make sure we can read the sync task's data
	/// </summary>
	public SyncLoadingTask SyncTask;

	protected override IEnumerable Load()
	{
		var session = GetComponent<Session>();
		// SyncTask must be assigned and its Load finished first, since ActiveAttack is set there.
		var activeAttack = this.SyncTask.ActiveAttack;
		var restoreAttack = activeAttack != null && Config.Features.restoreOngoingBattle.Resolve(false);

		SetText(restoreAttack ? Lang.Tran("loading-previous-attack", "Returning to battle...") : Lang.Tran("loading-world", "Loading homeworld..."));
		yield return null;

		TileWorld world = null;
		if (restoreAttack)
		{
			switch (activeAttack.battleType)
			{
				case com.torvinex.wolf.config.BattleType.BTCampaign:
					world = StartCampaignCommand.RestoreCampaign(activeAttack);
					break;
				case com.torvinex.wolf.config.BattleType.BTWar:
					// A war battle resumes only with an in-progress war stage that has a node to
					// attack; otherwise world stays null and the home path is used.
					var warStage = Session.Instance.Contests.War as WarStageInProgress;

					WarNodeTO node = null;
					if (warStage != null)
					{
						node = warStage.GetPlayerNodeToAttack();
						if (node != null)
						{
							world = AttackPlayerCommand.RestorePreviousWarNodeAttack(activeAttack, node);
						}
						else
						{
							Logger.WarnCh("load", "Got active war battle to resume, but no next node to attack");
						}
					}
					else
					{
						Logger.WarnCh("load", "Got active war battle to resume, but no in progress war");
					}
					break;
				case com.torvinex.wolf.config.BattleType.BTPvP:
				case com.torvinex.wolf.config.BattleType.BTPointEvent:
					world = AttackPlayerCommand.RestorePreviousFindPlayerToAttack(activeAttack);
					break;
				// Unknown battle types log an error and fall back to the home path.
				default:
					Logger.ErrorCh("load", ErrorCodes.UnknownBattleType, "Don't know battle type " + activeAttack.battleType);
					break;
			}
		}

		// Runs before either scene change, whichever branch follows.
		ReleaseTransition();

		if (world != null)
		{
			yield return session.Scenes.GoToWorld(world, null, null);
		}
		else
		{
			yield return session.Scenes.GoToHomeOrLastAttack();
		}
	}
}
