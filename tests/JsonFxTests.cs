using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using JsonFx.Json;
using Xunit;

public class JsonFxTests
{
    [Fact]
    public void RequestIsWrittenAndReadBackWithDefaultsLeftOutUnlessPrintDefaults()
    {
        var req = new ReqFindPlayerToAttack { battleZoneId = "zone-3", battleType = BattleType.BTPvP };

        string json = JsonWriter.Serialize(req);
        Assert.DoesNotContain("battleStage", json);
        Assert.Contains("\"battleType\":\"BTPvP\"", json);
        Assert.Contains("\"battleStage\":0", JsonWriter.Serialize(req, new JsonWriterSettings { PrintDefaults = true }));

        var back = JsonReader.Deserialize<ReqFindPlayerToAttack>(json);
        Assert.Equal("zone-3", back.battleZoneId);
        Assert.Equal(BattleType.BTPvP, back.battleType);
    }
}
