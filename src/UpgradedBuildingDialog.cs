/*
 * Base popup shown after a building is built or upgraded. ShowForBuilding picks the prefab from
 * the building's info template and stores the building; Start, which Unity runs afterwards,
 * derives the current and previous-level templates, calls the overridable StartPopulation and
 * plays sounds. Subclasses add their own content in StartPopulation and react to numbered
 * animation markers through OnAnimationMarker, often tweening the UpdatedValue label with
 * AnimateUpdatedValue. Closing starts a coroutine on the session that fires the building-complete
 * trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Holoville.HOTween;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class UpgradedBuildingDialog : BaseDialog {
    [SerializeField]
    protected UILabel titleLabel;
    [SerializeField]
    protected UILabel subTitleLabel;

    [SerializeField]
    private UIScalingSprite oldBuildingSprite;
    [SerializeField]
    private UIScalingSprite newBuildingSprite;

    [SerializeField]
    private PortraitPanelSymbol oldBuildingPortrait;
    [SerializeField]
    private PortraitPanelSymbol newBuildingPortrait;

    [SerializeField]
    private Entity3DPortrait old3DPortrait;
    [SerializeField]
    private Entity3DPortrait new3DPortrait;

    [SerializeField]
    protected UILabel updatedValueLabel;

    protected EntityBuilding building;

    protected BuildingTemplate thisTemplate;

    /// <summary>
    /// Template one level below thisTemplate on the same upgrade path; null means the building was
    /// just built rather than upgraded, which switches titles, portraits and subclass math.
    /// </summary>
    protected BuildingTemplate previousTemplate;
    protected int lastAnimationMarkerIndex;
    int _animatedUpdateValue;
    protected override void Start() {
        base.Start();
        // building is assigned by ShowForBuilding after the prefab is added; without it nothing is
        // populated.
        if (building == null) {
            return;
        }
        thisTemplate = building.TemplateAsBuilding;
        previousTemplate = EntityConfigUtils.FindBuildingByPathAndLevel(thisTemplate.buildingUpgradePath, thisTemplate.level - 1, false);
        StartPopulation();
        PlaySound();
    }

    protected virtual void StartPopulation() {
        UILabel titleLabel = GetTitleLabel();
        string name = EntityConfigUtils.GetName(thisTemplate);

        // Upgrades use a per-path key, "upgraded-" plus the path id, when a translation for it
        // exists, else a generic text; the title is also copied to the wrapping Dialog and its
        // description cleared.
        if (previousTemplate != null) {
            string Upgradekey = "upgraded-" + thisTemplate.buildingUpgradePath.id;
            string title;
            if (Lang.HasTran(Upgradekey)) {
                title = Lang.Tran(Upgradekey, "name", name).ToUpper();
            } else {
                title = Lang.Tran("upgraded-building", "name", name, "[name] Upgraded!").ToUpper();
            }
            PopulateUtil.Populate(titleLabel, title);
            if (Dialog) {
                Dialog.Title = title;
            }
            string desc = Lang.Tran("upgraded-buildinglevel",
                new Dictionary<string, string>() { 
                    { "name", name },
                    { "level", StringUtils.AddCommasToNumber(thisTemplate.level) } 
                }, "[name] Level [level] upgrade completed").ToUpper();
            PopulateUtil.Populate(subTitleLabel, desc);
            if (Dialog) {
                Dialog.Desc = string.Empty;
            }
        } else {
            // First builds use the "upgraded-first" key family, and the wrapping Dialog's title is
            // left unchanged.
            string Upgradekey = "upgraded-first" + thisTemplate.buildingUpgradePath.id;
            if (Lang.HasTran(Upgradekey)) {
                PopulateUtil.Populate(titleLabel, Lang.Tran(Upgradekey, "name", name));
            } else {
                PopulateUtil.Populate(titleLabel, Lang.Tran("upgraded-firstbuilding", "name", name, "[name] Build!").ToUpper());
            }
            PopulateUtil.Populate(subTitleLabel, Lang.Tran("upgraded-firstbuildinglevel",
                new Dictionary<string, string>() { 
                    { "name", name },
                    { "level", StringUtils.AddCommasToNumber(thisTemplate.level) } 
                }, "[name] Level [level] completed").ToUpper());
        }

        // Old-building visuals are only filled when a previous level exists; the old sprite is
        // hidden for a first build, while the old portraits stay as in the prefab.
        if (oldBuildingSprite) {
            if (previousTemplate != null) {
                BuildingPortraitMaker.LoadInto(oldBuildingSprite, previousTemplate);
            } else {
                oldBuildingSprite.gameObject.SetActive(false);
            }
        }

        if (oldBuildingPortrait && previousTemplate != null) {
            oldBuildingPortrait.SetTemplate(previousTemplate, 1, false, false);
        }

        if (old3DPortrait && previousTemplate != null) {
            old3DPortrait.Setup(previousTemplate);
        }

        if (newBuildingSprite) {
            BuildingPortraitMaker.LoadInto(newBuildingSprite, thisTemplate);
        }

        if (newBuildingPortrait) {
            newBuildingPortrait.SetTemplate(thisTemplate, 1, false, false);
        }

        if (new3DPortrait && thisTemplate != null) {
            new3DPortrait.Setup(thisTemplate);
        }
    }

    public override void CloseFromEscKey() {
        // dont allow esc. hurry the animation instead if you're struggling with it.
        Animation animation = GetComponent<Animation>();
        if (animation && animation.clip != null) {
            animation[animation.clip.name].normalizedSpeed = 1000f;
        }
    }

    public virtual void OnAnimationMarker(int markIndex) {
        lastAnimationMarkerIndex = markIndex;
    }

    protected void AnimateUpdatedValue(int value) {
        // HOTween tweens the UpdatedValue property by name over one second from its current value,
        // so the setter redraws the label on each step; assign UpdatedValue first to set the
        // starting number.
        HOTween.To(this, 1f, "UpdatedValue", value);
    }

    public int UpdatedValue {
        get { return _animatedUpdateValue; }
        set { _animatedUpdateValue = value; if (updatedValueLabel) updatedValueLabel.text = StringUtils.AddCommasToNumber(value); }
    }

    public static UpgradedBuildingDialog ShowForBuilding(EntityBuilding building) {
        BuildingInfoTemplate template = EntityConfigUtils.FindInfoTemplate(building.TemplateAsBuilding);
        if (template != null) {
            UnityEngine.Object prefab = ResourceLoader.Instance.Load(template.upgradedPrefab);
            if (prefab != null) {
                UpgradedBuildingDialog dialog = RootUI.AddDialogPrefab<UpgradedBuildingDialog>(prefab);
                dialog.building = building;
                return dialog;
            }
        }

        // When no info template or prefab is found, the session context is invalidated and null is
        // returned.
        Session.Instance.Context.InvalidateContext();
        return null;
    }

    public override void Close() {
        base.Close();
        // The coroutine runs on the session object rather than on this dialog, so it can keep
        // running after the dialog is closed; it fires the trigger only when a profile with a
        // world still exists.
        Session.Instance.StartCoroutine(WaitAndTriggerEvent());
    }

    IEnumerator WaitAndTriggerEvent() {
        yield return 0.5f;
        if (Session.HasProfile && Session.Instance.Profile.World != null) {
            Session.Instance.Profile.World.Triggers.TriggerBuildingCompleteEvent();
        }
    }

    void PlaySound() {
        if (thisTemplate != null && thisTemplate.buildingUpgradePath != null) { 
			FactionUtils.PostSoundEvent(thisTemplate.buildingUpgradePath.onUpgradeSound,true);
        }
        Sound.PostEvent("construction_display");
    }

    UILabel GetTitleLabel() {
        // A label on the prefab is preferred; otherwise the wrapping Dialog's title label is used,
        // and null when neither exists.
        if (titleLabel != null) {
            return titleLabel;
        } else if (Dialog != null) {
            return Dialog.TitleLabel;
        }
        return null;
    }
}
