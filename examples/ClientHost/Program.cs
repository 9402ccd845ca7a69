// Does Unity's part for the client's starts and no more: the prefabs the start loads, a
// GameObject holding OfflineLogin (BattleSelf with --battle-self; the online login with --online),
// the engine stand-in's frame loop run for the given number of frames (default 120), then what the
// game's own code left behind (the session's profile, the primary TileWorld's setup, entity count
// and tick number), and the app's quit, on which the game saves the profile that a later
// BattleSelf start fights against.
using System;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

static class ClientHost
{
    static int Main(string[] args)
    {
        int frames;
        if (!int.TryParse(args.FirstOrDefault(a => !a.StartsWith("--")), out frames))
            frames = 120;

        // The project's prefabs that the start loads, with the scripts they carry.
        Resources.AddPrefab("Transition/TransitionWolf", typeof(Transition));
        Resources.AddPrefab("Transition/TransitionBattle", typeof(Transition));
        var view = AddManagedPrefab("tileworldrunner", typeof(WorldView)).GetComponent<WorldView>();
        view.Camera = AddChildPrefab(view, "camera", typeof(Camera), typeof(IsoCamera)).GetComponent<IsoCamera>();
        view.Grid = AddChildPrefab(view, "grid", typeof(WorldGrid)).GetComponent<WorldGrid>();
        AddManagedPrefab("canvashud", typeof(CanvasHud), typeof(WorldEditorUI));
        AddManagedPrefab("battlehud", typeof(BattleHud));

        if (args.Contains("--online"))
            return StartOnline(frames);

        var login = new GameObject("OfflineLogin").AddComponent<OfflineLogin>();
        login.BattleSelf = args.Contains("--battle-self");
        RunFrames(frames);

        var profile = Session.HasProfile ? Session.Instance.Profile : null;
        Console.WriteLine(profile == null ? "profile: none"
            : "profile: name \"" + profile.Name + "\", faction " + (profile.Faction.HasFaction() ? profile.Faction.Faction.id : "none")
              + ", castle level " + profile.CastleLevel + ", gold " + profile.Resources.Get(ResourceType.Gold));

        var world = TileWorld.Primary;
        Console.WriteLine(world == null ? "world: none"
            : "world: " + world.Setup.GetType().Name + ", " + world.Entities.Entities.Count + " entities, tick " + world.TickNumber);
        EngineLoop.Quit();
        return world != null && world.TickNumber > 0 ? 0 : 1;
    }

    // --online: what DevLoginDialog's Start does, in place of OfflineLogin: the online login
    // (Session.StartPlayingOnline) in the environment the app config selects, against the network
    // stand-in's in-process game server; the game's own log tells of each batch's reply.
    static int StartOnline(int frames)
    {
        App.EnsureInit();
        Session.Instance.StartPlayingOnline(EnvironmentPrefs.environment);
        RunFrames(frames);
        EngineLoop.Quit();
        return Session.Instance.Network.IsOnline() ? 0 : 1;
    }

    // Each frame takes its real length (the engine's frame time): the network's flush timer reads
    // the clock, and the debug bridge (port 8080) answers between frames.
    static void RunFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(EngineLoop.FrameTime));
        }
    }

    static GameObject AddChildPrefab(Component parent, string name, params Type[] scripts)
    {
        var child = Resources.AddPrefab(parent.name + "/" + name, scripts);
        child.transform.SetParent(parent.transform);
        return child;
    }

    // A prefab the config names by asset id: the game finds it through the link at Managed/<id>.
    static GameObject AddManagedPrefab(string id, params Type[] scripts)
    {
        var link = ScriptableObject.CreateInstance<ResourceLink>();
        link.Resource = Resources.AddPrefab(id, scripts);
        Resources.Add(ResourceLoader.MANAGED_PATH + "/" + id, link);
        return (GameObject)link.Resource;
    }
}
