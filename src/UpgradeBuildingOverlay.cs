/*
 * Toggles a display over a tracked building showing whether its next level can be reached now.
 * Start checks once and Update rechecks every five seconds, so the display can lag the real state
 * by up to that long.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class UpgradeBuildingOverlay : CanvasBuildingOverlayUI
{
    private static float tickRate = 5f;
    public GameObject Display;

    private float tickTime;
    private BuildingTemplate nextLevel;

    protected override void Start()
    {
        base.Start();

        if (TrackingEntity != null)
        {
            Refresh();
        }

        // A random starting phase spreads the checks of many overlays across the five-second
        // window instead of running them on the same frame.
        tickTime = UnityEngine.Random.Range(0f, tickRate);
    }

    void Update()
    {
        tickTime += Time.deltaTime;
        if (tickTime >= tickRate)
        {
            // Subtracting keeps the overshoot: reaching 5.02 leaves 0.02 toward the next tick.
            tickTime -= tickRate;
            Refresh();
        }
    }

    private void Refresh()
    {
        if (Display != null)
        {
            bool upgradable = CanEntityBeUpgradedCurrently();
            Display.SetActive(upgradable);
        }
    }

    private bool CanEntityBeUpgradedCurrently()
    {
        // A building with work in progress or no next level reports false, which hides the
        // display.
        if (TrackingEntity != null && TrackingEntity.Building != null && !TrackingEntity.Building.WorkInProgress)
        {
            // The next level is looked up once and cached for the life of the overlay.
            if (nextLevel == null)
            {
                nextLevel = TrackingEntity.Building.FindNextLevel(false);
            }

            if (nextLevel != null && Display != null)
            {
                RequirementContext ctx = new RequirementContext(Session.Instance.Profile, nextLevel, null);
                BasePredicate pred = Requirements.GetBuildingPredicate(nextLevel, ctx.Profile, true, 1);
                return pred.Evaluate(ctx);
            }
        }
        return false;
    }

    public static UpgradeBuildingOverlay Create(TileEntity entity)
    {
        UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.upgradeOverlayUI);
        if (prefab)
        {
            UpgradeBuildingOverlay obj = WorldView.Current.AddOverlayUiPrefab<UpgradeBuildingOverlay>(prefab);
            if (obj != null)
            {
                obj.Track(entity);
            }
            else
            {
                Logger.Error(ErrorCodes.ResourceMissing, "Not UpgradeBuildingOverlay.");
            }
            return obj;
        }

        return null;
    }
}
