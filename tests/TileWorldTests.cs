/*
 * Exercises the battle simulation in TileWorld and the headless validator: ticking and pausing,
 * triggers fired by game-event actions, repeatable replays, layout id clashes, timed abilities,
 * line of sight past walls, a scout technique, castle destruction, task scheduling, the
 * path-finder heap, loot spreading and cutover paths. Most tests first call SampleReplay, which
 * puts the shipped config in force, and only then edit Config.Shared, the layout or the replay
 * before building a world. RecordedBattleEndingAt gives a minimal replay, and Step gives one-shot
 * coroutines for the task runner.
 */
using System;
using System.IO;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using JsonFx.Json;
using raksha;
using Xunit;

public class TileWorldTests
{
    /// <summary>
    /// Puts a near-empty config in force with default globals, battle and feature settings, and
    /// returns a replay whose only input is the Ended input at the given tick; no layout or troops
    /// are needed.
    /// </summary>
    static BattleResultTO RecordedBattleEndingAt(uint tick)
    {
        Config.GameHandle.Set(new GameConfig { globals = new Globals(), battleConfig = new BattleConfig(), feature = new FeatureConfig() });
        var replay = new BattleReplayTO();
        replay.inputs = new[] { new PlayerInputTO { type = PlayerInputTO.Type.Ended, tickNumber = tick } };
        return new BattleResultTO { replay = replay };
    }

    [Fact]
    public void WorldTicksItsComponentsOnlyWhileNotPaused()
    {
        var world = new TileWorld(new ReplayWorldSetup(new VillageLayout(), RecordedBattleEndingAt(40), new TroopLevelsTO()));
        // The replay starts 30 ticks before its first input.
        Assert.Equal(10u, world.TickNumber);

        // The first tick moves the count from 10 to 11; the paused tick leaves it there. At tick
        // 11 the director has not reached a start.
        world.Tick(0.1f);
        world.Paused = true;
        world.Tick(0.1f);

        Assert.Equal(11u, world.TickNumber);
        Assert.Equal(BattleDirectorStage.NotStarted, world.BattleDirector.Stage);
    }

    [Fact]
    public void AGameEventActionFiresTheWorldsMatchingTriggerAndTheSequenceRunsOn()
    {
        var world = new TileWorld(new ReplayWorldSetup(new VillageLayout(), RecordedBattleEndingAt(40), new TroopLevelsTO()));
        // The actions run through Session rather than through this world, so the world is made
        // Primary for the game event to reach its triggers.
        TileWorld.Primary = world;
        bool fired = false;
        world.Triggers.AddTrigger((e, context) => fired = true, new WorldGameEvent { type = WorldGameEventType.BattleFinished });

        // The game event comes first and the variable set second; the variable check shows the
        // sequence went on after the trigger fired.
        Session.Instance.Actions.Run(new BaseAction[] {
            new WorldGameEventAction { type = WorldGameEventType.BattleFinished },
            new WorldVariableAction { key = "after", mode = WorldVariableMode.Set, value = 1f } });

        Assert.True(fired);
        Assert.Equal(1f, world.Triggers.GetVariable("after"));
    }

    /// <summary>Runs headless as the validator does, so worlds keep their determinism log; sets the
    /// shipped sample config in force and reads the shipped sample replay.</summary>
    static RespReplay SampleReplay()
    {
        Session.InitHeadless();
        string data = AppDomain.CurrentDomain.BaseDirectory;
        Config.GameHandle.Set(Config.GameHandle.LoadFromFile(Path.Combine(data, "gameconfig.bytes"), Config.Root));
        return ProtoItem.FromBytes<RespReplay>(File.ReadAllBytes(Path.Combine(data, "sample-replay.bytes")), new RakshaRoot());
    }

    [Fact]
    public void ReplayedBattleFinishesWithTheSameResultEachRun()
    {
        var replay = SampleReplay();

        // Two validations built from the very same inputs.
        var first = BattleValidator.RunValidation(replay.villageLayout, replay.battleResult, replay.troopLevels);
        var second = BattleValidator.RunValidation(replay.villageLayout, replay.battleResult, replay.troopLevels);

        // The timestamp is the server clock at the finish; all else comes from the simulation.
        first.timestamp = second.timestamp = 0;
        // The results are compared as serialised JSON, so every field must match, not just the
        // references.
        Assert.Equal(JsonWriter.Serialize(first), JsonWriter.Serialize(second));
        // The compared result holds the determinism log: each input's tick, random draws and last entity id.
        Assert.Contains("TROOP trooper-1 @40", first.debugInfo);
    }

    [Fact]
    public void ADuplicateLayoutIdIsReassignedToAnIdNoOtherEntityHolds()
    {
        var replay = SampleReplay();
        // The sample layout's first two entities are used as the castle and the tower.
        var castle = replay.villageLayout.entities[0];
        var tower = replay.villageLayout.entities[1];
        // The third building copies the tower's template and its layout id, so two buildings clash
        // on one id.
        replay.villageLayout.entities = new[] { castle, tower,
            new LayoutEntity { type = LayoutEntityType.Building, entityId = tower.entityId, x = 8, y = 8, id = tower.id } };

        var world = new TileWorld(new ReplayWorldSetup(replay.villageLayout, replay.battleResult, replay.troopLevels));

        // Only buildings are counted; three buildings with three distinct ids show that the
        // clashing one got a new id.
        var ids = world.Entities.Entities.FindAll(e => e.TemplateAsBuilding != null).ConvertAll(e => e.Id);
        Assert.Equal(3, ids.Count);
        Assert.Equal(3, new System.Collections.Generic.HashSet<int>(ids).Count);
    }

    [Fact]
    public void ATriggeredTimingCastsItsAbilitiesWithoutTheFallback()
    {
        var replay = SampleReplay();
        // Only the two test abilities exist in the config from here on.
        Config.Shared.abilities = new[] { new AbilityTemplate { id = "timed" }, new AbilityTemplate { id = "fallback" } };
        var world = new TileWorld(new ReplayWorldSetup(replay.villageLayout, replay.battleResult, replay.troopLevels));
        var castle = world.Entities.FindCastle();
        var cast = new System.Collections.Generic.List<string>();
        castle.Abilities.OnStartCast += (ability, data) => cast.Add(ability.id);

        // The one timing lists "timed", and "fallback" is the fallback; after one tick the cast
        // list must be exactly ["timed"].
        castle.Effects.AddEffect(new EntityTimedAbilityEffect(new EffectTemplate { timedAbilityEffect = new TimedAbilityEffect {
            timings = new[] { new TimedAbilityEffectTiming { abilities_id = new[] { "timed" } } },
            fallbackAbility_id = new[] { "fallback" } } }));
        world.Tick(0.1f);

        Assert.Equal(new[] { "timed" }, cast);
    }

    [Fact]
    public void ValidatedBattleResultKeepsTheReplayedTroopsTechniqueLevel()
    {
        var replay = SampleReplay();
        // The first replayed troop's technique level is changed before validation, and the result
        // must carry 2.
        replay.battleResult.replay.troops[0].techniqueLevel = 2;

        var result = BattleValidator.RunValidation(replay.villageLayout, replay.battleResult, replay.troopLevels);

        Assert.Equal(2, result.replay.troops[0].techniqueLevel);
    }

    // The castle gets the default threat of 1, and tower-1 becomes a one-tile wall.
    static void MakeTowerAOneTileWall()
    {
        Config.Shared.GetBuildingById("castle-1").GetCommon().threat = 1;
        var wall = Config.Shared.GetBuildingById("tower-1");
        wall.GetCommon().tags = new[] { BuildingTags.Wall };
        wall.width = wall.height = 1;
    }

    [Fact]
    public void WallsBehindADiagonalTileLeaveItInTheDefencesLineOfSight()
    {
        var replay = SampleReplay();
        MakeTowerAOneTileWall();
        // The castle's centre is (22, 22); the one-tile walls stand at (25, 24) and (24, 25), beyond the diagonal tile (24, 24).
        replay.villageLayout.entities = new[] {
            new LayoutEntity { type = LayoutEntityType.Building, entityId = "castle-1", x = 20, y = 20, id = 1 },
            new LayoutEntity { type = LayoutEntityType.Building, entityId = "tower-1", x = 25, y = 24, id = 2 },
            new LayoutEntity { type = LayoutEntityType.Building, entityId = "tower-1", x = 24, y = 25, id = 3 },
        };
        // Unpaused and ticked once, so line of sight has been worked out before the query.
        var world = new TileWorld(new ReplayWorldSetup(replay.villageLayout, replay.battleResult, replay.troopLevels)) { Paused = false };
        world.Tick(0.1f);

        // The query on tile (24, 24) with the argument 8 must list the castle although both walls
        // stand next to that tile.
        Assert.Contains(world.Entities.FindCastle(), world.Tiles.Get(24, 24).GetEntitiesWithLineOfSight(8));
    }

    [Fact]
    public void AScoutCuttingPastAWallOnTheCornersFirstSideIsBlockedAndCasts()
    {
        var replay = SampleReplay();
        MakeTowerAOneTileWall();
        // The ability has no range, so the scout casts it only when a wall blocks its way.
        Config.Shared.abilities = new[] { new AbilityTemplate { id = "dash", damage = new DamageInfo { min = 100 } } };
        Config.Shared.techniques = new TechniqueTemplate[] { new TechniqueScout { id = "scout", moveSpeed = 4, abilityToCast_id = "dash" } };
        // The config's first troop upgrade path gets the scout technique.
        Config.Shared.troopUpgradePaths[0].technique_id = "scout";
        // The scout rounds the castle's corner from tile (23, 19) to (24, 20), past the wall at (24, 19).
        replay.villageLayout.entities = new[] {
            new LayoutEntity { type = LayoutEntityType.Building, entityId = "castle-1", x = 20, y = 20, id = 1 },
            new LayoutEntity { type = LayoutEntityType.Building, entityId = "tower-1", x = 24, y = 19, id = 2 },
        };
        // The first recorded input is kept; a technique order for trooper-1 toward (22, 22), the
        // castle's centre, follows at tick 41, and the battle ends at tick 120.
        replay.battleResult.replay.inputs = new[] { replay.battleResult.replay.inputs[0],
            new PlayerInputTO { type = PlayerInputTO.Type.UnitTechnique, tickNumber = 41, unitTechnique = new PlayerInputUnitTechniqueTO { troopId = "trooper-1", x = 22, y = 22 } },
            new PlayerInputTO { type = PlayerInputTO.Type.Ended, tickNumber = 120 } };

        // Destruction is a fraction: 100 / 2000 = 0.05, checked to three decimal places.
        var result = BattleValidator.RunValidation(replay.villageLayout, replay.battleResult, replay.troopLevels);

        // The cast took 100 of the castle's 2000 HP.
        Assert.Equal(0.05f, result.castleDestruction, 3);
    }

    [Fact]
    public void DestroyedCastleWinsForTheAttackerAndBringsDownTheRest()
    {
        var replay = SampleReplay();
        var setup = new ReplayWorldSetup(replay.villageLayout, replay.battleResult, replay.troopLevels);
        // Ticks in 0.1 s steps until the director leaves NotStarted, so the castle is destroyed in
        // a running battle.
        var world = new TileWorld(setup) { Paused = false };
        while (world.BattleDirector.Stage == BattleDirectorStage.NotStarted) world.Tick(0.1f);

        // The health is set to zero directly, with no attack.
        world.Entities.FindCastle().Status.SetHealth(0);
        while (world.BattleDirector.Stage != BattleDirectorStage.Finished) world.Tick(0.1f);

        // The setup reads the finished world back into a battle result.
        var result = setup.PopulateToBattleResult(world);
        Assert.True(result.attackerWon);
        Assert.Equal(1f, result.castleDestruction);
        // The tower fell to the staged destruction, so all defensive mana counts as destroyed.
        Assert.Equal(100, result.destruction);
    }

    [Fact]
    public void ValidatedPointEventBattleKeepsItsEventZone()
    {
        var replay = SampleReplay();
        // An event zone template whose id matches the zone the battle names.
        Config.Shared.eventBattleZoneConfig = new[] { new EventBattleZoneTemplate { id = "event-zone", battleZoneConfig = new BattleZoneTemplate { id = "event-zone" } } };
        // A point-event battle in that zone; the validated result must keep the zone id.
        replay.battleResult.type = BattleType.BTPointEvent;
        replay.battleResult.battleZoneId = "event-zone";

        var result = BattleValidator.RunValidation(replay.villageLayout, replay.battleResult, replay.troopLevels);

        Assert.Equal("event-zone", result.battleZoneId);
    }

    /// <summary>
    /// Runs the action on its first step and then ends, so a task built from it finishes in one
    /// step.
    /// </summary>
    static System.Collections.IEnumerator Step(Action action)
    {
        action();
        yield break;
    }

    [Fact]
    public void ATaskStartedByARunningTasksStepRunsOnALaterTick()
    {
        var replay = SampleReplay();
        var world = new TileWorld(new ReplayWorldSetup(replay.villageLayout, replay.battleResult, replay.troopLevels)) { Paused = false };
        var castle = world.Entities.FindCastle();
        bool innerRan = false;
        // The outer task's only step starts the inner task.
        world.TaskRunner.Start(castle, Step(() => world.TaskRunner.Start(castle, Step(() => innerRan = true))));

        // Two ticks: the outer task runs on the first, and the inner one, started during it, must
        // run by the second.
        world.Tick(0.1f);
        world.Tick(0.1f);

        Assert.True(innerRan);
    }

    [Fact]
    public void AnAbilityWithNoCastTimesFinishesItsPostCastOnce()
    {
        // A template with no cast times set.
        var state = new AbilityState(new AbilityTemplate());
        int postCasts = 0;
        state.PostCastFinished += (s, castData) => postCasts++;

        state.StartCast(new CastData(null, null, UnityEngine.Vector3.zero));
        // A single 0.1 s tick must carry the cast through to PostCastFinished, and only once.
        state.Tick(0.1f);

        Assert.Equal(1, postCasts);
    }

    [Fact]
    public void PathSearchHeapKeepsEveryOpenNodeWhenALoweredCostIsUpdatedAfterAPop()
    {
        var heap = new PathFinder.PathNodeHeap();
        System.Func<float, PathFinder.PathNode> node = cost => new PathFinder.PathNode(0, 0, null) { totalCostEstimate = cost };
        // Inserted in this order, start (1) is the root; the pop then brings d (5) to the top,
        // with b (5) and c (6) below it.
        PathFinder.PathNode start = node(1f), b = node(5f), c = node(6f), d = node(5f);
        foreach (var n in new[] { start, b, c, d }) heap.Insert(n);

        Assert.Same(start, heap.Pop());
        // d, moved to the top by the pop, gets a cheaper route, as the search updates an open node.
        d.totalCostEstimate = 4f;
        // After d drops to 4, the pops must come out in cost order 4, 5, 6: d, b, c, with no node
        // lost.
        heap.Update(d);

        Assert.Same(d, heap.Pop());
        Assert.Same(b, heap.Pop());
        Assert.Same(c, heap.Pop());
    }

    [Fact]
    public void LootSpreadOverStoragesStopsAtEachStoragesCapacity()
    {
        // Two stone storages in force, holding at most 100 and 10.
        Config.GameHandle.Set(new GameConfig { globals = new Globals(), buildings = new[] {
            new BuildingTemplate { id = "big-store", resourceStorageType = ResourceType.Stones, resourceStorageAmount = 100 },
            new BuildingTemplate { id = "small-store", resourceStorageType = ResourceType.Stones, resourceStorageAmount = 10 } } });
        var layout = new VillageLayout { entities = new[] {
            new LayoutEntity { type = LayoutEntityType.Building, entityId = "big-store", id = 1 },
            new LayoutEntity { type = LayoutEntityType.Building, entityId = "small-store", id = 2 } } };

        // 150 over two: 75 each, the small store takes its 10; the 65 left go to the big store,
        // which has room for 25 more.
        var raidable = ResourceDistributionUtils.CreateDistributedRaidable(layout, ResourceType.Stones, 150);

        // Each building's share is found by its layout id and read from its first resource entry.
        Assert.Equal(100, Array.Find(raidable.buildings, b => b.buildingId == 1).resource[0].amount);
        Assert.Equal(10, Array.Find(raidable.buildings, b => b.buildingId == 2).resource[0].amount);
    }

    [Fact]
    public void ACutoverPathFlatOnOneAxisKeepsItsAuthoredHeightThere()
    {
        // Authored x runs 0..10 and rises to 4 midway but ends where it began; start and end are level.
        var authored = new[] { new Vector3f { x = 0, z = 0 }, new Vector3f { x = 5, z = 4 }, new Vector3f { x = 10, z = 0 } };

        // The authored x span of 10 is stretched to the 20 between start and end, so x = 5 maps to
        // 2 + 10 = 12. Start and end share y = 1 and z = 0, so y is 1 and the authored z of 4 is
        // kept: (12, 1, 4). The last point is the end itself.
        var path = ShuttleNavigation.PrepareCutoverPath(authored, new UnityEngine.Vector3(2, 1, 0), new UnityEngine.Vector3(22, 1, 0));

        Assert.Equal(new UnityEngine.Vector3(12, 1, 4), path[1]);
        Assert.Equal(new UnityEngine.Vector3(22, 1, 0), path[2]);
    }
}
