using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the game's static state (Config, Session, the primary world, the frame loop, the console): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ClientStartTests
{
    [Fact]
    public void OfflineLoginStartedByTheFrameLoopReachesATickingHomeWorld()
    {
        StartOfflineLogin("client-start-");
        EngineLoop.Run(60);

        Assert.Same(Session.Instance.Profile.World, TileWorld.Primary);
        Assert.IsType<CanvasWorldSetup>(TileWorld.Primary.Setup);
        Assert.True(TileWorld.Primary.TickNumber > 10);
    }

    [Fact]
    public void AFeatureOverrideFromThePrototypeConfigKeepsItsDecimalValueOnACommaDecimalDevice()
    {
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // Under de-DE the comma is the decimal separator, so "2.5" parsed by the current culture
        // would not give 2.5; the assertion shows the override is read independently of it.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            // What the developer login's start applies from the chosen prototype config.
            GameFeatures.Reset();
            GameFeatures.ProcessProtoConfig(new com.torvinex.wolf.config.PrototypeConfig { extensions = new[] {
                new com.torvinex.wolf.config.StringKeyStringValuePair { key = "Battle_EndDelay", value = "2.5" } } });

            Assert.Equal(2.5f, GameFeatures.Instance.Battle_EndDelay);
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            GameFeatures.Reset();
        }
    }

    internal static void StartOfflineLogin(string dataFolderPrefix)
    {
        // The shared frame loop is reset and the loaded config dropped so each start begins from
        // the shipped data; the new GUID folder keeps saved data from earlier runs out.
        EngineLoop.Reset();
        Config.DropGameHandle();
        Resources.Root = AppDomain.CurrentDomain.BaseDirectory;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), dataFolderPrefix + Guid.NewGuid());
        // The prefabs the start loads, with their scripts, as the ClientHost example stands them in.
        Resources.AddPrefab("Transition/TransitionWolf", typeof(Transition));
        var view = AddManagedPrefab("tileworldrunner", typeof(WorldView)).GetComponent<WorldView>();
        var camera = Resources.AddPrefab("tileworldrunner/camera", typeof(Camera), typeof(IsoCamera));
        var grid = Resources.AddPrefab("tileworldrunner/grid", typeof(WorldGrid));
        // The camera and grid are parented under the view and wired into its fields by hand.
        camera.transform.SetParent(view.transform);
        grid.transform.SetParent(view.transform);
        view.Camera = camera.GetComponent<IsoCamera>();
        view.Grid = grid.GetComponent<WorldGrid>();
        AddManagedPrefab("canvashud", typeof(CanvasHud), typeof(WorldEditorUI));

        // Adding this component is what begins the login; the frame loop then drives it.
        new GameObject("OfflineLogin").AddComponent<OfflineLogin>();
    }

    static GameObject AddManagedPrefab(string id, params Type[] scripts)
    {
        // Besides the plain prefab, a ResourceLink to it is stored under the managed path plus the
        // id; the caller gets back the prefab the link holds.
        var link = ScriptableObject.CreateInstance<ResourceLink>();
        link.Resource = Resources.AddPrefab(id, scripts);
        Resources.Add(ResourceLoader.MANAGED_PATH + "/" + id, link);
        return (GameObject)link.Resource;
    }
}
