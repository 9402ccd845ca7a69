using System;
using System.IO;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using Xunit;

public class CommsTests
{
    // Online, a command builds its request as it is queued, so its local change is there before
    // any flush: the claimed stones are in the profile at once. Once the device has logged in, it
    // goes out with the command queued after it, in one batch of the shipped config's size, and
    // the server stand-in's replies come back to the commands.
    [Fact]
    public void QueuedCommandAppliesAtOnceThenGoesOutInABatchAndGetsItsReply()
    {
        Resources.Root = AppDomain.CurrentDomain.BaseDirectory;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "comms-" + Guid.NewGuid());
        DeviceSettings.MockedComms = false;
        var profile = Session.Instance.Profile = new UserProfile();

        var stones = new Resource { type = ResourceType.Stones, amount = 100 };
        ClaimRewardCommand.CreateAndEnqueue(profile, new RewardTO { rewardTemplate = new CurrencyReward { resource = stones } });
        Assert.Equal(100, profile.Resources.Get(ResourceType.Stones));

        WolfServiceResp reply = null;
        SearchAllianceCommand.Request("wolves", resp => reply = resp, null, null);
        Session.Instance.Network.Auth();
        EngineLoop.Frame();

        Assert.Equal(ReqRepType.FindAlliance, reply.type);
    }

    // With mocked comms the command answers itself through HandleMocked at once, without a frame
    // and so without a send.
    [Fact]
    public void MockedCommandTakesHandleMocked()
    {
        DeviceSettings.MockedComms = true;

        WolfServiceResp reply = null;
        SearchAllianceCommand.Request("wolves", resp => reply = resp, null, null);

        Assert.Equal(30, reply.findAlliance.allianceSearch.Length);
    }

    // The instant troop upgrade that UpgradeTroopInstantCommand applies: a troop short of the next
    // level's XP stays as it is, and the player keeps the resources that level would cost.
    [Fact]
    public void RefusedInstantTroopUpgradeSpendsNoResources()
    {
        var profile = Session.Instance.Profile = new UserProfile();
        Config.GameHandle.Set(new GameConfig
        {
            globals = new Globals(),
            troopUpgradePaths = new[] { new TroopUpgradePath { id = "path" } },
            troops = new[]
            {
                new TroopTemplate(Config.Root) { id = "troop-1", level = 1, troopUpgradePath_id = "path" },
                new TroopTemplate(Config.Root) { id = "troop-2", level = 2, troopUpgradePath_id = "path", xpRequired = 100,
                    costs = new[] { new Resource { type = ResourceType.Stones, amount = 40 } } }
            }
        });
        profile.Resources.Set(ResourceType.Stones, 100);
        var troop = new TroopLevelTO { troopId = "troop-1", xp = 60 };
        profile.Troops.PopulateFromTroopsTO(new TroopLevelsTO { levels = new[] { troop } });

        profile.Troops.ApplyUpgradeTroop(troop);

        Assert.Equal("troop-1", troop.troopId);
        Assert.Equal(100, profile.Resources.Get(ResourceType.Stones));
        // The next test loads the shipped config again.
        Config.DropGameHandle();
    }

    // The free refill that the stones dialog offers adds what is missing up to the stone cap.
    [Fact]
    public void AFreeTopupFillsStonesUpToTheCapAndNotAboveIt()
    {
        ClientStartTests.StartOfflineLogin("comms-");
        EngineLoop.Run(60);
        Config.Shared.globals.stonesCap = 10;
        var stones = Session.Instance.Profile.Resources;
        stones.Set(ResourceType.Stones, 7);

        typeof(Session).Assembly.GetType("comms.FreeTopupCommand").GetMethod("CreateAndEnqueue").Invoke(null, null);

        Assert.Equal(10, stones.Get(ResourceType.Stones));
        Config.DropGameHandle();
    }

    // A project status from the server whose template the config does not know is dropped.
    [Fact]
    public void AProjectStatusWithATemplateUnknownToTheConfigIsDropped()
    {
        Resources.Root = AppDomain.CurrentDomain.BaseDirectory;
        var projects = new Alliance("alliance-1", "Wolves").Projects;

        projects.PopulateFromTO(new[] { new AllianceProjectStatusTO { projectTemplateId = "no-such-project" } });

        Assert.Empty(projects.States);
    }
}
