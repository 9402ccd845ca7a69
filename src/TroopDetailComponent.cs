/*
 * Shows one troop's portrait, status line, XP progress and technique for a given upgrade path, and
 * keeps them current as the player's troops change. Setup does the work: it looks up the player's
 * owned level for the path, derives a state from it, picks the status text and fills the portrait
 * and technique widgets. Start subscribes to the profile's upgrade and spark events, and their
 * handler re-runs Setup only for events on this component's path. Setup also hooks TroopsChanged
 * so the portrait's rooster value refreshes on demand, and OnDestroy removes all four
 * subscriptions through the field captured in Start.
 */
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Troop detail component.
/// </summary>
public class TroopDetailComponent : MonoBehaviour
{
    [SymbolInternal]
    public PortraitPanelSymbol Portrait;

    [SymbolInternal]
    public PortraitPanelSymbol Technique;

    [SymbolInternal]
    public UILabel statusLabel;

    [SymbolInternal]
    public UIProgressBar progressBar;

    public TroopXpGain xpGain;

    public TroopUpgradePath UpgradePath { get; private set; }

    /// <summary>
    /// Owned level of the shown troop, or null when the player has none; Setup overwrites it from
    /// the profile on each call.
    /// </summary>
    private TroopLevelTO ownedTroop;
    /// <summary>
    /// Captured once in Start; it stays null if no profile or troop list existed then, and in that
    /// case no events are ever hooked.
    /// </summary>
    private PlayerTroops profileTroops;

    /// <summary>
    /// Falls back to a portrait on the same GameObject when none was assigned, so later code can
    /// read Portrait.
    /// </summary>
    private void Awake()
    {
        if(!Portrait)
        {
            Portrait = GetComponent<PortraitPanelSymbol>();
        }
    }

    private void Start()
    {
        UserProfile up = Session.Instance.Profile;
        if(up != null)
        {
            profileTroops = up.Troops;
            if(profileTroops != null)
            {
                // All three events share one handler, so an upgrade start, an upgrade finish and
                // an added spark each refresh the display the same way.
                profileTroops.UpgradeFinished += HandleTroopLevelChange;
                profileTroops.UpgradeStarted += HandleTroopLevelChange;
                profileTroops.OnSparkAdded += HandleTroopLevelChange;
            }
        }
    }

    private void OnDestroy()
    {
        if(profileTroops != null)
        {
            profileTroops.UpgradeFinished -= HandleTroopLevelChange;
            profileTroops.UpgradeStarted -= HandleTroopLevelChange;
            profileTroops.OnSparkAdded -= HandleTroopLevelChange;
            profileTroops.TroopsChanged -= HandleTroopChanged;
        }
    }

    /// <summary>
    /// Prefers the owned troop's template and falls back to the portrait's template, so a path is
    /// known even before the player owns the troop; returns null when neither yields a template.
    /// </summary>
    private TroopUpgradePath GetUpgradePath()
    {
        TroopTemplate troopTemplate = null;

        if (ownedTroop != null)
        {
            troopTemplate = TroopUtils.GetTemplate(ownedTroop);
        }

        if (troopTemplate == null)
        {
            troopTemplate = Portrait.TroopTemplate;
        }

        return troopTemplate == null ? null : troopTemplate.troopUpgradePath;
    }

	private void HandleTroopLevelChange(int dummy, TroopLevelTO troopLevel)
	{
        // Unity's bool conversion is false for a destroyed component, so an event that arrives
        // after destruction does nothing.
        if(this)
        {
            TroopUpgradePath upgradePath = GetUpgradePath();

            TroopTemplate troopTemplate = TroopUtils.GetTemplate(troopLevel);
            // Only events for the same upgrade path object as this component lead to a refresh.
            if(troopTemplate.troopUpgradePath == upgradePath)
            {
                this.ownedTroop = troopLevel;
                if(troopLevel == this.ownedTroop)
                {
                    Setup(upgradePath);
                }
            }
        }
	}


    /// <summary>
    /// Setup the specified upgradePath.
    /// </summary>
    /// <param name="upgradePath">Upgrade path.</param>
	public void Setup(TroopUpgradePath upgradePath)
    {
        // upgradePath must be non-null, since its id is read below; the status label starts hidden
        // and is activated again only by a matching state branch.
        UpgradePath = upgradePath;
        TroopTemplate troop = null;

        GameObjectUtils.SetActiveIfExists(this.statusLabel, false);
        // This local shadows the field of the same name, so the this.profileTroops reads further
        // down refer to the field set in Start.
        PlayerTroops profileTroops = Session.Instance.Profile.Troops;
        this.ownedTroop = profileTroops.GetTroopLevelByUpgradePathId(upgradePath.id);

        // The checks run in order, so a state carrying several flags gets the text of the first
        // match: missing in action, then stasis locked, then unlocked.
        TroopUtils.TroopState currentState = TroopUtils.GetTroopState(this.ownedTroop);
        if(TroopUtils.HasState(currentState, TroopUtils.TroopState.MissingInAction))
        {
            PopulateUtil.Activate(this.statusLabel, Lang.Tran("transformer-availability-missing", "MIA"));
        }
        else if(TroopUtils.HasState(currentState, TroopUtils.TroopState.StasisLocked))
        {
            // Stasis-locked troops show the path's level 1 template and hide the progress bar.
            troop = TroopUtils.GetTroopLevel(upgradePath, 1);
            PopulateUtil.Activate(this.statusLabel, Lang.Tran("transformer-availability-locked", "Stasis Locked"));
            GameObjectUtils.SetActiveIfExists(this.progressBar, false);
        }
        else if(TroopUtils.HasState(currentState, TroopUtils.TroopState.Unlocked))
        {
            troop = TroopUtils.GetTemplate(this.ownedTroop);

            PopulateUtil.Activate(this.statusLabel, Lang.Tran("transformer-class-level",
                                                              new Dictionary<string, string> {
                                                                  {"Class", (upgradePath.troopIdentity == null || upgradePath.troopIdentity.troopClass == null) ? "???" : Lang.Tran(upgradePath.troopIdentity.troopClass.name)},
                                                                  {"Level", StringUtils.AddCommasToNumber(troop.level)},
                                                              },
                                                              "[Class] Lvl [Level]"));
            // Within the unlocked case, the first matching sub-state sets the label: on defense,
            // on mission, maximum, stage upgrade needed, upgrade needed, and otherwise ready.
            if(TroopUtils.HasState(currentState, TroopUtils.TroopState.IsOnDefense))
            {
                PopulateUtil.Activate(this.statusLabel, Lang.Tran("transformer-availability-ondefense", "On Defense"));
            }
            else if(TroopUtils.HasState(currentState, TroopUtils.TroopState.IsOnDispatch))
            {
                PopulateUtil.Activate(this.statusLabel, Lang.Tran("transformer-availability-ondispatch", "On Mission"));
            }
            else if(TroopUtils.HasState(currentState, TroopUtils.TroopState.Maximum))
            {
                PopulateUtil.Activate(this.statusLabel, Lang.Tran("troopxp-max", "MAX"));
            }
            else if(TroopUtils.HasState(currentState, TroopUtils.TroopState.StageUpgradeAvailable))
            {
                PopulateUtil.Activate(this.statusLabel, Lang.Tran("troopxp-needsstageupgrade", "NEED STAGE UPGRADE"));
            }
            else if(TroopUtils.HasState(currentState, TroopUtils.TroopState.Upgradeable))
            {
                PopulateUtil.Activate(this.statusLabel, Lang.Tran("troopxp-needsupgrade", "NEED UPGRADE"));
            }
            else
            {
                PopulateUtil.Activate(this.statusLabel, Lang.Tran("transformer-availability-ready", "Ready"));

                // Ready troops show progress toward the next level; effective XP of 150 against a
                // next level that needs 600 gives a bar value of 0.25.
                TroopTemplate nextTroop = TroopUtils.GetNextLevel(troop);
                if(this.progressBar != null)
                {
                    this.progressBar.value = ((float) TroopUtils.GetEffectiveXp(this.ownedTroop)) / nextTroop.xpRequired;
                }
            }
        }

        // With no troop template, as in the missing case, the portrait gets a null template and
        // its name label shows the unknown text.
        if(Portrait)
        {
            Portrait.SetTemplate(troop);

            if(troop == null)
            {
                Portrait.GetComponent<LabelSymbol>().SetText(Lang.Tran("transformer-unknown-name", "???"));
            }
        }

        if(this.Portrait != null && this.Portrait.Rooster != null)
        {
            this.Portrait.Rooster.RefreshEveryFrame = false;
            // RefreshEveryFrame is off, so this lambda, which captures upgradePath, is
            // re-evaluated only when HandleTroopChanged calls Refresh.
            this.Portrait.Rooster.SetRoosterFormula(() => TroopUtils.GetRoosterValue(upgradePath));
            if(this.profileTroops != null)
            {
                // Removing before adding keeps exactly one subscription when Setup runs
                // repeatedly; removing a handler that is absent does nothing.
                this.profileTroops.TroopsChanged -= HandleTroopChanged;
                this.profileTroops.TroopsChanged += HandleTroopChanged;
            }
        }

        if(Technique)
        {
            // The technique widget is shown only when the troop template has a technique.
            GameObjectUtils.SetActiveIfExists(Technique, EntityConfigUtils.GetTechnique(troop) != null);
            // Reads ownedTroop.techniqueLevel, so the template is only set when there is an owned troop.
            if(ownedTroop != null)
            {
                Technique.SetTemplate(EntityConfigUtils.GetTechnique(troop), TroopUtils.GetTemplate(ownedTroop), ownedTroop.techniqueLevel);
            }
        }
    }

    /// <summary>
    /// Runs on TroopsChanged and re-evaluates the rooster formula set in Setup.
    /// </summary>
    private void HandleTroopChanged()
    {
        if(this.Portrait != null && this.Portrait.Rooster != null)
        {
            this.Portrait.Rooster.Refresh();
        }
    }
}
