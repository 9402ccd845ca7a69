/*
 * Keeps the player's own troops wandering the base canvas and has them react to base events. Once
 * the world's initial entities exist, it spawns a shuffled, capped, one-per-identity selection of
 * unlocked troops on free tiles. It then subscribes to the defensive owner's building and outpost
 * events and to the profile's troop-upgrade and level-up events. Every spawned troop is tracked in
 * canvasTroops, which the shuttle, celebration, upgrade and despawn handlers all walk. Upgrades
 * run as a task that may load asset bundles and spawn a new troop before trimming the list back to
 * the device cap, and a single set piece at a time is advanced from Tick until it reports
 * completion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CanvasTroopController : TileWorldComponent
{
    /// <summary>
    /// Every canvas troop this controller manages, and the only list its handlers act on; it is
    /// public, so other code can read it.
    /// </summary>
    public readonly List<CanvasTroopNav> canvasTroops = new List<CanvasTroopNav>();
    /// <summary>
    /// The running scripted group behaviour, or null. Tick advances it and clears it once Update
    /// returns true, and StartConga only begins a new one while this is null.
    /// </summary>
    private CanvasSetPiece activeSetPiece = null;

    /// <summary>
    /// Troops are spawned before the handlers are attached, so the handlers always see the initial
    /// list already populated.
    /// </summary>
    public override void InitialEntitiesPopulated()
    {
        InitTroops();

        if (World != null)
        {
            EntityOwner entityOwner = World.DefensiveOwner;

            if (entityOwner != null)
            {
                entityOwner.OwnedBuildingFinished += HandleBuildingFinished;
                entityOwner.OutpostUpdated += HandleOutpostUpdated;
            }
        }

        if (Session.HasProfile)
        {
            Session.Instance.Profile.Troops.UpgradeFinished += HandleTroopUpgraded;
            Session.Instance.Profile.Info.LevelChanged += HandlePlayerLevelUp;
        }
    }

    private void InitTroops()
    {
        // With no profile or no troop data, no canvas troops are spawned and UpdateOutposts is not
        // reached.
        UserProfile profile = Session.Instance.Profile;

        if (profile == null)
        {
            return;
        }

        PlayerTroops troopData = profile.Troops;

        if (troopData == null)
        {
            return;
        }

        List<TroopTemplate> troops = troopData.GetTroopsUnlocked();

        // A light shuffle: ten times, a random entry is moved to the end. The bounds check drops
        // an index equal to Count, and an empty list skips every pass.
        for (int shuffle = 0; shuffle < 10; shuffle++)
        {
            int nextIndex = (int)(World.UnSyncedRandom.GetFloat() * troops.Count);

            if (nextIndex >= 0 && nextIndex < troops.Count)
            {
                TroopTemplate nextTroop = troops[nextIndex];
                troops.Remove(nextTroop);
                troops.Add(nextTroop);
            }
        }

        // Moves outpost-assigned troops to the front so they are placed before the cap is hit.
        // Removing at i and then inserting at 0 leaves index i+1 holding the next unchecked item,
        // so none is skipped. The moved troops end up in reverse of the order they were visited.
        for (int i = 0; i < troops.Count; i++)
        {
            TroopTemplate template = troops[i];

            if (troopData.IsAssignedToOutpost(template))
            {
                troops.Remove(template);
                troops.Insert(0, template);
            }
        }

        // Only the first troop of each troop identity is spawned. Templates with no upgrade path
        // or no identity are never filtered this way.
        HashSet<TroopIdentityTemplate> identitiesPlaced = new HashSet<TroopIdentityTemplate>();
        
        int length = 0;

        foreach (TroopTemplate t in troops)
        {
            if (t.troopUpgradePath != null && t.troopUpgradePath.troopIdentity != null)
            {
                if (identitiesPlaced.Contains(t.troopUpgradePath.troopIdentity))
                {
                    continue;
                }
                else
                {
                    identitiesPlaced.Add(t.troopUpgradePath.troopIdentity);
                }
            }

            // The cap is checked after the identity filter, so skipped duplicates do not use up a
            // slot. Example: a cap of 6 with 9 distinct identities spawns the first 6.
            if (length >= WolfDevice.DeviceProfile.maxCanvasTroops)
            {
                break;
            }

            // The start point is 10 plus a random value scaled by 30 on each axis. The Vector3
            // converts implicitly to the Vector2 parameter, dropping z, and GetFreePositionNear
            // moves the point onto a usable tile.
            UnityEngine.Vector2 desiredPos = GetFreePositionNear(new UnityEngine.Vector3(10f + World.UnSyncedRandom.GetFloat() * 30f, 10f + World.UnSyncedRandom.GetFloat() * 30f, 0));

            TileEntity entity = World.Factory.Add(t, World.DefensiveOwner, length, desiredPos.x, desiredPos.y, 0);
            
            // Only entities that carry a CanvasTroopNav are tracked, but length still advances for
            // the others.
            CanvasTroopNav troop = entity.FindComponent<CanvasTroopNav>();

            if (troop != null)
            {
                canvasTroops.Add(troop);
            }

            length++;
        }

        // Applies outpost assignments to the freshly spawned troops.
        UpdateOutposts();
    }

    /// <summary>
    /// Re-syncs each tracked troop's outpost from the profile. A troop gets its troop level's
    /// assigned building id when its template is available for an outpost, and 0 otherwise,
    /// including when it has no upgrade path or level. Troops with no template, or when the profile
    /// has no troop data, are left untouched.
    /// </summary>
    private void UpdateOutposts()
    {
        foreach (CanvasTroopNav canvasTroop in canvasTroops)
        {
            TroopTemplate template = canvasTroop.Entity.TemplateAsTroop;

            if (template != null && Session.HasProfile)
            {
                if (Session.Instance.Profile.Troops != null)
                {
                    TroopLevelTO troopData = template.troopUpgradePath != null ? Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(template.troopUpgradePath.id) : null;

                    if (troopData != null && Session.Instance.Profile.Troops.IsAvailableForOutpost(template))
                    {
                        canvasTroop.SetOutpost(troopData.assignedBuildingId);
                    }
                    else
                    {
                        canvasTroop.SetOutpost(0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lets up to six troops celebrate a finished building that is not a wall. The counter is
    /// checked after it is incremented, so the loop stops once it reaches 6, and only troops whose
    /// CelebrateNewBuilding returns true count.
    /// </summary>
    private void HandleBuildingFinished(EntityBuilding building)
    {
        if (building == null || building.TemplateAsBuilding == null)
        {
            return;
        }

        if (EntityConfigUtils.IsWall(building.TemplateAsBuilding))
        {
            return;
        }

        int celebratingCount = 0;

        foreach (CanvasTroopNav canvasTroop in canvasTroops)
        {
            if (canvasTroop.CelebrateNewBuilding(building))
            {
                celebratingCount += 1;

                if (celebratingCount > 5)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Forwards the launch to every tracked troop.
    /// </summary>
    public void HandleShuttleLaunch(ShuttleNavigation shuttle)
    {
        foreach (CanvasTroopNav canvasTroop in canvasTroops)
        {
            canvasTroop.WatchShuttleLaunch(shuttle);
        }
    }

    /// <summary>
    /// Any outpost change re-runs the full sync rather than updating a single troop.
    /// </summary>
    private void HandleOutpostUpdated(TroopAssignableBuilding building)
    {
        UpdateOutposts();
    }

    /// <summary>
    /// Hides the troops that are on board. This only runs when the arriving shuttle's template
    /// index matches the profile's active shuttle; then every canvas troop sharing an upgrade path
    /// with a shuttle troop disappears toward it. A troop listed twice in the shuttle is told
    /// twice.
    /// </summary>
    public void HandleShuttleArriveStart(ShuttleNavigation shuttleNavigation)
    {
        if (!Session.HasProfile || Session.Instance.Profile.Troops == null)
        {
            return;
        }

        TroopShuttle activeShuttle = Session.Instance.Profile.Squads.GetActiveShuttle();

        if (activeShuttle == null || shuttleNavigation == null || shuttleNavigation.Entity == null || shuttleNavigation.Entity.ShuttleTemplate == null
            || activeShuttle.GetIndex() != shuttleNavigation.Entity.ShuttleTemplate.index)
        {
            return;
        }

        List<TroopTemplate> shuttleTroops = activeShuttle.GetTroops();

        foreach (TroopTemplate shuttleTroopTemplate in shuttleTroops)
        {
            foreach (CanvasTroopNav canvasTroop in canvasTroops)
            {
                if (shuttleTroopTemplate != null && canvasTroop != null && canvasTroop.Entity != null 
                    && canvasTroop.Entity.TemplateAsTroop != null
                    && shuttleTroopTemplate.troopUpgradePath == canvasTroop.Entity.TemplateAsTroop.troopUpgradePath)
                {
                    canvasTroop.DisappearForShuttleEntrance(shuttleNavigation);
                }
            }
        }
    }

    /// <summary>
    /// Each non-null tracked troop reappears at the landed shuttle, and the back-from-battle
    /// trigger is fired with whether the last battle in this session was won.
    /// </summary>
    public void HandleShuttleArriveLand(ShuttleNavigation shuttleNavigation)
    {
        if (canvasTroops == null || shuttleNavigation == null)
        {
            return;
        }

        foreach (CanvasTroopNav canvasTroop in canvasTroops)
        {
            if (canvasTroop != null)
            {
                canvasTroop.ReappearForShuttleEntrance(shuttleNavigation);

                if (Session.HasProfile && Session.Instance.Profile.Records != null)
                {
                    World.Triggers.TriggerBackFromBattleEvent(Session.Instance.Profile.Records.LastBattleWonInCurrentSession);
                }
            }
        }
    }

    /// <summary>
    /// Runs the upgrade work as a task attached to the castle entity, so it can wait across frames
    /// for asset loading.
    /// </summary>
    private void HandleTroopUpgraded(int index, TroopLevelTO upgradedTroop)
    {
        World.TaskRunner.Start(World.Entities.FindCastle(), HandleTroopUpgradedTask(index, upgradedTroop));
    }

    /// <summary>
    /// Finds the tracked troop on the upgraded troop's upgrade path, or spawns one, then has it
    /// celebrate and trims the list. If no troop shares the path but another tracked troop already
    /// shows the same identity, it ends without celebrating or trimming. An unknown troop id also
    /// ends it with nothing done.
    /// </summary>
    IEnumerator HandleTroopUpgradedTask(int index, TroopLevelTO upgradedTroop)
    {
        CanvasTroopNav troop = null;

        TroopTemplate troopTemplate = Config.Shared.GetTroopById(upgradedTroop.troopId);

        if (troopTemplate != null)
        {
            // Collects the identities of the troops visited before a match. It is only read when
            // no match was found, so by then it covers the whole list.
            HashSet<TroopIdentityTemplate> identitiesPlaced = new HashSet<TroopIdentityTemplate>();

            foreach (CanvasTroopNav canvasTroop in canvasTroops)
            {
                if (canvasTroop.Entity.TemplateAsTroop.troopUpgradePath == troopTemplate.troopUpgradePath)
                {
                    troop = canvasTroop;
                    break;
                }
                else if (canvasTroop.Entity.TemplateAsTroop.troopUpgradePath != null)
                {
                    TroopIdentityTemplate identity = canvasTroop.Entity.TemplateAsTroop.troopUpgradePath.troopIdentity;

                    if (identity != null)
                    {
                        identitiesPlaced.Add(identity);
                    }
                }
            }

            if (troop == null && troopTemplate.troopUpgradePath != null && troopTemplate.troopUpgradePath.troopIdentity != null)
            {
                if (identitiesPlaced.Contains(troopTemplate.troopUpgradePath.troopIdentity))
                {
                    yield break;
                }
            }

            if (troop == null)
            {
                GetBundlesVisitor visitor = new GetBundlesVisitor(World.DefensiveOwner.Faction, GetBundlesVisitor.Context.Canvas);
                visitor.Visit(troopTemplate);

                // The troop's canvas bundles are loaded before the entity is created. The callback
                // sets loadBundle, and the loop below polls it once per frame.
                Coroutine loadCoroutine = ResourceLoader.Instance.LoadBundlesAsync(visitor.GetAssetBundleNames().ToArray());

                bool loadBundle = false;

                Session.Instance.StartCoroutineAndGetCallback(loadCoroutine, () =>
                {
                    loadBundle = true;
                });

                while (!loadBundle)
                {
                    yield return null;
                }

                TileEntity spaceBridge = World.Entities.FindSpaceBridge();

                // The spawn point is replaced by the space bridge's top-left tile when that entity
                // exists. Otherwise it is the configured spaceship button position with x forced
                // to 0.
                com.torvinex.wolf.config.Vector2f pos = Config.Shared.uiConfig.canvasHudConfig.spaceshipButton;

                if (spaceBridge != null && spaceBridge.Position != null)
                {
                    pos.x = spaceBridge.Position.TopLeft.x;
                    pos.y = spaceBridge.Position.TopLeft.y;
                }
                else
                {
                    pos.x = 0;
                }

                TileEntity entity = World.Factory.Add(troopTemplate, World.DefensiveOwner, World.Factory.GenerateWeakId(), pos.x, pos.y, 0);
                // The new troop turns toward (20, 20) as it enters.
                entity.Position.FacePosition(new UnityEngine.Vector3(20f, 20f, 0));
                troop = entity.FindComponent<CanvasTroopNav>();

                if (troop != null)
                {
                    canvasTroops.Add(troop);
                }
            }

            if (troop != null)
            {
                troop.CelebrateLevelUp();
            }

            // This also runs when troop is null, in which case no troop is spared from trimming.
            ConsiderDespawningExcessTroops(troop);
        }
    }

    /// <summary>
    /// Removes tracked troops in list order until the count is back at the device cap or no
    /// candidates remain. Candidates exclude the given troop and any troop assigned to an outpost,
    /// so the list can stay above the cap. Example: with a cap of 8 and 10 troops, the first two
    /// eligible troops are removed and their entities destroyed.
    /// </summary>
    private void ConsiderDespawningExcessTroops(CanvasTroopNav exception)
    {
        if (canvasTroops.Count > WolfDevice.DeviceProfile.maxCanvasTroops)
        {
            List<CanvasTroopNav> victims = new List<CanvasTroopNav>();
            foreach (CanvasTroopNav troop in canvasTroops)
            {
                if (troop != exception && !Session.Instance.Profile.Troops.IsAssignedToOutpost(troop.TemplateAsTroop))
                {
                    victims.Add(troop);
                }
            }

            while (victims.Count > 0 && canvasTroops.Count > WolfDevice.DeviceProfile.maxCanvasTroops)
            {
                CanvasTroopNav troop = victims[0];
                canvasTroops.Remove(troop);
                victims.Remove(troop);

                troop.Entity.Remove();
            }
        }
    }

    /// <summary>
    /// Advances the active set piece. When its Update reports completion, End is called before the
    /// slot is cleared, so a new piece can start.
    /// </summary>
    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);

        if (activeSetPiece != null)
        {
            bool complete = activeSetPiece.Update(deltaTime);

            if (complete)
            {
                activeSetPiece.End();
                activeSetPiece = null;
            }
        }
    }

    /// <summary>
    /// Starts a conga over all tracked troops, passing 100 and the world. It runs only when the
    /// feature flag is on and no set piece is active, so a level-up during an active piece starts
    /// nothing.
    /// </summary>
    private void StartConga()
    {
        if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.Conga))
        {
            if (activeSetPiece == null)
            {
                CongaSetPiece congaSetPiece = new CongaSetPiece();
                congaSetPiece.StartConga(canvasTroops, 100f, World);
                activeSetPiece = congaSetPiece;
            }
        }
    }

    private void HandlePlayerLevelUp()
    {
        StartConga();
    }

    /// <summary>
    /// Searches squares of growing half-width around the desired point and returns the first tile
    /// that exists and has no wall, building or obstacle, or whose blocking building is walkable on
    /// the canvas. Each pass rescans the full square, inner cells included. The search stops at
    /// twice the larger world dimension; if nothing qualifies, it returns the last tested position,
    /// or the desired point if none was tested.
    /// </summary>
    private UnityEngine.Vector2 GetFreePositionNear(UnityEngine.Vector2 desiredPos)
    {
        int range = 0;
        UnityEngine.Vector2 modifiedPos = desiredPos;
        float maxRange = UnityEngine.Mathf.Max(World.Setup.Width, World.Setup.Height) * 2f;

        while (range < maxRange)
        {
            for (int x = -range; x <= range; x++)
            {
                for (int y = -range; y <= range; y++)
                {
                    if (x >= 2 && y >= 2 && x <= World.Setup.Width - 2 && y <= World.Setup.Height - 2)
                    {
                        modifiedPos.x = desiredPos.x + x;
                        modifiedPos.y = desiredPos.y + y;

                        TileContainer container = World.Tiles.Get(modifiedPos.x, modifiedPos.y);

                        if (container != null)
                        {
                            TileEntity blocker = container.GetWallOrBuildingOrObstacle();

                            if (blocker == null || (blocker.TemplateAsBuilding != null && blocker.TemplateAsBuilding.walkableOnCanvas))
                            {
                                return modifiedPos;
                            }
                        }
                    }
                }
            }

            range += 1;
        }

        return modifiedPos;
    }

    /// <summary>
    /// Tracks a troop created elsewhere. Entities without a CanvasTroopNav are ignored, and no
    /// outpost sync runs.
    /// </summary>
    public void AddTroopDebug(TileEntity troop)
    {
        CanvasTroopNav troopComponent = troop.FindComponent<CanvasTroopNav>();

        if(troopComponent != null)
        {
            canvasTroops.Add(troopComponent);
        }
    }
}
