using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Xunit;

public class TileWorldTests
{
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

        world.Tick(0.1f);
        world.Paused = true;
        world.Tick(0.1f);

        Assert.Equal(11u, world.TickNumber);
        Assert.Equal(BattleDirectorStage.NotStarted, world.BattleDirector.Stage);
    }
}
