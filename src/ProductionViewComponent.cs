/*
 * Drives the visuals of a resource-producing building. OnInit hooks the harvest event and
 * instantiates the building's resource prefab under this object. The prefab's Fill_up clip is
 * scrubbed every LateUpdate to show the harvestable amount as a fraction of the cap, and its Empty
 * clip plays on a harvest. The same update picks the pumping animation on the building's active
 * sub-view. When a battle director is present, selection stays disabled until the entity starts
 * casting.
 */
using System;
using System.Runtime.CompilerServices;
using com.torvinex.wolf.config;
using UnityEngine;

public class ProductionViewComponent : ViewComponent
{
    /// <summary>
    /// Clip names on the sub-view and resource prefab; they must match the clip names in the assets
    /// exactly.
    /// </summary>
    private const string FILL = "Fill_up";
    private const string EMPTY = "Empty";
    private const string STOP_PUMPING = "Stop_Pumping";
    private const string START_PUMPING = "Start_Pumping";
    private const string IDLE = "Idle";
    private ResourceHarvestEntity resourceHarvest;
    private GameObject resources;
    private Animation resourceAnimation;
    private BuildingViewComponent buildingView;
    private EntitySelectableView selectableView;
    /// <summary>
    /// Last amount shown by the fill clip; compared each update so the clip is repositioned only
    /// when the amount changes, and read by OnHarvested.
    /// </summary>
    private int harvestable;
    /// <summary>
    /// Set only when the entity has both a harvest component and a building template; otherwise the
    /// sub-view is held in the stopped pumping pose.
    /// </summary>
    private bool animated;

    private void HandleOnStartCast(AbilityTemplate ability, CastData castData)
    {
        if (this.selectableView != null)
        {
            this.selectableView.enabled = true;
        }
        // Reveals the sub-view for the battle case set up in Start.
        if ((this.buildingView != null) && (this.buildingView.ActiveSubView != null))
        {
            this.buildingView.ActiveSubView.gameObject.SetActive(true);
        }
    }

    private int GetHarvestableAmount()
    {
        if (this.resourceHarvest != null)
        {
            // The amount is time-based and computed for the current server time; without a harvest
            // component it is 0.
            DateTime currentTime = ServerTime.Instance.GetCurrentTime();
            return this.resourceHarvest.GetResourceAmountForTime(currentTime, false);
        }
        return 0;
    }

    protected void LateUpdate()
    {
        this.UpdateLevels();
    }

    public static bool NeedsProductionVisuals(BuildingTemplate buildingTemplate)
    {
        // True only for a non-null template whose building type is Production.
        return ((buildingTemplate != null) && (EntityConfigUtils.GetBuildingType(buildingTemplate) == BuildingType.Production));
    }

    private void OnHarvested(ResourceHarvestEntity entity, int amoutHarvested)
    {
        if ((this.resourceAnimation != null) && (this.resourceHarvest != null))
        {
            AnimationState state = this.resourceAnimation["Empty"];
            if (state != null)
            {
                // The Empty clip starts where a store of that fill would be: 250 of 1000 gives
                // 0.25, so it starts at 0.75 and plays only the last quarter. harvestable is the
                // value cached by the last UpdateLevels.
                float normalizedTime = Mathf.Clamp01(((float) this.harvestable) / ((float) this.resourceHarvest.ResourceCap));
                normalizedTime = 1f - normalizedTime;
                state.normalizedTime = normalizedTime;
                this.resourceAnimation.Play(state.name);
            }
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
        if ((base.Entity != null) && (base.Entity.Abilities != null))
        {
            // Removing a newly built delegate works because delegates compare by method and
            // target.
            base.Entity.Abilities.OnStartCast -= new Action<AbilityTemplate, CastData>(this.HandleOnStartCast);
        }
        if (this.resourceHarvest != null)
        {
            this.resourceHarvest.OnHarvest -= new Action<ResourceHarvestEntity, int>(this.OnHarvested);
        }
    }

    public override void OnInit()
    {
        base.OnInit();
        this.resourceHarvest = base.Entity.FindComponent<ResourceHarvestEntity>();
        if (this.resourceHarvest != null)
        {
            this.resourceHarvest.OnHarvest += new Action<ResourceHarvestEntity, int>(this.OnHarvested);
        }
        BuildingTemplate templateAsBuilding = base.Entity.TemplateAsBuilding;
        if ((this.resourceHarvest != null) && (templateAsBuilding != null))
        {
            this.animated = true;
            if (templateAsBuilding.resourcePrefab != null)
            {
                // The prefab is placed at this object's origin with no rotation and parented, so
                // it moves with the building.
                this.resources = UnityEngine.Object.Instantiate(ResourceLoader.Instance.Load(templateAsBuilding.resourcePrefab), base.transform.position, Quaternion.identity) as GameObject;
                if (this.resources != null)
                {
                    this.resources.transform.parent = base.transform;
                    this.resources.transform.localPosition = Vector3.zero;
                    this.resources.transform.localRotation = Quaternion.identity;
                    if (this.resourceAnimation == null)
                    {
                        this.resourceAnimation = this.resources.GetComponentInChildren<Animation>();
                        if (this.resourceAnimation != null)
                        {
                            // Stopped so it only shows the frames that UpdateLevels sets.
                            this.resourceAnimation.Stop();
                        }
                    }
                }
            }
        }
        if (this.buildingView == null)
        {
            this.buildingView = base.GetComponent<BuildingViewComponent>();
        }
        if ((this.buildingView != null) && (this.buildingView.ActiveSubView != null))
        {
            this.buildingView.ActiveSubView.StopAnimation();
            // Resets the sub-view to a looping idle before UpdateLevels picks the pumping state.
            this.buildingView.ActiveSubView.PlayAnimation("Idle", WrapMode.Loop, true, null, false);
        }
        // Runs once right away so the first frame shows the current fill.
        this.UpdateLevels();
    }

    private void Start()
    {
        // Battle-only setup; outside battles, selection and the sub-view are left as they are.
        if (((base.Entity != null) && (base.Entity.Abilities != null)) && (base.Entity.World.BattleDirector != null))
        {
            this.selectableView = base.GetComponent<EntitySelectableView>();
            this.buildingView = base.GetComponent<BuildingViewComponent>();
            if ((this.buildingView != null) && (this.buildingView.ActiveSubView != null))
            {
                this.buildingView.ActiveSubView.Entity = base.Entity;
            }
            if (this.selectableView != null)
            {
                this.selectableView.enabled = false;
            }
            // HandleOnStartCast re-enables selection once the building starts a cast.
            base.Entity.Abilities.OnStartCast += new Action<AbilityTemplate, CastData>(this.HandleOnStartCast);
        }
    }

    private void UpdateLevels()
    {
        if ((this.buildingView != null) && (this.buildingView.ActiveSubView != null) && (this.Entity != null) && (this.Entity.Building != null))
        {
            // A building that is being built or upgraded, or is unanimated, holds the stop pose. A
            // building still in the stop pose plays the start clip, and otherwise it loops idle.
            if ((this.Entity.Building.BeingUpgraded || this.Entity.Building.BeingBuilt) || !this.animated)
            {
                this.buildingView.ActiveSubView.PlayAnimation(STOP_PUMPING, WrapMode.ClampForever, false, null, false);
            }
            else if (this.buildingView.ActiveSubView.IsPlayingAnimation(STOP_PUMPING))
            {
                this.buildingView.ActiveSubView.PlayAnimation(START_PUMPING, WrapMode.ClampForever, false, null, false);
            }
            else
            {
                this.buildingView.ActiveSubView.PlayAnimation(IDLE, WrapMode.Loop, false, null, false);
            }
        }
        // Skipped while Empty plays, so the fill clip does not cut the emptying short.
        if (((this.resourceAnimation != null) && !this.resourceAnimation.IsPlaying("Empty")) && (this.resourceHarvest != null))
        {
            int harvestableAmount = this.GetHarvestableAmount();
            if (harvestableAmount != this.harvestable)
            {
                this.harvestable = harvestableAmount;
                // An amount of 600 against a cap of 500 clamps to 1, a full store.
                float fill = Mathf.Clamp01(((float) this.harvestable) / ((float) this.resourceHarvest.ResourceCap));
                AnimationState state = this.resourceAnimation["Fill_up"];
                if (state != null)
                {
                    // Speed 0 freezes the clip, so it acts as a gauge at the chosen frame.
                    state.normalizedSpeed = 0f;
                    state.normalizedTime = fill;
                    if (!this.resourceAnimation.IsPlaying(state.name))
                    {
                        this.resourceAnimation.Play(state.name);
                    }
                }
            }
        }
    }
}
