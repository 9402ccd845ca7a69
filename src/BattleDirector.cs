/*
 * Runs one battle on a tile world through the NotStarted, Started and Finished stages, tracking
 * elapsed time, destruction of defender buildings and the attacker troops deployed. SetWorld
 * subscribes to owner and input events. The first preprocessed input starts the battle, and
 * defender building additions and removals add up mana-based destruction totals. Removing a castle
 * can hand the win to the attacker and queue staged destruction. Tick advances the clock only
 * while Started; once the timer runs out or an end condition holds for the end delay, it asks the
 * InputProvider for a battle-ended input. OnEndedInput then finishes the battle, pauses the world
 * and raises StageChanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;

using Random = UnityEngine.Random;

public class BattleDirector : TileWorldComponent
{
	public event Action<BattleDirectorStage> StageChanged;
	public event Action OnRetreat;
	public event Action OnCastleDestroyed;
	public event Action OnDeployableClassIdsSet;

	public BattleDirectorStage Stage { get; private set; }

	/// <summary>
	/// When true, losing the castle gives the attacker the win and starts staged destruction, and a
	/// defender left with no building mana counts toward ending the battle.
	/// </summary>
	public bool WinFromCastleDestroy = true;
	public bool IsRestoring;
	public bool AttackerWon;
	public bool UserRetreated;

	public BattleSaveState SaveState;

	/// <summary>
	/// Set once troops are deployed and every troop template in the attacker's shuttle has at least
	/// one deployed entity; while true, the attacker running out of troops counts toward ending the
	/// battle.
	/// </summary>
	public bool LoseIfNoTroops;
	private bool hasDeployedTroop;
	/// <summary>
	/// Null until the first offensive troop with a non-negative Id is added; entries are only ever
	/// added, so it holds every troop deployed, alive or not.
	/// </summary>
	private List<TileEntity> deployedTroops;
	private bool allTroopsDeployed;
	public InBattleContext Context;
	public bool StartImmediately;

	public float TimeSinceStart { get; private set; }
	public float TimeGiven { get; private set; }

	public readonly StoredResources StolenResources = new StoredResources();

	/// <summary>
	/// Sum of the mana of every defender building added; DestructionDone sums the positive mana of
	/// removed ones, and GetDestructionDonePercent divides the two.
	/// </summary>
	public int DestructionAvaviable { get; private set; }
	public int DestructionDone { get; private set; }

	/// <summary>
	/// Seconds an end condition has held without a break; reset to zero whenever none holds, and
	/// the battle ends when it reaches the end delay.
	/// </summary>
	public float TimeSincePotentialFinish { get; private set; }

	/// <summary>
	/// Seconds between staged kills after the castle falls, read from the battle config at that
	/// moment.
	/// </summary>
	float stagedDestructionInterval;
	bool playingStagedDestruction;
	private List<TileEntity> entitiesStagedForDestruction = new List<TileEntity>();

	public List<string> DeployableClassIds { get; private set; }

	public int SelectedSquadPower { get; private set; }
	public int MaxSquadPower { get; private set; }

	int lastRecordedSeconds = 0;
	bool hasTriggeredCelebrate;

	public BattleDirector(float secondsGiven = 0)
	{
		Stage = BattleDirectorStage.NotStarted;
		// A non-positive argument, including the default 0, falls back to the configured battle
		// length.
		TimeGiven = secondsGiven <= 0 ? Config.WorldConfig.battleSecondsGiven : secondsGiven;
	}

	public DateTime ServerTimeFinished {get; private set;}

	public bool UserOnDefense
	{
		get
		{
			// && binds tighter than ||, so this is true when the defender is the user player
			// object, or when a current profile exists and its Clide matches the defender's but
			// not the attacker's.
			return Setup.Defender == Setup.UserPlayer
				|| UserProfile.Current != null
				&& Setup.Defender.Clide == UserProfile.Current.Clide
				&& Setup.Attacker.Clide != UserProfile.Current.Clide;
		}
	}

	public bool UserOnAttack
	{
		get
		{
			return Setup.Attacker == Setup.UserPlayer
				|| UserProfile.Current != null
				&& Setup.Defender.Clide != UserProfile.Current.Clide
				&& Setup.Attacker.Clide == UserProfile.Current.Clide;		}
	}

	/// <summary>
	/// Returns null until the stage is Finished; the loser is the side opposite the one AttackerWon
	/// names.
	/// </summary>
	public EntityOwner GetLoserEntityOwner()
	{
		EntityOwner result = null;
		if(Stage == BattleDirectorStage.Finished)
		{
			if(AttackerWon)
			{
				result = Owners.GetOwner(WorldSetup.DEFENDER_IDX);
			}
			else
			{
				result = Owners.GetOwner(WorldSetup.ATTACKER_IDX);
			}
		}

		return result;
	}

	public EntityOwner GetWinnerEntityOwner()
	{
		EntityOwner result = null;
		if(Stage == BattleDirectorStage.Finished)
		{
			if(AttackerWon)
			{
				result = Owners.GetOwner(WorldSetup.ATTACKER_IDX);
			}
			else
			{
				result = Owners.GetOwner(WorldSetup.DEFENDER_IDX);
			}
		}

		return result;
	}

	/// <summary>
	/// Resolves in order: the user's own Clide on the winner means a win, and on the loser a loss;
	/// otherwise the winner's faction is compared with the user's faction. Returns false before the
	/// battle finishes or without a profile.
	/// </summary>
	public bool DidUserOrAllyWin()
	{
		bool result = false;
		EntityOwner winner = GetWinnerEntityOwner();
		if(winner != null)
		{
			if(Session.HasProfile)
			{
				UserProfile userProfile = Session.Instance.Profile;
				if(winner.PlayerInfo != null && winner.PlayerInfo.Clide == userProfile.Clide)
				{
					result = true;
				}
				else
				{
					EntityOwner loser = GetLoserEntityOwner();
					if(loser != null && loser.PlayerInfo != null && loser.PlayerInfo.Clide == userProfile.Clide)
					{
						result = false;
					}
					else
					{
						result = winner.Faction == userProfile.Faction.Faction;
					}
				}
			}
		}
		
		return result;
	}

	public bool UserWon
	{
		get
		{
			// Picks the winning side from AttackerWon and reports whether the user is on it; e.g.
			// AttackerWon false with UserOnDefense true gives true.
			return AttackerWon ? UserOnAttack : UserOnDefense;
		}
	}

	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);

		world.DefensiveOwner.OwnedEntityAdded += DefensiveEntityAdded;
		world.OffensiveOwner.OwnedEntityAdded += OffensiveEntityAdded;

		world.DefensiveOwner.OwnedEntityRemoved += DefensiveEntityRemoved;

		world.OffensiveOwner.ResourceGained += HandleResourceGained;

		world.InputProcessor.OnPreProcess += HandleOnInput;

		// Squad power is only read when the user player has a profile; otherwise both values stay
		// 0.
		if(Setup.UserPlayer != null && Setup.UserPlayer.Profile != null)
		{
			this.SelectedSquadPower = Setup.UserPlayer.Profile.Squads.GetCurrentSquadPower ();
			this.MaxSquadPower = Setup.UserPlayer.Profile.Troops.GetMaxSquadPower();
		}
	}

	void HandleOnInput(PlayerInputTO input)
	{
		// Any preprocessed input while NotStarted starts the battle and with it the clock.
		if(Stage == BattleDirectorStage.NotStarted)
		{
			SetStage(BattleDirectorStage.Started);
		}
	}

	public override void OnPromotedToPrimaryWorld ()
	{
		if(Context == null)
		{
			// Created only when missing, so a context kept from an earlier promotion is reused;
			// SetStage keeps its stage in step with Stage.
			Context = new InBattleContext(Config.Root){ inBattleStage = this.Stage, draggingDeploy = BattleDraggingState.NotDragging};
		}

		Session.Instance.Context.PushContext(Context);
	}

	public void DraggingSpellChange(bool draggingSpell)
	{
		// Context must already exist from promotion; the same instance is pushed again after the
		// change.
		Context.draggingDeploy = (draggingSpell )? BattleDraggingState.DraggingSpell : BattleDraggingState.DraggingTroop;
		Session.Instance.Context.PushContext(Context);
	}

	public override void OnDemotedFromPrimaryWorld ()
	{
		if(Context != null && Session.Exists)
		{
			Session.Instance.Context.RemoveContext(Context);
		}
		Context = null;
	}
	
	void DefensiveEntityAdded(TileEntity entity)
	{
		if(entity.Template is BuildingTemplate)
		{
			BuildingTemplate buildingConfig = entity.TemplateAsBuilding;
			DestructionAvaviable += buildingConfig.mana;
		}
	}

	void OffensiveEntityAdded(TileEntity entity)
	{
		if(entity.Template is TroopTemplate)
		{
			// Troops with a negative Id are not recorded, but both recalculations still run.
			if(entity.Id >= 0)
			{
				if(deployedTroops == null)
				{
					deployedTroops = new List<TileEntity>();
				}
				deployedTroops.Add(entity);
			}
			RecalculateLoseIfNoTroops();
			RecalculateHasDeployedAll();
		}
	}

	void RecalculateLoseIfNoTroops()
	{	
		// Left unchanged while nothing is deployed. With a shuttle it turns false as soon as one
		// shuttle template has no deployed entity, e.g. shuttle {A, B} with only A deployed gives
		// false; with no reachable shuttle it stays true.
		if(deployedTroops != null)
		{
			LoseIfNoTroops = true;
			if(this.World != null && this.World.AttackerState != null && this.World.AttackerState.Shuttle != null)
			{
				TroopShuttle shuttle = this.World.AttackerState.Shuttle;
				foreach(TroopTemplate ttt in shuttle.GetTroops())
				{
					bool found = false;
					foreach(TileEntity ent in deployedTroops)
					{
						if(ent.TemplateAsTroop == ttt)
						{
							found = true;
							break;
						}
					}
					if(!found)
					{
						LoseIfNoTroops = false;
						break;
					}	
				}
			}
		}
	}

	public bool AreAllTroopsDeployed()
	{
		return allTroopsDeployed;
	}

	void RecalculateHasDeployedAll()
	{	
		allTroopsDeployed = CheckAreAllTroopsDeployed();
	}

	/// <summary>
	/// Uses the same matching as RecalculateLoseIfNoTroops but returns the result: false before any
	/// deployment, true when no shuttle is reachable, otherwise true only if each shuttle template
	/// matches a deployed entity.
	/// </summary>
	bool CheckAreAllTroopsDeployed()
	{
		if(deployedTroops == null)
		{
			return false;
		}

		if(this.World != null && this.World.AttackerState != null && this.World.AttackerState.Shuttle != null)
		{
			TroopShuttle shuttle = this.World.AttackerState.Shuttle;
			foreach(TroopTemplate ttt in shuttle.GetTroops())
			{
				bool found = false;
				foreach(TileEntity ent in deployedTroops)
				{
					if(ent.TemplateAsTroop == ttt)
					{
						found = true;
						break;
					}
				}
				if(!found)
				{
					return false;
				}	
			}
		}

		return true;
	}
	
	void DefensiveEntityRemoved(TileEntity entity)
	{
		if(entity.Template is BuildingTemplate)
		{
			BuildingTemplate buildingConfig = (BuildingTemplate)entity.Template;

			if(ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(buildingConfig), "castle"))
			{
				if(WinFromCastleDestroy)
				{
					TileEntity castle = entity;

					World.Entities.ForEachEntity((TileEntity e) =>
					{
						e.Status.AddBusyLocker(e.Status);
						return true;
					});

					AttackerWon = true;
					TriggerCelebrate();
					
					playingStagedDestruction = true;
					stagedDestructionInterval = Config.Shared.battleConfig.stagedDestructionInterval;
					// Queues living defender troops and non-wall buildings as they stand when the
					// castle is lost.
					ForEachEntityEligibleForStagedDestruction((TileEntity a) => { entitiesStagedForDestruction.Add(a); return true; });
					
					// The comparator puts entities closest to the castle at the end of the list,
					// and TickStagedDestruction takes from the end, so destruction spreads outward
					// from the castle; at equal distance, lower Ids go later and are destroyed
					// first.
					entitiesStagedForDestruction.Sort((TileEntity l, TileEntity r) => 
					{
						int diff = (int)(((castle.ViewPosition - r.ViewPosition).sqrMagnitude - (castle.ViewPosition - l.ViewPosition).sqrMagnitude));
						if(diff != 0) return diff; return r.Id - l.Id;
					});
				}

				// Raised for any castle removal, even when WinFromCastleDestroy is false.
				if(OnCastleDestroyed != null)
				{
					OnCastleDestroyed();
				}
			}
			
			if(buildingConfig.mana > 0)
			{
				DestructionDone += buildingConfig.mana;
			}
			
			// Only buildings with positive Threat are written to the session log.
			if(entity.Status.Threat > 0)
			{
				World.WorldSession.RecordLog("BD {0}", buildingConfig.id);
			}
		}
	}

	void HandleResourceGained(ResourceType type, int amount)
	{
		StolenResources.Add(type, amount);
	}

	/// <summary>
	/// Sets AttackerWon and zeroes the castle's health; with no castle it ends the battle through
	/// Retreat instead, which also sets UserRetreated.
	/// </summary>
	public void HackWin()
	{
		AttackerWon = true;

		TileEntity castle = World.Entities.FindCastle();
		if(castle != null)
		{
			castle.Status.SetHealth(0);
		}
		else
		{
			Retreat();
		}
	}

	public override void Tick (float deltaTime)
	{
		base.Tick (deltaTime);

		switch(Stage)
		{
		case BattleDirectorStage.NotStarted:
			TickNotStarted();
			break;
		case BattleDirectorStage.Started:
			TickStarted(deltaTime);
			break;
		case BattleDirectorStage.Finished:
			break;
		}
	}

	/// <summary>
	/// Starts at MaxValue so the first staged kill happens on the first tick after the win.
	/// </summary>
	float secondsSinceLastStagedDestruction = float.MaxValue;
	/// <summary>
	/// Each time the interval passes, takes the last queued entity and sets its health to 0 if it
	/// is still alive; already-dead entities are just dropped, and the timer resets even when the
	/// queue is empty.
	/// </summary>
	void TickStagedDestruction(float deltaTime)
	{
		if(AttackerWon)
		{
			secondsSinceLastStagedDestruction += deltaTime;
			if(secondsSinceLastStagedDestruction > stagedDestructionInterval)
			{
				if(entitiesStagedForDestruction.Count > 0)
				{
					int index = entitiesStagedForDestruction.Count - 1;
					TileEntity entity = entitiesStagedForDestruction[index];

					if(entity.Status.Alive)
					{
						entity.Status.SetHealth(0);
					}

					entitiesStagedForDestruction.RemoveAt(index);
				}

				secondsSinceLastStagedDestruction = 0;

			}
		}
	}

	/// <summary>
	/// The callback's return value is passed back to ForEachEntity; entities that fail the filter
	/// return true.
	/// </summary>
	void ForEachEntityEligibleForStagedDestruction(Func<TileEntity, bool> callback)
	{
		World.Entities.ForEachEntity((TileEntity e) =>
		                             {
			if(e.TemplateAsTroop != null || e.TemplateAsBuilding != null)
			{
				if(e.Owner == World.DefensiveOwner && e.Status.Alive)
				{
					if(!e.IsWall())
					{
						return callback(e);
					}
				}
			}
			return true;
		});
	}

	/// <summary>
	/// Does not finish the battle itself: it queues a battle-ended input, and OnEndedInput raises
	/// OnRetreat because UserRetreated is set.
	/// </summary>
	public void Retreat()
	{
		TileLogger.Log(()=> "Retreat");

		UserRetreated = true;
		AddEndInput();
	}

	/// <summary>
	/// Clamped at zero, e.g. TimeGiven 180 and TimeSinceStart 185 gives 0.
	/// </summary>
	public float TimeRemaining { get { return Mathf.Max (0, TimeGiven - TimeSinceStart); } }

	/// <summary>
	/// The time limit applies only after the battle has started and when the setup shows a result
	/// screen.
	/// </summary>
	public bool ShouldCareAboutTime()
	{
		return Stage != BattleDirectorStage.NotStarted && World.Setup.ShowResultScreen;
	}

	/// <summary>
	/// Removes all attacker entities and returns to NotStarted without resetting the clock, then
	/// sets TimeGiven so exactly extraTimeGiven remains: 100 seconds elapsed plus 30 extra gives
	/// TimeGiven 130.
	/// </summary>
	public void ResetBattle(float extraTimeGiven)
	{
		var attackerOwner = World.OffensiveOwner;
		foreach(var entity in World.Entities.Entities)
		{
			if(entity.Owner == attackerOwner)
			{
				entity.Remove ();
			}
		}

		SetStage(BattleDirectorStage.NotStarted);
		TimeGiven = TimeSinceStart + extraTimeGiven;
	}

	void TickNotStarted()
	{
	}

	public void ResetClock()
	{
		TimeSinceStart = 0;
	}

	void TickStarted (float deltaTime)
	{
		TimeSinceStart += deltaTime;

		TickStagedDestruction(deltaTime);

		// Logs a marker every 5 whole seconds from 10 on (T10, T15, …); lastRecordedSeconds keeps
		// several ticks within the same second from repeating it.
		int timeSinceStartInt = Mathf.FloorToInt(TimeSinceStart);
		if(timeSinceStartInt >= 10 && timeSinceStartInt % 5 == 0 && lastRecordedSeconds != timeSinceStartInt)
		{
			lastRecordedSeconds = timeSinceStartInt;
			World.WorldSession.RecordLog("T" + timeSinceStartInt);
		}

		bool timerUp = ShouldCareAboutTime() && TimeRemaining <= 0;

		int defenderBuildingManaQuantity = World.DefensiveOwner.BuildingsMana;

		// While staged destruction still has entities queued, TimeSincePotentialFinish is frozen,
		// so the end conditions cannot finish the battle until the queue empties; the timer still
		// can.
		if(!playingStagedDestruction || entitiesStagedForDestruction.Count == 0)
		{
			if(defenderBuildingManaQuantity <= 0 && WinFromCastleDestroy)	// defenders have no buildings
			{
				TimeSincePotentialFinish += deltaTime;
			}
			else if(World.OffensiveOwner.TroopCount <= 0 && LoseIfNoTroops) // attackers have no troops
			{	
				TimeSincePotentialFinish += deltaTime;
			}
			else if(Setup.Defender == Setup.UserPlayer && World.OffensiveOwner.TroopCount == 0)	// Retired from a defensive battle
			{
				TimeSincePotentialFinish += deltaTime;
			}
			else
			{
				TimeSincePotentialFinish = 0;
			}
		}

		// Either cause only queues an end input; with an end delay of 3 seconds, a condition must
		// hold for 3 seconds in a row.
		if(timerUp || TimeSincePotentialFinish >= GameFeatures.Instance.Battle_EndDelay)
		{
			TileLogger.Log(()=> "Ended!");
			AddEndInput();
		}
	}

	/// <summary>
	/// True while an end condition is holding but the delay has not yet run out.
	/// </summary>
	public bool FinishImminent
	{
		get
		{
			return TimeSincePotentialFinish > 0;
		}
	}

	bool HasManaToCastOnBuildings()
	{
		return false;
	}


	/// <summary>
	/// Runs at most once per director; each attacker troop plays the Victory and Celebrate
	/// animations, plus its navigation's end-of-battle celebration when it has navigation.
	/// </summary>
	void TriggerCelebrate()
	{
		if(hasTriggeredCelebrate) return;

		hasTriggeredCelebrate = true;
		
		EntityOwner owner = World.OffensiveOwner;
		World.Entities.ForEachEntity((TileEntity entity) => 
		{
			if(entity.TemplateAsTroop != null)
			{
				if(entity.Owner == owner)
				{
					if(entity.Navigation != null) 
					{
						entity.Navigation.CelebrateEndOfBattle();		
					}
					
					entity.TriggerAnimationEvent("Victory");
					entity.TriggerAnimationEvent("Celebrate");
				}
			}
			
			return true;
		}	
		);
	}

    void AddEndInput()
    {
        InputProvider inputProvider = World.FindComponent<InputProvider>();
        inputProvider.AddBattleEnded();
    }

    public void OnEndedInput()
    {
        // Ignored once Finished, so repeated end inputs finish the battle only once; OnRetreat
        // fires before StageChanged.
        if (Stage != BattleDirectorStage.Finished)
        {
            if (UserRetreated)
            {
                if (OnRetreat != null)
                {
                    OnRetreat();
                }
            }
            SetStage(BattleDirectorStage.Finished);
            World.Paused = true;
        }
    }

    public int GetDestructionDonePercent()
	{
		return (int)(((float)DestructionDone/DestructionAvaviable)*100);
	}

	/// <summary>
	/// Does nothing when the stage is unchanged. Stage and the context update first, then the
	/// stage-specific work runs, and StageChanged is raised last, so listeners see the final state.
	/// </summary>
	void SetStage(BattleDirectorStage targetStage)
	{
		if(Stage != targetStage)
		{
			TileLogger.Log(()=> "Battle stage " + Stage + " -> " + targetStage);

			// Transitions, plus stack traces on finish, are recorded only when determinism logging
			// is on and the world runs within the engine.
			if(World.WorldSession.RecordDeterminismLogs && World.WithinEngine)
			{
				World.WorldSession.RecordLog("BDS:" + Stage + "->" + targetStage);
				if(targetStage == BattleDirectorStage.Finished)
				{
					World.WorldSession.LogStackTraces();
				}
			}

			Stage = targetStage;

			if(Context != null)
			{
				Context.inBattleStage = targetStage;
				if(Session.HasProfile)
				{
					Session.Instance.Context.InvalidateContext();
				}
			}

			if(targetStage == BattleDirectorStage.Started)
			{
				// On start, copies each offensive troop's current level and xp from the profile
				// into PreBattleTroopLevels; null troops are skipped with a warning.
				if (Session.HasProfile && Setup != null && Setup.GetOffensiveTroops() != null)
				{
					foreach (var troop in Setup.GetOffensiveTroops())
					{
						if (troop != null)
						{
							var level = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troop.id, true, true);
							if (level != null)
							{
								Setup.PreBattleTroopLevels.Add(new TroopLevelTO {troopId = level.troopId, xp = level.xp});
							}
						}
						else
						{
							Logger.Warn("Replay did not contain troop in shuttle.");
						}
					}
				}
				World.Triggers.TriggerGameEvent(WorldGameEventType.BattleInProgress);
			}
			else if (targetStage == BattleDirectorStage.Finished)
			{
				// The finish time comes from server time and later decides which points event
				// counts in GetEventPointsOrPotentialEventPoints.
				ServerTimeFinished = ServerTime.Instance.GetCurrentTime();
				if (Session.HasProfile)
				{
					Session.Instance.SetReturningFromBattleMap();
				}

				World.Triggers.TriggerGameEvent(WorldGameEventType.BattleFinished);
			}
			
			if(StageChanged != null)
			{
				StageChanged(targetStage);
			}
		}
	}

	public void DebugStart()
	{
		SetStage(BattleDirectorStage.Started);
	}

	/// <summary>
	/// A null list keeps the current ids and raises no event; otherwise the same list instance is
	/// cleared and refilled, so holders of DeployableClassIds see the new contents.
	/// </summary>
	public void SetClassList(List<string> classIdList)
	{
		if(classIdList == null)
		{
			return;
		}

		if(DeployableClassIds != null)
		{
			DeployableClassIds.Clear();
		}
		else
		{
			DeployableClassIds = new List<string>();
		}

		DeployableClassIds.AddRange(classIdList);

		if(OnDeployableClassIdsSet != null)
		{
			OnDeployableClassIdsSet();
		}
	}

	public bool HasDeployedTroops()
	{
		return (deployedTroops != null && deployedTroops.Count > 0);
	}

	/// <summary>
	/// Before the finish, reports the win points as a potential value. Afterwards only an attacker
	/// win scores; with running true, it also needs a points event that was running for the user at
	/// ServerTimeFinished.
	/// </summary>
	public int GetEventPointsOrPotentialEventPoints(bool running = true)
	{
		if(Stage == BattleDirectorStage.Finished)
		{
			if(AttackerWon)
			{
				if(!running)
				{
					return World.Setup.GetEventPointsOnWin();
				}

				PointsEvent pointsEvent = Config.LiveHandle.GetRunningPointsEventAt(ServerTimeFinished);
				if(pointsEvent != null && Config.LiveHandle.IsRunningForUser(pointsEvent))
				{
					return World.Setup.GetEventPointsOnWin();
				}
			}
			return 0;
		}
		else
		{
			return World.Setup.GetEventPointsOnWin();
		}
	}
}
