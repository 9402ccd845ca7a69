/*
 * Checks JsonFx rules on the request classes: ignored and default-valued members are left out,
 * PrintDefaults writes defaults, and enums travel by name.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using JsonFx.Json;
using Xunit;

public class JsonFxTests
{
    [Fact]
    public void RequestIsWrittenWithoutIgnoredMembersOrDefaultsUnlessPrintDefaultsAndReadBack()
    {
        var req = new ReqSetAllianceFlag { flag = new AllianceFlag { background_id = "flag-red" } };

        string json = JsonWriter.Serialize(req);
        // The resolved background link is ignored and the empty emblem id is a default, so neither
        // appears.
        Assert.DoesNotContain("\"background\"", json);
        Assert.DoesNotContain("emblem_id", json);
        Assert.Contains("\"emblem_id\":\"\"", JsonWriter.Serialize(req, new JsonWriterSettings { PrintDefaults = true }));

        Assert.Equal("flag-red", JsonReader.Deserialize<ReqSetAllianceFlag>(json).flag.background_id);
    }

    [Fact]
    public void EnumsTravelAsTheirNames()
    {
        var req = JsonReader.Deserialize<ReqFindPlayerToAttack>("{\"battleType\":\"BTPvP\"}");

        Assert.Equal(BattleType.BTPvP, req.battleType);
        Assert.Contains("\"battleType\":\"BTPvP\"", JsonWriter.Serialize(req));
    }
}
