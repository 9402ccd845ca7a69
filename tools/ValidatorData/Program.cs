// Writes the battle validator's shipped data into src/Data with the project's own classes and
// writer (ProtoOutput): the default gameconfig.bytes (a castle, a defence tower, one troop, its
// shuttle, the battle canvas and the globals and battle sections the simulation reads; for the
// client's offline start also the home village, a device profile, the UI, audio and feature-flag
// sections and the asset ids of the world runner and HUD prefabs; for its online start the
// network's batch size and flush interval in ms), a sample
// replay (RespReplay), and the same battle as a ReqValidateBattle (binary, and JSON for
// /validate.json) and as the TCP server's ValidatorRequest. In the sample the troop lands and the
// battle is ended two seconds later, before anything is destroyed, so the recorded result is a
// defender win with no destruction.
using System.IO;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.validator;
using JsonFx.Json;
using raksha;

static class ValidatorData
{
    static void Main()
    {
        string dir = Path.Combine("src", "Data");
        File.WriteAllBytes(Path.Combine(dir, "gameconfig.bytes"), ProtoOutput.ToBytes(MakeConfig()));

        var layout = new VillageLayout {
            entities = new[] {
                new LayoutEntity { type = LayoutEntityType.Building, entityId = "castle-1", x = 20, y = 20, id = 1 },
                new LayoutEntity { type = LayoutEntityType.Building, entityId = "tower-1", x = 14, y = 21, id = 2 },
            }
        };
        var troops = new TroopLevelsTO();
        var result = new BattleResultTO {
            battleId = "sample",
            attackerClide = "attacker",
            defenderClide = "defender",
            finished = true,
            replay = new BattleReplayTO {
                troops = new[] { new BattleTroopTO { troopConfigId = "trooper-1", shuttleId = "shuttle" } },
                inputs = new[] {
                    new PlayerInputTO { type = PlayerInputTO.Type.DeployTroop, tickNumber = 40,
                        deployTroop = new PlayerInputDeployTroopTO { troopId = "trooper-1", x = 4, y = 20 } },
                    new PlayerInputTO { type = PlayerInputTO.Type.Ended, tickNumber = 60 },
                },
            },
        };
        var req = new ReqValidateBattle { battleResult = result, villageLayout = layout, troopLevels = troops };

        File.WriteAllBytes(Path.Combine(dir, "sample-replay.bytes"),
            ProtoOutput.ToBytes(new RespReplay { battleResult = result, villageLayout = layout, troopLevels = troops }));
        File.WriteAllBytes(Path.Combine(dir, "sample-request.bytes"), ProtoOutput.ToBytes(req));
        File.WriteAllText(Path.Combine(dir, "sample-request.json"), JsonWriter.Serialize(req));
        File.WriteAllBytes(Path.Combine(dir, "sample-validator-request.bytes"),
            ProtoOutput.ToBytes(new ValidatorRequest { type = ValidatorReqRepType.ValidateBattle, validateBattle = req }));
    }

    static GameConfig MakeConfig()
    {
        return new GameConfig {
            version = "validator-sample",
            entityCommonTemplates = new[] {
                new EntityCommonTemplate { id = "castle", name = "Castle", tags = new[] { "castle" }, physicalRadius = 2 },
                new EntityCommonTemplate { id = "tower", name = "Tower", tags = new[] { "defence" }, physicalRadius = 1 },
                new EntityCommonTemplate { id = "trooper", name = "Trooper", physicalRadius = 0.5f },
            },
            buildingUpgradePaths = new[] {
                new BuildingUpgradePath { id = "castle", entityCommon_id = "castle" },
                new BuildingUpgradePath { id = "tower", entityCommon_id = "tower" },
            },
            buildings = new[] {
                new BuildingTemplate { id = "castle-1", level = 1, hp = 2000, width = 4, height = 4, mana = 10, buildingUpgradePath_id = "castle" },
                new BuildingTemplate { id = "tower-1", level = 1, hp = 800, width = 2, height = 2, mana = 5, buildingUpgradePath_id = "tower" },
            },
            troopIdentities = new[] { new TroopIdentityTemplate { id = "trooper", entityCommon_id = "trooper" } },
            troopUpgradePaths = new[] { new TroopUpgradePath { id = "trooper", troopIdentity_id = "trooper", speed = 2 } },
            troops = new[] { new TroopTemplate { id = "trooper-1", level = 1, hp = 300, troopUpgradePath_id = "trooper" } },
            shuttleTemplates = new[] { new ShuttleTemplate { id = "shuttle", numSlots = 4 } },
            canvasLayouts = new[] {
                new CanvasLayoutConfig { id = "battle", width = 40, height = 40,
                    landingZones = new[] { new LandingPadTemplate { bounds = new Bounds {
                        min = new Vector2f { x = 2, y = 18 }, size = new Vector2f { x = 4, y = 4 } } } } },
            },
            globals = new Globals { defaultCanvasLayout_id = "battle", networkBatchSize = 10, networkFlushInterval = 1000 },
            battleConfig = new BattleConfig { battleSecondsGiven = 180, stagedDestructionInterval = 0.1f, tileWorldRunner_id = "tileworldrunner" },
            unityAssets = new[] {
                new UnityAsset { id = "tileworldrunner", path = "TileWorldRunner" },
                new UnityAsset { id = "canvashud", path = "CanvasHud" },
                new UnityAsset { id = "battlehud", path = "BattleHud" },
            },
            feature = new FeatureConfig(),
            // The client's new install starts from the home village (Config.GetDefaultVillageId).
            campaignLevels = new[] { new CampaignLevel { id = "home", layout = new VillageLayout { entities = new[] {
                new LayoutEntity { type = LayoutEntityType.Building, entityId = "castle-1", x = 20, y = 20, id = 1 } } } } },
            featureFlags = new FeatureFlags(),
            uiConfig = new UIConfig { canvasHud_id = "canvashud", battleHud_id = "battlehud" },
            audioConfig = new AudioConfig(),
            deviceProfiles = new[] { new DeviceProfileTemplate { id = "default" } },
        };
    }
}
