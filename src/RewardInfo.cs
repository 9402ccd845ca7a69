/*
 * Fills a reward panel from a BaseReward. Setup first resets the layout to the generic reward
 * holder, then sets the portrait, the resource widget and the header, and finally branches on the
 * reward's concrete type to set the title, a boost sprite or the troop unlock panel. The reward
 * passed in is kept in a field, so the info button's click handler can later find the chest
 * through GetClientChest and open CrystalContentsDialog. For troop rewards, the title depends on
 * whether the troop was already viewed: an unlock message the first time, a duplicate-to-Spark
 * message after that.
 */
using System.Collections.Generic;
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class RewardInfo : MonoBehaviour
{
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UIScalingSprite genericSprite;
    [SerializeField] private ResourceAmountSymbol rewardResource;
    [SerializeField] private PortraitPanelSymbol portrait;
    [SerializeField] private UILabel rewardTypeHeader;
    
    [SerializeField] private TroopUpgradeControl sparkRewardTroopUpgradeControl;
    [SerializeField] private PortraitPanelSymbol sparkRewardTroop;
    
    /// <summary>
    /// When set, the portrait's first label is hidden whenever the resource widget is shown.
    /// </summary>
    [SerializeField] private bool resourceKillsLabel;

    [SerializeField] private GameObject rewardHolder;
    
    [SerializeField]private ButtonSymbol infoButton;

    [SerializeField] private TroopUnlock troopUnlock;
    

    /// <summary>
    /// Read later by GetClientChest from the info button's click, so it always reflects the most
    /// recent Setup call.
    /// </summary>
    private BaseReward template;



    public bool Setup(BaseReward template, int count = 1)
    {
        this.template = template;

        // The layout is reset on every call because an earlier troop reward may have hidden
        // rewardHolder; only the troop branch below swaps them back.
        GameObjectUtils.SetActiveIfExists(troopUnlock.troopHolder, false);
        GameObjectUtils.SetActiveIfExists(rewardHolder, true);
        
        
        if (portrait) portrait.SetTemplate(template, count);

        if (rewardTypeHeader != null)
            rewardTypeHeader.gameObject.SetActive(false);

        if (infoButton)
        {
            // The button is visible only for a ChestReward whose chestId resolves to a non-null
            // template.
            infoButton.gameObject.SetActive(HaveClientChest());
            
            infoButton.ResetOnClick ((sym)=>
                {
                    ShowCrystalContents();
                });
        }

        if (rewardResource != null)
        {
            // Currency and chest rewards share the resource widget; every other type hides it.
            bool show = (template is CurrencyReward) || (template is ChestReward);
            rewardResource.gameObject.SetActive(show);
            if (template is CurrencyReward)
            {
                rewardResource.SetCost(((CurrencyReward)template).resource, false);
            }
            else if (template is ChestReward)
            {
                rewardResource.SetChest((ChestReward)template);
                // SetChest runs first, and the widget's own label is then blanked for chests.
                rewardResource.InternalLabel.text = string.Empty;
            }

            if(show && resourceKillsLabel && portrait) GameObjectUtils.SetActiveIfExists(portrait.GetComponent<LabelSymbol>().GetLabel(0), false);

            // This header is set for both currency and chest rewards, but the chest branch below
            // overwrites it, so a chest ends with the "Chest Gained" text and a currency reward
            // keeps "Resources Gained".
            if (rewardTypeHeader != null)
            {
                rewardTypeHeader.gameObject.SetActive(true);
                rewardTypeHeader.text = Lang.Tran("reward-header-resource", "Resources Gained");
            }
        }
        // The title and sprite are set only when boost_id is found in the shared config; an
        // unknown id leaves both as they were.
        if (template is BattleBoosterReward)
        {
            var boost = Config.Shared.GetBoostById((template as BattleBoosterReward).boost_id);
            if (titleLabel && boost != null) titleLabel.text = Lang.Tran(boost.name);
            if (boost != null && boost.image != null && genericSprite != null)
            {
                genericSprite.gameObject.SetActive(true);
                ResourceLoader.Instance.LoadInto(genericSprite, boost.image, true);
            }

            if (rewardTypeHeader != null)
            {
                rewardTypeHeader.gameObject.SetActive(true);
                rewardTypeHeader.text = Lang.Tran("reward-header-boost", "Battle Boost Gained");
            }
        }
        else if (template is ChestReward)
        {
            PopulateUtil.Activate(titleLabel, ConfigUtils.GetChestName((template as ChestReward).chestId_id));
            if (rewardTypeHeader != null)
            {
                rewardTypeHeader.gameObject.SetActive(true);
                rewardTypeHeader.text = Lang.Tran("reward-header-chest", "Chest Gained");
            }
        }
        else if (template is PlayerNameChangeReward)
        {
            PopulateUtil.Activate(titleLabel, Lang.Tran("reward-name-change", "Name Change"));
        } 
        else if (template is TroopUnlockReward)
        {
            var troopReward = template as TroopUnlockReward;
            // The player's owned troop level is tried first. If that gives no template, the
            // configured upgrade path is used instead.
            var troop = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troopReward.troopUpgradePath_id);
            var troopTemplate = troop == null ? null : TroopUtils.GetTemplate(troop);
            if (troopTemplate == null)
            {
                TroopUpgradePath upgradePath = Config.Shared.GetTroopUpgradePathById(troopReward.troopUpgradePath_id);
                if (upgradePath != null)
                {
                    // If level 0 of the path returns null, ?? falls back to level 1.
                    troopTemplate = TroopUtils.GetTroopLevel(upgradePath, 0) ?? TroopUtils.GetTroopLevel(upgradePath, 1);
                }
            }

            // The troop layout replaces rewardHolder only when a troop selector is assigned;
            // otherwise the generic holder stays visible.
            if (troopUnlock.troopSelector != null)
            {
                GameObjectUtils.SetActiveIfExists(troopUnlock.troopHolder, true);
                GameObjectUtils.SetActiveIfExists(rewardHolder, false);


                troopUnlock.troopSelector.Setup(troopTemplate, null, new TroopSelectorGridItemParameters());
                SetUpStars(troopTemplate);
                troopUnlock.troopName.text = Lang.Tran(troopTemplate.GetName());
                troopUnlock.troopDescription.text = Lang.Tran(troopTemplate.GetDescription());
            }
            
            // The title is written only when the player owns a level of this troop; a path
            // resolved only from config leaves the title unchanged.
            if (troop != null)
            {
                if (!TroopUtils.HasBeenViewed(troop))
                {
                    PopulateUtil.Activate(titleLabel, Lang.Tran("character-unlocked",
                        "character", Lang.Tran(troopTemplate.GetName()), "[character] UNLOCKED"));
                    // The first showing writes the unlocked title and records the troop in
                    // RoosterData, so a later Setup for the same troop takes the duplicate branch.
                    Session.Instance.Profile.RoosterData.SetTroopViewed(troopTemplate.id, false);
                }
                else
                {
                    // The keys match the [character] and [amount] placeholders in the fallback
                    // text passed to Lang.Tran.
                    var stringDictionary = new Dictionary<string, string>
                    {
                        {"character", Lang.Tran(troopTemplate.GetName())},
                        {
                            "amount",
                            TroopUtils.GetDuplicateSparkAmount(troopTemplate.troopUpgradePath).ToString()
                        }
                    };
                    PopulateUtil.Activate(titleLabel,
                        Lang.Tran("character-duplicate-spark-received", stringDictionary,
                            "Already own [character], converted to [amount] Spark"));
                }                
            }
            


        }

        // Every path returns true, including reward types that match no branch.
        return true;
    }

    /// <summary>
    /// Returns at once when no star component is assigned; otherwise a template is passed to
    /// SetTroop.
    /// </summary>
    private void SetUpStars(TroopTemplate troopTemplate)
    {
        if (troopUnlock.troopStarComponent == null)
        {
            return;
        }
        if (troopTemplate != null)
        {
            troopUnlock.troopStarComponent.SetTroop(troopTemplate);
        }
        else
        {
            var upgradePath = troopTemplate.troopUpgradePath;
            if (upgradePath != null)
            {
                troopUnlock.troopStarComponent.SetStars(upgradePath.troopStars);                
            }
        }
        
    }

    
    /// <summary>
    /// Returns null unless the stored reward is a ChestReward; otherwise it returns that reward's
    /// chestId.
    /// </summary>
    ClientChestTemplate GetClientChest()
    {
        var chestReward = template as ChestReward;
        ClientChestTemplate chestTemplate = null;
        if (chestReward != null)
        {
            chestTemplate = chestReward.chestId;
        }

        return chestTemplate;
    }

    bool HaveClientChest()
    {
        return GetClientChest() != null;
    }

    /// <summary>
    /// Public so it can be called directly as well as from the info button; it does nothing for
    /// non-chest rewards.
    /// </summary>
    public void ShowCrystalContents()
    {
        ClientChestTemplate chestTemplate = GetClientChest();
        if (chestTemplate != null)
        {
            CrystalContentsDialog.Show(chestTemplate);
        }
    }
    
    /// <summary>
    /// Marked Serializable so Unity serializes the troop panel references as one grouped field on
    /// the component.
    /// </summary>
    [Serializable]
    private struct TroopUnlock
    {
        public TroopSelectorGridItem troopSelector;
        public TroopStarComponent troopStarComponent;
        public GameObject troopHolder;
        public UILabel troopName;
        public UILabel troopDescription;
    }
}
