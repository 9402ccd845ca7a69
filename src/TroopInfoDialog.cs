/*
 * Builds a read-only troop info dialog from one TroopTemplate. Show creates the dialog and stores
 * the template. Start then fills the header, the bio tab and the info tab in turn before
 * base.Start runs. The filled items are name and power labels, the class and technique icons, four
 * stat rows, the level progress bar from the profile's troop XP, and the star display. Most steps
 * check that the target widget exists, so prefabs can leave parts out.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class TroopInfoDialog : BaseDialog
{
    [SerializeField] private SATabbedUI tabs;
    [SerializeField] private HeaderContent headerContent;
    [SerializeField] private BioTab bioTab;
    [SerializeField] private InfoTab infoTab;

    private com.torvinex.wolf.config.TroopTemplate template;

    public static TroopInfoDialog Show(com.torvinex.wolf.config.TroopTemplate troop)
    {
        var prefab = ResourceLoader.Instance.LoadWithFallback((config) => { return config.uiConfig.troopInfoDialog;}) as GameObject;
        var diag = RootUI.AddDialogPrefab<TroopInfoDialog>(prefab);
        // The template must be set here, before Start, because every setup step in Start reads it.
        diag.template = troop;

        return diag;
    }

    protected override void Start()
    {   
        // All widgets are populated before base.Start runs.
        SetupTroopProfileImage(headerContent.troopSelector);
        SetUpLabels();
        SetUpTroopClassIcon();
        SetUpTechniqueIcon();
        SetUpStatsUpgradeComponents();
        SetUpProgressBar();
        SetUpStars();

        base.Start();
    }

    private void SetupTroopProfileImage(TroopSelectorGridItem troopUI)
    {
        troopUI.Setup(template, null, new TroopSelectorGridItemParameters());
        // The object name is 1000000 minus power, padded to seven digits. For example, power 2500
        // gives "0997500". Fixed width makes name order match numeric order, with higher power
        // sorting first.
        troopUI.gameObject.name = (1000000 - TroopUtils.GetTroopPower(template)).ToString("0000000");
    }

    private void SetUpLabels()
    {
        if (headerContent.nameLabel != null)
        {
            headerContent.nameLabel.text = Lang.Tran(template.GetName());
        }

        if (headerContent.powerAmount != null)
        {
            headerContent.powerAmount.text = TroopUtils.GetTroopPower(template).ToString();
        }

        if (bioTab.description != null)
        {
            bioTab.description.text = Lang.Tran(TroopUtils.GetDescriptionLong(template));
        }

        if (infoTab.abilityTitle != null)
        {
            infoTab.abilityTitle.text = Lang.Tran(template.GetTechnique().name);
        }

        if (infoTab.abilityDescription != null)
        {
            var technique = template.GetTechnique();
            var level = template.GetUsersCurrentTechniqueLevel();
            // When the user has no technique level, the level 1 template is used for the
            // description.
            var techniqueLevel = EntityConfigUtils.GetTechniqueLevelTemplate(technique, level ?? 1);
            infoTab.abilityDescription.text = EntityStatDisplayUtils.TranslateDescription(technique, techniqueLevel, template);
        }

        if (infoTab.abilityLevel != null)
        {
            infoTab.abilityLevel.text = GetCurrentTechniqueLevelString();
        }
    }

    private string GetCurrentTechniqueLevelString()
    {
        var currentTechnique = template.GetUsersCurrentTechniqueLevel();
        // A troop with no user technique level shows an empty level label.
        if (currentTechnique.HasValue)
        {
            return Lang.Tran("technique-upgrade-level", new Dictionary<string, string> { { "level", currentTechnique.Value.ToString() } }, "Level [level]");
        }
        else
        {
            return string.Empty;
        }
    }

    private void SetUpTroopClassIcon()
    {
        // Class icon, name and description are shown only when the class and its icon both exist;
        // otherwise all three are hidden.
        var valid = template != null && TroopUtils.GetTroopClass(template) != null && TroopUtils.GetTroopClass(template).icon != null;
        GameObjectUtils.SetActiveIfExists(headerContent.troopClassIcon, valid);
        GameObjectUtils.SetActiveIfExists(headerContent.troopClassName, valid);
        GameObjectUtils.SetActiveIfExists(headerContent.troopClassDescription, valid);
        
        if (valid)
        {
            var troopClass = TroopUtils.GetTroopClass(template);

            if (headerContent.troopClassName != null)
            {
                headerContent.troopClassName.text = Lang.Tran(troopClass.name);
            }

            if (headerContent.troopClassDescription != null)
            {
                headerContent.troopClassDescription.text = Lang.TranDesc(troopClass.name);
            }

            ResourceLoader.Instance.LoadInto(headerContent.troopClassIcon, troopClass.icon, true);
        }
    }

    private void SetUpTechniqueIcon()
    {
        // The icon slot is hidden unless the technique and its icon both exist.
        var valid = template != null && template.GetTechnique() != null && template.GetTechnique().icon != null;
        GameObjectUtils.SetActiveIfExists(infoTab.abilityIcon, valid);

        if (valid)
        {
            ResourceLoader.Instance.LoadInto(infoTab.abilityIcon, template.GetTechnique().icon, false);
        }
    }

    private void SetUpStatsUpgradeComponents()
    {
        var damageSecName = string.Empty;
        if (template != null)
        {
            var abilities = template.GetCombatAbilities();
            // A negative minimum damage on the first combat ability relabels the damage row as
            // health per second; otherwise the row keeps its prefab name.
            if (abilities != null &&
                abilities.abilities != null &&
                abilities.abilities.Length > 0 &&
                abilities.abilities[0] != null &&
                abilities.abilities[0].damage != null &&
                abilities.abilities[0].damage.min < 0)
            {
                damageSecName = Lang.Tran("troop-info-hps", "HEALTH PER SECOND");
            }

            ModifyStatsUpgradeComponents(infoTab.statsUpgradeComponents.health, template.hp.AddCommasToNumber());
            ModifyStatsUpgradeComponents(infoTab.statsUpgradeComponents.damageSec, template.damageMultiplier.AddCommasToNumber<float>(1), damageSecName);
            ModifyStatsUpgradeComponents(infoTab.statsUpgradeComponents.range, GetRangeDescriptionText());
            ModifyStatsUpgradeComponents(infoTab.statsUpgradeComponents.speed, TroopUtils.GetSpeed(template).AddCommasToNumber<float>(1));
        }
    }

    /// <summary>
    /// An empty optionalName leaves the stat's existing name untouched. Clearing the before value
    /// and hiding the arrow leaves only the current value, with no upgrade comparison.
    /// </summary>
    private void ModifyStatsUpgradeComponents(StatUpgradeSymbol symbol, string value, string optionalName = "")
    {
        if (!string.IsNullOrEmpty(optionalName))
        {
            symbol.StatName = optionalName;
        }

        symbol.StatBeforeValue = string.Empty;
        symbol.StatAfterValue = value;
        symbol.DisplayArrowSprite = false;
    }

    private string GetRangeDescriptionText()
    {
        var troopClass = TroopUtils.GetTroopClass(template);
        if (troopClass == null)
        {
            return string.Empty;
        }
        var rangeDescription = troopClass.rangeDescription.ToString();
        // The key is "troop-range-description-" followed by the range value's text, which is also
        // the fallback. For example, a value of Long looks up "troop-range-description-Long" and
        // shows "Long" if untranslated.
        return Lang.Tran("troop-range-description-" + rangeDescription, rangeDescription);
    }

    private void SetUpProgressBar()
    {
        // Levels at or below 0 are shown one higher, so level 0 displays as 1.
        var currentLevel = template.level <= 0 ? template.level + 1 : template.level;
        headerContent.currentLevel.text = currentLevel.ToString();
        if (TroopUtils.GetNextLevel(template) != null)
        {
            var profile = Session.Instance.Profile;
            var troops = profile.Troops;
            var currentTroopLevel = troops.GetTroopLevelByUpgradePathId(template.troopUpgradePath_id);
            // The same one-up shift applies to the next level when the current level is 0 or
            // below, so both labels stay consistent.
            var nextLevel = template.level <= 0 ? TroopUtils.GetNextLevel(template).level + 1 : TroopUtils.GetNextLevel(template).level;
            var xp = TroopUtils.GetEffectiveXp(currentTroopLevel);

            headerContent.nextLevel.text = nextLevel.ToString();

            int max = TroopUtils.GetNextLevel(template).xpRequired;
            // Clamping to 1 avoids dividing by zero. For example, xp 150 against 600 required
            // fills the bar to 0.25.
            max = Mathf.Max(max, 1);
            float value = (float)xp / max;
            headerContent.barSymbol.SetValue(value, 1.0f);
        }
        else
        {
            // At max level there is no next level, so the label is blank and the bar is empty.
            headerContent.nextLevel.text = string.Empty;
            headerContent.barSymbol.SetValue(0, 1.0f);
        }
    }

    private void SetUpStars()
    {
        if (headerContent.troopStarComponent != null)
        {
            if (template != null)
            {
                // The star component is set from the template itself when one exists.
                headerContent.troopStarComponent.SetTroop(template);
            }
            else
            {
                var troopUpgradePath = template.troopUpgradePath;
                if (troopUpgradePath != null)
                {
                    headerContent.troopStarComponent.SetStars(troopUpgradePath.troopStars);
                }
            }
        }
    }

    [System.Serializable]
    private struct HeaderContent
    {
        public UILabel nameLabel;
        public TroopSelectorGridItem troopSelector;
        [SymbolInternal] public TroopStarComponent troopStarComponent;
        public BarSymbol barSymbol;
        public UILabel currentLevel;
        public UILabel nextLevel;
        public UILabel powerAmount;
        [SymbolInternal] public UISprite troopClassIcon;
        public UILabel troopClassName;
        public UILabel troopClassDescription;
    }

    [System.Serializable]
    private struct BioTab
    {
        public UILabel description;
    }

    [System.Serializable]
    private struct InfoTab
    {
        public UILabel abilityTitle;
        public UILabel abilityDescription;
        public UILabel abilityLevel;
        public UIScalingSprite abilityIcon;
        public StatsUpgradeComponents statsUpgradeComponents;
    }

    [System.Serializable]
    private struct StatsUpgradeComponents
    {
        public StatUpgradeSymbol health;
        public StatUpgradeSymbol damageSec;
        public StatUpgradeSymbol range;
        public StatUpgradeSymbol speed;
    }
}
