// Does Unity's part for the client's offline start and no more: a GameObject holding OfflineLogin
// (BattleSelf with --battle-self), the engine stand-in's frame loop run for the given number of
// frames (default 120), then what the game's own code left behind: the session's profile and the
// primary TileWorld's setup, entity count and tick number.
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

        var login = new GameObject("OfflineLogin").AddComponent<OfflineLogin>();
        login.BattleSelf = args.Contains("--battle-self");
        EngineLoop.Run(frames);

        var profile = Session.HasProfile ? Session.Instance.Profile : null;
        Console.WriteLine(profile == null ? "profile: none"
            : "profile: " + profile.Name + ", faction " + (profile.Faction.HasFaction() ? profile.Faction.Faction.id : "none")
              + ", castle level " + profile.CastleLevel + ", gold " + profile.Resources.Get(ResourceType.Gold));

        var world = TileWorld.Primary;
        Console.WriteLine(world == null ? "world: none"
            : "world: " + world.Setup.GetType().Name + ", " + world.Entities.Entities.Count + " entities, tick " + world.TickNumber);
        return world != null && world.TickNumber > 0 ? 0 : 1;
    }
}
