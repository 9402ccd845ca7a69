/*
 * Handles a player-versus-environment battle session: it prepares the battle view, records whether
 * the enemy castle has fallen, and sends an analytics event for each deploy input.
 * InitialEntitiesPopulated must run before either handler fires, because it subscribes OnInput to
 * the input processor and OnCastleDestroyed to the battle director. Both handlers share the
 * castleDestroyed flag, so every deploy event after the castle falls reports it as destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class BattleWorldSession : WorldSessionTyped<BattleWorldSetup>
{
	
	/// <summary>
	/// Starts false and is only ever set to true, so once the castle falls every later deploy event
	/// in this session carries "True".
	/// </summary>
	private bool castleDestroyed = false;
	
	public BattleWorldSession()
	{
	}

	/// <summary>
	/// Turns on determinism logging for this battle session.
	/// </summary>
	public override bool RecordDeterminismLogs
	{
		get
		{
			return true;
		}
	}

	public override IEnumerator OnBeforeWorldViewLoaded()
	{
		// The sidebar is removed before the shared battle loading task is handed back to the
		// caller to run.
		SideBar.Remove();
		return BeforeBattleViewLoadedTask();
	}


	
	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		// Skips the start sound when the director is restoring a battle, so resuming a saved
		// battle does not replay it.
		if (!World.BattleDirector.IsRestoring)
		{
			FactionUtils.PostSoundEvent("battle_start",true);
		}
		return AfterBattleViewLoadedTask( worldView );
	}

	public override void InitialEntitiesPopulated()
	{
		// Each link is null-checked, so a world without an input processor or battle director gets
		// no subscriptions and no analytics.
		if (World != null)
		{
			if (World.InputProcessor != null)
			{
				World.InputProcessor.OnPreProcess += OnInput;
			}
			BattleDirector director = World.BattleDirector;
			if (director != null)
			{
				director.OnCastleDestroyed += OnCastleDestroyed;
			}
		}
	}
	
	public void OnCastleDestroyed()
	{
		castleDestroyed = true;
	}



	public void OnInput( PlayerInputTO input )
	{
		// Falls back to "NA" when the world, the battle setup or its campaign node is missing, so
		// the event always has a node value.
		string nodeId = "NA";
		if (World != null && World.BattleSetup != null && World.BattleSetup.GetCampaignNode() != null)
		{
			nodeId = World.BattleSetup.GetCampaignNode().id;
		}

		// Only troop, boost and technique inputs are tracked; every other input type passes
		// through with no event.
		switch (input.type)
		{
			case PlayerInputTO.Type.DeployTroop:
			{
				string item = input.deployTroop.troopId;
				// The flag goes in as bool.ToString(), so the value is "True" or "False"; the
				// transaction id is always empty and the spend is always "0".
				Analytics.TrackEvent( "pve.deploy", new Dictionary<string, string>()
													{
														{"transaction_id",string.Empty},
														{"ig_item",item},
														{"pv_node",nodeId},
														{"pv_hq_destroy",castleDestroyed.ToString()},
														{"ig_currency_type_spend","Mana"},
														{"ig_currency_quantity_spend","0"},
														{"ig_item_group","troop"},
													} );
				break;
			}

			case PlayerInputTO.Type.DeployBoost:
			{
				Analytics.TrackEvent( "pve.deploy", new Dictionary<string, string>()
								   {
									   {"transaction_id",string.Empty},
									   {"ig_item",input.deployBoost.boostId},
									   {"pv_node",nodeId},
									   {"pv_hq_destroy",castleDestroyed.ToString()},
									   {"ig_currency_type_spend","Mana"},
									   {"ig_currency_quantity_spend","0"},
									   {"ig_item_group","boost"},
								   } );
				break;
			}
			case PlayerInputTO.Type.UnitTechnique:
			{
				// Techniques are logged under the same "pve.deploy" event, using the troop id that
				// performed them as the item.
				Analytics.TrackEvent( "pve.deploy", new Dictionary<string, string>()
								   {
									   {"transaction_id",string.Empty},
									   {"ig_item",input.unitTechnique.troopId},
									   {"pv_node",nodeId},
									   {"pv_hq_destroy",castleDestroyed.ToString()},
									   {"ig_currency_type_spend","Mana"},
									   {"ig_currency_quantity_spend","0"},
									   {"ig_item_group","technique"},
								   } );
				break;
			}
		}
	}
}
