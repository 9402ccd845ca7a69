/*
 * Fills one row of the castle-upgrade unlock list from a BuildingCastleUnlock: the added count,
 * the new and level-change markers, a portrait, and the level and name texts taken from the
 * unlock's template.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class CastleUnlockCell : MonoBehaviour {
    [SerializeField]
    private UILabel extraCount;
    [SerializeField]
    private UILabel newLevel;
    [SerializeField]
    private UILabel unlockName;
    [SerializeField]
    private GameObject newTag;
    [SerializeField]
    private PortraitPanelSymbol portrait;

    public void Populate(BuildingCastleUnlock unlock) {
        // A count of zero or less leaves the label empty; a positive count is shown with a leading
        // plus sign.
        PopulateUtil.Populate(extraCount, unlock.AddCount <= 0 ? string.Empty : "+" + StringUtils.AddCommasToNumber(unlock.AddCount));
        GameObjectUtils.SetActiveIfExists(newTag, unlock.IsNew);
        GameObjectUtils.SetActiveIfExists(newLevel, unlock.ChangedLevel);
        if (portrait) {
            if (portrait.ScalingSprite) {
                portrait.ScalingSprite.Center = new Rect(0.1f, 0f, 0.8f, 0.8f);
            }
            portrait.SetTemplate(unlock.template, 1, true, false);
        }
        // Level and name texts are only set when a template exists; otherwise those labels keep
        // their prefab text.
        if (unlock.template != null) {
            if (newLevel != null) {
                newLevel.text = Lang.Tran("castle-unlock-building-level", new Dictionary<string, string>() 
                            { { "level", string.Empty + unlock.template.level } 
                            }, "Level [level]");
            }
            if (unlockName != null) {
                unlockName.text = Lang.Tran(EntityTemplateCommonUtils.GetName(unlock.template));
            }
        }
        
    }
}
