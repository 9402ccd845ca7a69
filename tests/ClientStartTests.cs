using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ClientStartTests
{
    [Fact]
    public void OfflineLoginStartedByTheFrameLoopReachesATickingHomeWorld()
    {
        EngineLoop.Reset();
        Resources.Root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "src", "Data");
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "client-start-" + Guid.NewGuid());

        new GameObject("OfflineLogin").AddComponent<OfflineLogin>();
        EngineLoop.Run(60);

        Assert.NotNull(Session.Instance.Profile);
        Assert.Same(Session.Instance.Profile.World, TileWorld.Primary);
        Assert.True(TileWorld.Primary.TickNumber > 0);
    }
}
