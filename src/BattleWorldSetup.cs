/*
 * Configures a world for a player-driven battle. The constructor picks the battle entity factory
 * and session type and turns on boosts and mana overlays. It loads the current profile's unlocked
 * troops and owned boosts, then repairs the active shuttle by swapping out troops that cannot
 * fight and asking the squads to top it up. AttachWorldComponents adds the attacker state, a
 * battle director and the input recorder and provider. The attacker state is restored from
 * PreviousProgress when that is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleWorldSetup : WorldSetup
{
    public bool BattleIntro = true;
    /// <summary>
    /// When non-null, AttachWorldComponents copies this into the freshly added attacker state.
    /// </summary>
    public BattleReplayTO PreviousProgress;
    public bool IsRestoredBattle = false;
    
    public BattleWorldSetup(VillageLayout layout, List<WorldPlayerInfo> players = null) : base(layout, players)
    {
		Factory = typeof(BattleEntityFactory);
        WorldSession = typeof (BattleWorldSession);

		CanUseBoosts = true;
		ShowManaTargetOverlays = true;
		GetTroopsFromUser = true;

        UserProfile profile = Session.Instance.Profile;
        TroopsAvailable = profile.Troops.GetTroopsUnlocked();
        BoostsAvailable = profile.Boosts.GetOwnedBoosts();

        TroopShuttle activeShuttle = profile.Squads.GetActiveShuttle();
        if (activeShuttle != null)
        {
            List<TroopTemplate> troops = activeShuttle.GetTroops();
            // Every troop is checked before any swap is made, so the availability checks see the
            // shuttle as it was on entry.
            List<TroopTemplate> unavailable = new List<TroopTemplate>();
            foreach (TroopTemplate troop in troops)
            {
                if (!profile.Troops.IsAvailableForBattle(troop))
                {
                    unavailable.Add(troop);
                }
            }
            foreach (TroopTemplate troop in unavailable)
            {
                activeShuttle.SwapOutUnavailableTroop(troop, profile.Troops);
            }
            // Runs only after all swaps, so any slots the swaps leave open can be filled.
            profile.Squads.MaybeFillShuttle(activeShuttle);
        }
    }

	public override WorldType GetWorldType()
	{
		return WorldType.BattleWorldType;
	}

    public void PopulateRewardsForBattleZone()
    {
        var profile = Attacker.Profile as UserProfile;
        // Rewards is created even when the attacker has no user profile, so it is never null after
        // this call.
        if (Rewards == null)
        {
            Rewards = new BattleSetupRewards();
        }
        if (profile == null)
        {
            return;
        }
        if (Rewards.WinningRewards == null)
        {
            Rewards.WinningRewards = new List<BaseReward>();
        }
        // Each call appends the zone's rewards again, so calling twice lists them twice.
        if (battleZone != null)
        {
            Rewards.WinningRewards.AddRange(battleZone.rewards);
        }
    }
	
	public override void AttachWorldComponents(TileWorld world)
	{
		base.AttachWorldComponents(world);

        var attacker = new WorldAttackerState();
        world.Add(attacker);
		// The attacker state is added to the world first and only then filled from the saved
		// progress.
		if (PreviousProgress != null)
		{
            attacker.PopulateFromSetupTo(PreviousProgress);
		}
		world.Add(new BattleDirector(0));
        world.Add(new InputRecorder());
        world.Add(new UnityInputProvider());
	}

	public override void GetRequiredAssetBundles(GetBundlesVisitor visitor)
	{
		base.GetRequiredAssetBundles(visitor);
		if (Shuttle != null)
		{
			WorldPlayerInfo info = Players[1];
			visitor.VisitList(Shuttle.GetTroops());
		}
	}

    public void SetPrototype(PrototypeConfig proto)
    {
		Logger.InfoCh(LogChannels.Config, "Using prototype config: ", proto);
		// With an empty troop list nothing changes, and the prototype's shuttles are ignored.
		if (proto.troops.Length > 0)
		{
			TroopsAvailable = new List<TroopTemplate>();
			foreach (var troop in proto.troops)
			{
				TroopsAvailable.Add(troop);
			}
			// Troops are drawn from a copy, so removing picked troops leaves TroopsAvailable
			// whole.
			var trt = new List<TroopTemplate>();
			trt.AddRange(TroopsAvailable);
			if (proto.shuttles.Length > 0)
			{
				ShuttleTemplate template = proto.shuttles[0];
				TroopShuttle shuttle = new TroopShuttle(template, 0);
				var random = new System.Random();
				// Each pick takes one random remaining troop at count 1, without repeats. With 5
				// troops and 3 slots, 3 distinct troops are added. With 2 troops and 3 slots, the
				// loop stops after 2.
				for (int i = 0; i < shuttle.template.numSlots && trt.Count > 0; i++)
				{
					int removeAt = random.Next(0, trt.Count);
					shuttle.AddTroop(trt[removeAt], 1);
					trt.RemoveAt(removeAt);
				}
				Shuttle = shuttle;
			}
		}
	}

    public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
    {
        return TroopSubViewComponent.AnimatorControllerType.Battle;
    }

    public override bool IsOriginalBattleOrReplay()
    {
        return true;
    }
}
