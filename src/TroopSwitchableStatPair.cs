/*
 * Shows one stat as a progress bar with its name and current value when a larger maximum exists,
 * and otherwise as text with its name and localised value.
 */
using System.Linq;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// Each stat is shown either as a bar or as text, with its name and value.
/// </summary>
public class TroopSwitchableStatPair : MonoBehaviour
{
    [SerializeField]
    private GameObject barObject = null;

    [SerializeField]
    private LabelSymbol barLabel = null;

    [SerializeField]
    private UIProgressBar bar = null;

    [SerializeField]
    private GameObject textObject = null;

    [SerializeField]
    private LabelSymbol textLabel = null;

    public void Setup(EntityStatWithMinMax stat)
    {
        // The bar is used only when a maximum is present and exceeds the current value, and an
        // equal or missing maximum falls back to text; the other of the two objects is hidden.
        bool display1 = stat.max != null && stat.max.value > stat.current.value;

        GameObjectUtils.SetActiveIfExists(this.barObject, display1);
        GameObjectUtils.SetActiveIfExists(this.textObject, !display1);
        if(display1)
        {
            if(this.bar)
            {
                // Since max exceeds current, the fill ratio is below 1 whenever both are positive.
                this.bar.value = stat.current.value / stat.max.value;
                Logger.Debug(stat.current.name + " Bar value " + this.bar.value + " from " + stat.current.value + "/" + stat.max.value);
            }
            if(this.barLabel)
            {
                this.barLabel.SetText(EntityStatDisplayUtils.GetLocalisedName(stat.current));
                this.barLabel.SetText2(StringUtils.AddCommasToNumber(stat.current.value));
            }
        }
        else if(this.textLabel)
        {
            this.textLabel.SetText(EntityStatDisplayUtils.GetLocalisedName(stat.current));
            this.textLabel.SetText2(EntityStatDisplayUtils.GetLocalisedValue(stat.current));
        }
    }
}
