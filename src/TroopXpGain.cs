/*
 * Shows one troop's XP gain after battle: portrait, a progress bar and an "XP: a / b" label. Setup
 * picks one of three states: max level, needs a stage upgrade, or an animated gain. In the
 * animated state, xpCurrent starts at the pre-battle value and Update eases it toward xpTarget
 * each frame, refreshing bar and label. The other two states fill the bar and leave
 * nextTroopTemplate unable to animate.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class TroopXpGain : MonoBehaviour
{
    [SerializeField]
    private PortraitPanelSymbol portrait;

    [SerializeField]
    private UIProgressBar xpProgress;

    [SerializeField]
    private UILabel xpLabel;

    private TroopTemplate nextTroopTemplate;
    private int xpCurrent = 0;
    private int xpTarget = 0;

    [SerializeField]
    private float increaseLerp = 0.2f;

    public void Setup(TroopExperienceEarnedTO troop)
    {
        TroopTemplate troopTemplate = Config.Shared.GetTroopById(troop.troopId);

        if (portrait)
        {
            portrait.SetTemplate(troopTemplate, false);
        }
        nextTroopTemplate = TroopUtils.GetNextLevel(troopTemplate);
        // No next level means the label shows MAX, the bar is full, and Update never animates
        // because nextTroopTemplate is null.
        if (nextTroopTemplate == null)
        {
            // if no next template its fully maxed
            xpLabel.Populate(Lang.Tran("troopxp-max", "MAX"));

            if (xpProgress)
            {
                xpProgress.value = 1;
            }

        }
        else if (nextTroopTemplate.troopStage != null)
        {
            // if stage will need to be upgraded before gaining further xp
            xpLabel.Populate(Lang.Tran("troopxp-needsupgrade", "NEED UPGRADE"));

            if (xpProgress)
            {
                xpProgress.value = 1;
            }

        }
        else
        {
            PlayerTroops troops = Session.Instance.Profile.Troops;
            TroopLevelTO troopLevel = troops.GetTroopLevelByUpgradePathId(troopTemplate.troopUpgradePath_id);

            //effective xp is the current xp count for this level, i.e. current - xp required for this level
            xpTarget = TroopUtils.GetEffectiveXp(troopLevel);
            // The animation starts at the current effective XP minus the XP earned in this battle.
            xpCurrent = xpTarget - troop.xpEarned;

            UpdateProgress();
        }
    }

    void Update()
    {
        if (nextTroopTemplate != null && nextTroopTemplate.troopStage == null)
        {
            // Nothing animates when the next level needs no XP.
            if (nextTroopTemplate.xpRequired > 0 && xpCurrent != xpTarget)
            {
                int xpIncrease = xpTarget - xpCurrent;
                // Each frame adds a rounded fraction of the gap. When rounding gives zero, the
                // whole gap is closed at once. Example: target 500, current 400, lerp 0.2 adds 20;
                // a gap of 2 gives 0.4, which rounds to 0, so 2 is added.
                int deltaXp = Mathf.RoundToInt(xpIncrease * increaseLerp);
                if (deltaXp != 0)
                {
                    xpIncrease = deltaXp;
                }

                xpCurrent += xpIncrease;

                UpdateProgress();
            }
        }
    }

    void UpdateProgress()
    {
        if (xpProgress)
        {
            // The bar shows full when the next level requires no XP, avoiding a zero division.
            xpProgress.value = (nextTroopTemplate.xpRequired <= 0)
                ? 1.0f
                : (float)xpCurrent / (float)nextTroopTemplate.xpRequired;
        }

        xpLabel.Populate(Lang.Tran("xp-number-of-number", new Dictionary<string, string>
        {
            {"Numerator", StringUtils.AddCommasToNumber(xpCurrent)},
            {"Denominator", StringUtils.AddCommasToNumber(nextTroopTemplate.xpRequired)},
        }, "XP: [Numerator] / [Denominator]"));
    }
}
