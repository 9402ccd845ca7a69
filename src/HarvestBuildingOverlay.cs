/*
 * Shows a collect indicator over a resource-producing building and turns a tap on it into a
 * harvest command. Start finds the tracked entity's ResourceHarvestEntity, subscribes to its
 * OnHarvest event, loads the resource's icon into every currency sprite and loads a collection
 * effect; OnDestroy unsubscribes. The Display and DisplayFull objects are refreshed once at start,
 * every UpdateFreq seconds, and after a press that queues a harvest. OnHarvested plays a sound,
 * spawns the effect at the building and floats up the collected amount.
 */
using Fabric;
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using comms;
public class HarvestBuildingOverlay : CanvasBuildingOverlayUI
{
    /// <summary>
    /// Seconds between display refreshes.
    /// </summary>
    private const float UpdateFreq = 5.0f;
    public GameObject Display, DisplayFull;

    ResourceHarvestEntity harvestable;
    GameObject harvestingEffect;

    [SerializeField]
    private UISprite[] currencyIcons;

    [SerializeField]
    private ResourceFloatingOverlay collectedOverlay;

    float counter = 0;

    protected override void Start()
    {
        base.Start();

        if (TrackingEntity != null)
        {
            // A random starting offset between 0 and UpdateFreq spreads the refreshes of several
            // overlays across different frames.
            counter = TrackingEntity.World.UnSyncedRandom.Range(0, UpdateFreq);

            harvestable = TrackingEntity.FindComponent<ResourceHarvestEntity>();
            if (harvestable != null)
            {
                harvestable.OnHarvest += OnHarvested;

                var iconAsset = ResourceAmountSymbol.GetIconAsset(harvestable.ResourceType);
                if (iconAsset != null && currencyIcons != null)
                {
                    foreach (UISprite s in currencyIcons)
                    {
                        ResourceLoader.Instance.LoadInto(s, iconAsset);
                    }
                }

                // The resource template's effect comes first, then the battle config's gold
                // effect. If both are null, harvestingEffect stays null and OnHarvested shows no
                // feedback at all, not even the sound.
                UnityAsset overlayEffect = null;
                {
                    var resourceTemplate = ConfigUtils.GetResourceTemplateByType(Config.Shared, harvestable.ResourceType);
                    if (resourceTemplate != null)
                    {
                        overlayEffect = resourceTemplate.harvestingEffect;
                    }

                    if (overlayEffect == null)
                    {
                        overlayEffect = Config.Shared.battleConfig.goldHarvestingEffect;
                    }

                    if (overlayEffect != null)
                    {
                        harvestingEffect = (GameObject)ResourceLoader.Instance.Load(overlayEffect);
                    }
                }
            }
            UpdateDisplay();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (harvestable != null)
        {
            // Removes the handler so the event no longer references this destroyed overlay.
            harvestable.OnHarvest -= OnHarvested;
        }
    }

    void Update()
    {
        counter += Time.deltaTime;
        if (counter > UpdateFreq)
        {
            UpdateDisplay();
            // Any time beyond UpdateFreq is dropped, not carried over.
            counter = 0;
        }
    }

    protected override void OnPressAction(bool pressed)
    {
        // Acts on release (pressed false), and only when the building can be harvested.
        if (!pressed && harvestable != null)
        {
            if (harvestable.CanHarvest())
            {
                HarvestResourceCommand.CreateAndEnqueue(harvestable);
                UpdateDisplay();
            }
        }
    }

    /// <summary>
    /// All feedback is gated on the effect having loaded.
    /// </summary>
    void OnHarvested(ResourceHarvestEntity entity, int amoutHarvested)
    {
        if (harvestingEffect != null)
        {
            Sound.PostEvent("gold_collect");
            Instantiate(harvestingEffect, harvestable.Entity.ViewPosition, Quaternion.identity);
            if (collectedOverlay)
            {
                var resourceCollected = WorldView.Current.AddOverlayUiPrefab<ResourceFloatingOverlay>(collectedOverlay);
                resourceCollected.AnimateFor(entity.Entity, entity.ResourceType, amoutHarvested);
            }
        }
    }

    public void UpdateDisplay()
    {
        if (harvestable != null && Display && DisplayFull)
        {
            // Display follows CanHarvest. DisplayFull needs both enough production and the
            // resource cap.
            Display.SetActive(harvestable.CanHarvest());
            DisplayFull.SetActive(harvestable.HasProducedEnoughForHarvesting() && harvestable.ResourceCapReached());
        }
    }

    /// <summary>
    /// Null when no asset is found through the config selector; otherwise it returns the component,
    /// which is null after the error is logged.
    /// </summary>
    public static HarvestBuildingOverlay Create(TileEntity entity)
    {
        UnityEngine.Object UIResouce = ResourceLoader.Instance.LoadWithFallback(
            config => config.uiConfig.harvestOverlayUI
            );
        if (UIResouce)
        {
            HarvestBuildingOverlay UI = WorldView.Current.AddOverlayUiPrefab<HarvestBuildingOverlay>(UIResouce);
            if (UI != null)
            {
                UI.Track(entity);
            }
            else
            {
                Logger.Error(ErrorCodes.ResourceMissing, "Not HarvestBuildingOverlay.");
            }
            return UI;
        }
        return null;

    }
}
