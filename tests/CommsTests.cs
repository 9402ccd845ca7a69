using System;
using System.Collections.Generic;
using System.IO;
using comms;
using com.torvinex.wolf.commands;
using UnityEngine;
using Xunit;

public class CommsTests
{
    // Commands run through the session's network go out in batches once the device has logged in,
    // and each reply from the server stand-in reaches its command's callback. Three commands with
    // a batch size of two take two sends.
    [Fact]
    public void QueuedCommandsGoOutInBatchesAndGetTheirReplies()
    {
        Resources.Root = AppDomain.CurrentDomain.BaseDirectory;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "comms-" + Guid.NewGuid());
        DeviceSettings.MockedComms = false;
        var globals = Config.Shared.globals;
        globals.networkBatchSize = 2;
        globals.networkFlushInterval = 0;
        globals.minSendDelayAfterResponseMs = 0;

        var replies = new List<WolfServiceResp>();
        for (int i = 0; i < 3; i++)
        {
            SearchAllianceCommand.Request("wolves", replies.Add, null, null);
        }
        Session.Instance.Network.Auth();
        EngineLoop.Frame();
        Assert.Equal(2, replies.Count);
        EngineLoop.Frame();

        Assert.Equal(3, replies.Count);
        Assert.All(replies, reply => Assert.Equal(ReqRepType.FindAlliance, reply.type));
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
