/*
 * Fills a troop info panel: name, level, stars and power from a template, plus an XP bar and label
 * set through separate calls. Each setter touches only its own widgets, and every widget except
 * the XP label is skipped when unassigned.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class XPPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private TroopStarComponent stars;

    [SerializeField]
    private UILabel nextLevel;

    [SerializeField]
    private UILabel currentLevel;

    [SerializeField]
    private UILabel xpLabel;

    [SerializeField]
    private BarSymbol progressBar;

    [SerializeField]
    private UILabel powerLevel;

    public void SetTroopTemplate(TroopTemplate troopTemplate)
    {
        if (nameLabel != null)
        {
            nameLabel.text = EntityConfigUtils.GetName(troopTemplate);
        }

        if (currentLevel != null)
        {
            currentLevel.text = troopTemplate.level.ToString();
        }

        if (stars != null)
        {
            stars.SetTroop(troopTemplate);
        }

        // The profile's technique level for this troop feeds the displayed power value.
        int techLevel = Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(troopTemplate);

        if (powerLevel != null)
        {
            powerLevel.text = Lang.Tran(
                "power-n-short",
                "Power",
                TroopUtils.GetTroopPower(troopTemplate, techLevel).ToString(),
                "Pwr [Power]");
        }
    }

    public void SetNextLevel(int level)
    {
        if (nextLevel != null)
        {
            nextLevel.text = level.ToString();
        }
    }

    /// <summary>
    /// Takes a value already expressed as a fraction, unlike SetNewXP.
    /// </summary>
    public void SetBaseXP(float baseValue)
    {
        if (progressBar != null)
        {
            progressBar.SetValue(baseValue);
        }

    }

    public void SetNewXP(float newValue, float newRequired, float? max = null)
    {
        if (progressBar != null)
        {
            // The bar is value over required, or 0 when required is not positive. Example: 300 of
            // 1200 gives 0.25.
            float percent = (newRequired > 0) ? (float)newValue / newRequired : 0;
            progressBar.SetValue(percent);
            if (max != null)
            {
                // The optional secondary bar uses the same denominator. Example: max 900 over 1200
                // gives 0.75; a max of 0 or less gives 0.
                float maxPercent = (max.Value > 0) ? (float)max.Value / newRequired : 0;
                progressBar.SetSecondaryValue(maxPercent);
            }
            
        }

        // The label shows the raw value and requirement with commas, not the fraction.
        xpLabel.Populate(Lang.Tran("xp-number-of-number", new System.Collections.Generic.Dictionary<string, string>{
            {"Numerator", StringUtils.AddCommasToNumber(newValue)},
            {"Denominator", StringUtils.AddCommasToNumber(newRequired)},
        }, "XP: [Numerator] / [Denominator]"));

    }
}
