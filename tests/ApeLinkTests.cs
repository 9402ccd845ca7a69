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
        StartOffline();
        Assert.Contains("\"id\":\"SceneInspector\"", await Get("listviews/run"));
    }

    [Fact]
    public async Task StartPerformanceTestRunsTheGamesTesterToItsFrameRateReport()
    {
        StartOffline();
        var report = "";
        Application.LogCallback keepReport = (text, stack, type) => { if (text.Contains("END OF REPORT")) report = text; };
        Application.logMessageReceived += keepReport;
        try
        {
            Assert.Equal("true", await Get("startperformancetest/run?Username=me&Environment=ptr&Configuration=default"));
            EngineLoop.RunUntil(() => report != "", 1000);
        }
        finally
        {
            Application.logMessageReceived -= keepReport;
        }
        Assert.Contains("Screen:fps,", report);
    }

    static void StartOffline()
    {
        ClientStartTests.StartOfflineLogin("apelink-");
        // Up to the home world, past the scene load on the way, which drops what a command added before it.
        EngineLoop.Run(60);
    }

    static async Task<string> Get(string command)
    {
        var body = Task.Run(() =>
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8080/" + command);
            request.AutomaticDecompression = DecompressionMethods.GZip;
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                return reader.ReadToEnd();
        });
        // The web service answers on the frame loop, so frames run while the request waits.
        EngineLoop.RunUntil(() => body.Wait(10), 500);
        return await body;
    }
}
