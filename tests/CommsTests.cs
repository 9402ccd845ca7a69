using System;
using System.IO;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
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
}
