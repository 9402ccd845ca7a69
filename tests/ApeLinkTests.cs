using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ApeLinkTests
{
    [Fact]
    public async Task TheOfflineStartBringsUpTheDebugBridgeOnPort8080()
    {
        EngineLoop.Reset();
        Config.DropGameHandle();
        Resources.Root = AppDomain.CurrentDomain.BaseDirectory;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "apelink-" + Guid.NewGuid());
        Resources.AddPrefab("Transition/TransitionWolf", typeof(Transition));

        new GameObject("OfflineLogin").AddComponent<OfflineLogin>();
        EngineLoop.Run(2);

        var body = Task.Run(() =>
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8080/listviews/run");
            request.AutomaticDecompression = DecompressionMethods.GZip;
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                return reader.ReadToEnd();
        });
        // The web service answers on the frame loop, so frames run while the request waits.
        EngineLoop.RunUntil(() => body.Wait(10), 500);
        Assert.Contains("\"id\":\"SceneInspector\"", await body);
    }
}
