/*
 * Writes items with ProtoOutput and reads them back with ProtoInput into a root, checking that
 * values, defaults, nested and derived objects survive, that `*_id` links resolve through the
 * root's database, and that fields under unknown keys are skipped. RoundTrip uses a fresh root
 * unless one is passed.
 */
using com.torvinex.wolf.config;
using raksha;
using Xunit;

public class RakshaTests
{
    static T RoundTrip<T>(ProtoItem item, RakshaRoot root = null) where T : ProtoItem
    {
        return ProtoInput.FromBytes<T>(ProtoOutput.ToBytes(item), root ?? new RakshaRoot());
    }

    [Fact]
    public void TemplateRoundTripKeepsDefaultsEnumArraysAndNestedObjects()
    {
        var written = new AbilityTemplate {
            id = "zap", chance = 0.5f, chanceToChoose = 0f, maxTargets = 3,
            targets = new[] { AbilityTargets.Self, AbilityTargets.Enemy },
            range = new FloatRange { min = -1.5f, max = 4f },
            stats = new[] { new EntityStat { name = "a", value = 2f }, new EntityStat { name = "b" } },
            preferences = new[] { "x", "" }, castTimes = new[] { 0.25f, 1f },
        };

        var read = RoundTrip<AbilityTemplate>(written);

        Assert.Equal("zap", read.id);
        Assert.Equal(0.5f, read.chance);
        Assert.Equal(0f, read.chanceToChoose);
        // Never set here, shakeMultiplier still reads back as 1, its default.
        Assert.Equal(1f, read.shakeMultiplier);
        Assert.Equal(3u, read.maxTargets);
        Assert.Equal(new[] { AbilityTargets.Self, AbilityTargets.Enemy }, read.targets);
        Assert.Equal(-1.5f, read.range.min);
        Assert.Equal(4f, read.range.max);
        // areaRange was never written, so it stays null; tags, also unset, come back as an empty
        // array.
        Assert.Null(read.areaRange);
        Assert.Equal(new[] { "a", "b" }, System.Array.ConvertAll(read.stats, s => s.name));
        Assert.Equal(2f, read.stats[0].value);
        Assert.Equal(new[] { "x", "" }, read.preferences);
        Assert.Equal(new[] { 0.25f, 1f }, read.castTimes);
        Assert.Empty(read.tags);
    }

    [Fact]
    public void DerivedActionsComeBackAsTheirSubclassWithTheirNestedFields()
    {
        var written = new TooltipConfig {
            id = "tip",
            actions = new BaseAction[] {
                new SetDeployZone { x = new IntRange { min = -2, max = 5 } },
                new SetHudAction { canExit = false },
            },
        };

        var read = RoundTrip<TooltipConfig>(written);

        // Each action returns as its own subclass, picked by the tag written with it, not as
        // BaseAction.
        var zone = Assert.IsType<SetDeployZone>(read.actions[0]);
        Assert.Equal(-2, zone.x.min);
        Assert.Equal(5, zone.x.max);
        Assert.Null(zone.y);
        Assert.False(Assert.IsType<SetHudAction>(read.actions[1]).canExit);
    }

    [Fact]
    public void IdLinksResolveThroughTheRootsDatabase()
    {
        var config = new GameConfig {
            abilities = new[] { new AbilityTemplate { id = "zap", effects_id = new[] { "burn", "none" }, castOverlay_id = "flash" } },
            effects = new[] { new EffectTemplate { id = "burn" } },
            unityAssets = new[] { new UnityAsset { id = "flash" } },
        };
        var root = new RakshaRoot();

        var read = RoundTrip<GameConfig>(config, root);
        // Registering the read config makes it the root's GameConfig that the links resolve
        // through, and the GameConfig registered last.
        read.RegisterToRoot(root);

        var ability = read.GetAbilityById("zap");
        Assert.Same(read.effects[0], ability.effects[0]);
        // An id with no matching effect resolves to null but keeps its slot in the array.
        Assert.Null(ability.effects[1]);
        Assert.Same(read.unityAssets[0], ability.castOverlay);
        Assert.Same(read, root.GetDb<GameConfig>());
        // An item made by hand has no root and resolves through the database registered last.
        Assert.Same(read.unityAssets[0], new AbilityTemplate { castOverlay_id = "flash" }.castOverlay);
    }

    class WithUnknownKeys : ProtoItem
    {
        public override void Write(ProtoOutput _output)
        {
            // Keys 7 to 10 carry float, int, nested object and string values interleaved with the
            // known keys 1 and 2, so the reader must skip each wire type and still find both
            // strings.
            _output.Write(7, 1.5f);
            _output.Write(8, -3);
            _output.Write(9, new FloatRange { min = 1f });
            _output.Write(1, "key");
            _output.Write(10, "skipped");
            _output.Write(2, "value");
        }
    }

    [Fact]
    public void UnknownKeysOfEveryWireTypeAreSkipped()
    {
        var read = RoundTrip<StringKeyStringValuePair>(new WithUnknownKeys());

        Assert.Equal("key", read.key);
        Assert.Equal("value", read.value);
    }
}
