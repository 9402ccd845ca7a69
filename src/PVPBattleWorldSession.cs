/*
 * Runs a player-versus-player battle session: it captures the player's battle streak and the
 * defender's castle level, sends an analytics event for each deploy and for a retreat, and queues
 * a battle save when the battle director reaches the Finished stage. SetWorld and
 * InitialEntitiesPopulated capture the state that the handlers they subscribe later read. At the
 * end of the session, flags and the contest node decide between the battle select screen, the raid
 * screen and the default flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class PVPBattleWorldSession : WorldSessionTyped<PVPWorldSetup>
{

	/// <summary>
	/// Read once in SetWorld, so every event reports the streak as it stood when the world was set,
	/// not as it changes during the battle.
	/// </summary>
	private int initialBattleStreak = 0;
	/// <summary>
	/// Read from the defender before the battle starts and passed to the save command when the
	/// battle finishes.
	/// </summary>
	private int castleLevel;
	private bool castleDestroyed = false;
	
	public PVPBattleWorldSession()
	{
	}
	
	public override bool RecordDeterminismLogs
	{
		get
		{
			return true;
		}
	}	
	
	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		// The base SetWorld runs first, and only then is the streak read from the profile.
		initialBattleStreak = Session.Instance.Profile.Records.BattleStreak;
	}
	
	public override void InitialEntitiesPopulated()
	{
		castleLevel = World.DefensiveOwner.CastleLevel;

		BattleDirector director = World.BattleDirector;
		// Every stage change is logged, but only the Finished stage queues the save.
		director.StageChanged +=
			(BattleDirectorStage stage) =>
			{
				Logger.InfoCh("UI", "stage change", stage);
				if( stage == BattleDirectorStage.Finished )
				{
					OnBattleFinish();
				}
			};

		World.InputProcessor.OnPreProcess += OnInput;
		director.OnRetreat += OnRetreat;
		director.OnCastleDestroyed += OnCastleDestroyed;
	}

	public void OnBattleFinish()
	{
		SaveBattleCommand.CreateAndEnqueue(Session.Instance.Profile, World, castleLevel);
	}

	public void OnCastleDestroyed()
	{
		castleDestroyed = true;
	}


	public void OnInput(PlayerInputTO input)
	{
		// The battle id is used as the transaction id of every event; the zone becomes "NA" when
		// the world, battle setup or battle zone is missing.
		string battleId = TypedSetup.battleId;
		string battleZoneId = "NA";
		if (World != null && World.BattleSetup != null && World.BattleSetup.battleZone != null)
		{
			battleZoneId = World.BattleSetup.battleZone.id;
		}

		switch (input.type)
		{
			case PlayerInputTO.Type.DeployTroop:
			{
				string item = input.deployTroop.troopId;
				// The streak is sent under the "pv_node" key, and the castle flag goes in as
				// "True" or "False".
				Analytics.TrackEvent("pvp.deploy", new Dictionary<string, string>()
								   {
									   {"transaction_id",battleId},
									   {"ig_item",item},
									   {"pv_node",initialBattleStreak.ToString()},
									   {"pv_battlezone",battleZoneId},
									   {"pv_hq_destroy",castleDestroyed.ToString()},
									   {"ig_currency_type_spend","Mana"},
									   {"ig_currency_quantity_spend","0"},
									   {"ig_item_group","troop"},
								   });
				break;
			}
			
			case PlayerInputTO.Type.DeployBoost:
			{
				Analytics.TrackEvent("pvp.deploy", new Dictionary<string, string>()
								   {
									   {"transaction_id",battleId},
									   {"ig_item",input.deployBoost.boostId},
									   {"pv_node",initialBattleStreak.ToString()},
									   {"pv_battlezone",battleZoneId},
									   {"pv_hq_destroy",castleDestroyed.ToString()},
									   {"ig_currency_type_spend","Mana"},
									   {"ig_currency_quantity_spend","0"},
									   {"ig_item_group","boost"},
								   });
				break;
			}
			
			case PlayerInputTO.Type.UnitTechnique:
			{
				Analytics.TrackEvent("pvp.deploy", new Dictionary<string, string>()
								   {
									   {"transaction_id",battleId},
									   {"ig_item",input.unitTechnique.troopId},
									   {"pv_node",initialBattleStreak.ToString()},
									   {"pv_battlezone",battleZoneId},
									   {"pv_hq_destroy",castleDestroyed.ToString()},
									   {"ig_currency_type_spend","Mana"},
									   {"ig_currency_quantity_spend","0"},
									   {"ig_item_group","technique"},
								   });
				break;
			}
		}
	}

	public void OnRetreat()
	{
		string battleId = TypedSetup.battleId;
		string battleZoneId = "NA";
		if (World != null && World.BattleSetup != null && World.BattleSetup.battleZone != null)
		{
			battleZoneId = World.BattleSetup.battleZone.id;
		}
		
		// Compares the best squad power in the session profile with the power of the squad the
		// user player actually chose, as decimal strings.
		Analytics.TrackEvent("pvp.retreat", new Dictionary<string, string>()
						   {
							   {"transaction_id",battleId},
							   {"pv_node",initialBattleStreak.ToString()},
							   {"pv_battlezone",battleZoneId},
							   {"ig_item_group","battle"},
							   {"pv_max_squad_power", Session.Instance.Profile.Troops.GetMaxSquadPower().ToString()},
							   {"pv_selected_squad_power", Setup.UserPlayer.Profile.Squads.GetCurrentSquadPower().ToString()},
						   });
	}
	
	public override IEnumerator OnBeforeWorldViewLoaded()
	{
		SideBar.Remove();
		return BeforeBattleViewLoadedTask();
	}
	
	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		return AfterBattleViewLoadedTask(worldView);
	}

	public override IEnumerator OnWorldViewArrival(WorldView worldView, SceneFlightPlan flightPlan)
	{
		if (TypedSetup.IsRestoredBattle)
		{
			yield return worldView.StartCoroutine( RestoreDialogSeq(worldView) );
		}
		yield return base.OnWorldViewArrival( worldView, flightPlan );
	}
	
	private IEnumerator RestoreDialogSeq(WorldView worldView)
	{
		yield return null;
		World.Paused = true;
		BaseDialog dialog = ResumeBattleDialog.Show();
		while( dialog != null  && ( ! dialog.IsClosed ) )
		{
			yield return null;
		}
		World.Paused = false;
	}

	public override void OnEndOfSession()
	{
		// The battle select screen wins first; the raid screen is used only when a contest node id
		// is set, its flag is on and the player has an alliance; otherwise the default flow runs.
		if (TypedSetup.AdvancePvpBattleStage && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.BattleMenuAfterBattle))
		{
			Session.Instance.Scenes.GoToBattleSelectScreenFromBattle(false);
		}
		else if (!string.IsNullOrEmpty(TypedSetup.ContestNodeId) &&
				 ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.RaidMenuAfterBattle) &&
				 Session.Instance.MyAlliance != null)
		{
			Session.Instance.Scenes.GoToRaidScreenFromBattle();
		}
		else
		{
			base.OnEndOfSession();
		}
	}

	public override void ShowPostBattleScreen()
	{
		// Battles with a contest node id get the war post-battle screen; all other battles get the
		// standard one.
		if (!string.IsNullOrEmpty(TypedSetup.ContestNodeId))
		{
			PostWarBattleScreen.Show(World);
		}
		else
		{
			PostBattleManager.Show(World);
		}
	}
}
