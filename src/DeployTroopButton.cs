/*
 * Runs a battle HUD button that drags out and deploys one troop. SetTroop fills in the name,
 * power, portrait, class and tooltip text for a template, and measures the button's spent position
 * the first time. TryDeploy checks the tile and the attacker's spending allowance, then queues the
 * troop at a nearby deployable spot and calls Spend, which shrinks and slides the button away.
 * Dragging can slow the game tick rate and swaps the ready and dragging overlays. A press shows
 * the technique tooltip, and the next release of the primary mouse button hides it.
 */
using System;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

public class DeployTroopButton : BattleDeployButton, Symbolic
{
    /// <summary>
    /// This is serializable so faction-specific overlay sets can be listed in the inspector by
    /// faction id.
    /// </summary>
    [Serializable]
    public class FactionOverlay
    {
        public string FactionName;
        public GameObject[] Overlays;
    }
    
    /// <summary>
    /// Set when the tooltip is shown. It makes Update watch for the mouse release that hides the
    /// tooltip.
    /// </summary>
    private bool toolTipVisible = false;
    
    [SerializeField]
    private  ButtonSymbol ToolTipButton;
    
    [SerializeField]
    private GameObject toolTip;
    
    [SerializeField]
    private UILabel toolTipHeader;
    
    [SerializeField]
    private UILabel toolTipBody;
    
    /// <summary>
    /// Troop portrait.
    /// </summary>
    public UIScalingSprite TroopSprite;
    
    /// <summary>
    /// Troop class icon.
    /// </summary>
    public UISprite TroopClassSprite;
    
    /// <summary>
    /// The particle effect udun prefab.
    /// </summary>
    public GameObject DeployEffectPrefab;

    /// <summary>
    /// Once something has been spent, this animation is played.
    /// </summary>
    public Animation SpentAnimation;

    /// <summary>
    /// Overlays which are active after this button is pressed.
    /// </summary>
    public GameObject[] InternalReadyToDragOverlays;

    /// <summary>
    /// Overlays which are active after dragging has begun on this button.
    /// </summary>
    public GameObject[] InternalDraggingOverlays;

    /// <summary>
    /// Overlays which can be displayed depending on the faction of the troop.
    /// </summary>
    public FactionOverlay[] InternalFactionOverlays;

    /// <summary>
    /// The game object toggled on or off when selected.
    /// </summary>
    public GameObject SelectedOverlay;

    [SerializeField]
    private UILabel NameLabel;

    [SerializeField]
    private UILabel LevelLabel;

    /// <summary>
    /// Passed into the deploy input and used to choose which technique level the tooltip describes.
    /// </summary>
    private int techniqueLevel;

    public GameObject CancelButton;
    private BattleDirector director;

    /// <summary>
    /// Set by the first CalculateOffsets call so the spent position is measured only from the
    /// button's original layout position.
    /// </summary>
    private bool hasCalculatedOffsets = false;
    private float deployedScale;
    private Vector3 deployedPos;

    /// <summary>
    /// The button starts in its ready-to-drag look with the tooltip hidden. The tooltip button, if
    /// assigned, opens the tooltip through HandleOnPress.
    /// </summary>
    private void Start()
    {
        GameObjectUtils.SetAllActive(true, this.InternalReadyToDragOverlays);
        GameObjectUtils.SetAllActive(false, this.InternalDraggingOverlays);

        if(ToolTipButton != null)
        {
            ToolTipButton.OnPress += HandleOnPress;
        }

        HideTooltip();
    }

    /// <summary>
    /// This resets the button for a new template. The cancel button is hidden, a spent button is
    /// re-enabled, and the labels and tooltip are refreshed. A troop the attacker has already spent
    /// is spent again visually.
    /// </summary>
    public void SetTroop(TroopTemplate temp, int index, bool reinforcement, int techniqueLevel)
    {
        TroopTemplate = temp;
        this.techniqueLevel = techniqueLevel;

        if (CancelButton)
        {
            CancelButton.SetActive(false);
        }

        if (HaveSpent)
        {
            HaveSpent = false;
            Button.Enable();
        }

        // The text is cleared first so that a template without an upgrade path leaves no stale
        // text from the previous troop.
        SetText(string.Empty);

        if (this.NameLabel != null)
        {
            if (TroopTemplate != null)
            {
                this.NameLabel.text = Lang.Tran(TroopTemplate.GetName());
            }
            else
            {
                NameLabel.text = string.Empty;
            }
        }

        if (this.LevelLabel != null)
        {
            this.LevelLabel.text = TroopTemplate == null ? string.Empty :  Lang.Tran("power-n-short", "Power", TroopUtils.GetTroopPower(TroopTemplate).ToString(), "Pwr [Power]");
        }

        SetupTooltip();

        if (Highlight)
        {
            // The highlight key counts from 1, so index 0 becomes "troop-deploy-1".
            Highlight.SetHighlightKey("troop-deploy-" + (index + 1));
        }

        // Set the sprite
        if (!HaveSpent && TroopTemplate != null)
        {
            // Load into the troop sprite.
            if (TroopSprite != null && TroopTemplate.troopUpgradePath != null && TroopTemplate.troopUpgradePath.troopIdentity != null)
            {
                TroopSprite.Mode = UIScalingSprite.ScalingMode.ScaleToFit;
                ResourceLoader.Instance.LoadInto(TroopSprite, TroopTemplate.troopUpgradePath.troopIdentity.portraitSprite);
            }

            // Load into the troop sprite.
            if (this.TroopClassSprite != null && this.TroopTemplate != null && TroopUtils.GetTroopClass(TroopTemplate) != null)
            {
                ResourceLoader.Instance.LoadInto(this.TroopClassSprite, TroopUtils.GetTroopClass(TroopTemplate).icon);
            }

            if (TroopTemplate.troopUpgradePath != null && TroopTemplate.troopUpgradePath.troopIdentity != null)
            {
                TroopIdentityTemplate owner = this.TroopTemplate.troopUpgradePath.troopIdentity;
                // The deploy sound for the troop identity is loaded ahead of time so it is ready
                // when TryDeploy plays it.
                ResourceLoader.Instance.LoadAudio(owner.id, TroopUtils.GetTroopDepolySFXAsset(owner.id), true);
            }
        }

        // The tooltip button is only offered when the troop has a technique to describe.
        GameObjectUtils.SetActiveIfExists(ToolTipButton, TroopTemplate != null && TroopTemplate.GetTechnique() != null);

        if (this.TroopTemplate != null && this.TroopTemplate.troopUpgradePath != null)
        {
            TroopClass troopClass = TroopUtils.GetTroopClass(TroopTemplate);

            // The class name is used when there is one. Otherwise the troop's own name and
            // description fill the same two text slots.
            if ((troopClass != null) && (troopClass.name != null))
            {
                // Translate and display the short name
                this.SetText(Lang.Tran(troopClass.name), 1);

                // Translate and display the long name
                this.SetText(Lang.TranDesc(troopClass.name), 2);
            }
            else
            {
                // Translate and display the short name
                this.SetText(Lang.Tran(this.TroopTemplate.GetName()), 1);

                // Translate and display the long name
                this.SetText(Lang.Tran(this.TroopTemplate.GetDescription()), 2);
            }
        }

        if (!hasCalculatedOffsets)
        {
            CalculateOffsets();
        }

        // Get the existing report from the world.
        if (this.TroopTemplate != null)
        {
            TileWorld world = TileWorld.Primary;
            // The world and its attacker state are dereferenced without null checks, so this needs
            // a running battle world.
            WorldAttackerState attackerState = world.AttackerState;

            // Already spent this target...
            if (attackerState.HasSpentTroop(this.TroopTemplate))
            {
                // A troop spent earlier in the battle shows as spent right away, for example when
                // the buttons are set up again.
                this.Spend();
            }
        }
        
        // Do faction specific UI
        if (InternalFactionOverlays != null && TileWorld.Primary != null && TileWorld.Primary.OffensiveOwner != null && TileWorld.Primary.OffensiveOwner.Faction != null)
        {
            // An overlay set is switched on when some faction config, matched by id without regard
            // to case, seeds a troop with the same upgrade path as this template. The break only
            // leaves the inner loop once a match is found.
            foreach (FactionOverlay fo in InternalFactionOverlays)
            {
                bool active = false;
                foreach(FactionConfig fc in Config.Shared.factionConfigs)
                {
                    if (string.Compare(fc.id, fo.FactionName, true) == 0)
                    {
                        if (ArrayUtils.Find(fc.seededTroops, t => t.troopUpgradePath == TroopTemplate.troopUpgradePath) != null)
                        {
                            active = true;
                            break;
                        }
                    }
                }
            
                GameObjectUtils.SetAllActive(active, fo.Overlays);
            }
        }
    }

    private void CalculateOffsets()
    {
        Vector3 originalPos = this.transform.localPosition;
        // The spent scale and position are relative to where the button sat when first measured.
        // Spend tweens to them.
        deployedScale = GameFeatures.Instance.Hud_DeployedTroopButtonScale;
        deployedPos = new Vector3(originalPos.x, originalPos.y + GameFeatures.Instance.Hud_DeployedTroopButtonPositionVertical, originalPos.z);
        hasCalculatedOffsets = true;
    }

    private void Spend()
    {
        HaveSpent = true;

        Vector3 dtToScale = Vector3.one * deployedScale;

        TweenScale.Begin(gameObject, this.InternalSelectedScaleDuration, dtToScale).method = UITweener.Method.EaseInOut;

        Vector3 dtToPosition = deployedPos;

        // When the slide finishes, the whole button object is deactivated, so a spent button
        // disappears rather than staying greyed in place.
        TweenPosition.Begin(gameObject, this.InternalSelectedScaleDuration, dtToPosition).AddOnFinished(() => { gameObject.SetActive(false); });

        if(this.Button != null)
        {
            this.Button.Disable();
        }

        if(this.TroopSprite != null)
        {
            this.TroopSprite.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// This returns true only when a deploy input was queued. A spent button, an obstacle on the
    /// tile, no nearby deployable spot, or a refused spend all return false with no side effects.
    /// </summary>
    public override bool TryDeploy(Vector2 tile, bool withVisualisation)
    {
        if (!HaveSpent)
        {
            TileWorld world = TileWorld.Primary;
            InputProvider inputs = world.InputProvider;
            WorldAttackerState attackerState = world.AttackerState;

            // Don't deploy on a wall.
            TileContainer tc = world.Tiles.Get(tile.x, tile.y);
            if (tc != null && tc.GetWallOrBuildingOrObstacle() != null)
            {
                return false;
            }

            // Nothing to deploy if we can't spend any more..
            Vector2? testPosition = world.Inputs.GetDeployablePositionNear(tile.x, tile.y, TroopTemplate);
            bool canSpendTroop = attackerState.CanSpendTroop(this.TroopTemplate);
            if (canSpendTroop && testPosition != null)
            {
                // Spend runs before the input is queued, so the button shows as spent at once.
                this.Spend();

                inputs.AddTroopDeploy(testPosition.Value.x, testPosition.Value.y, TroopTemplate, techniqueLevel);

                string deploySound = TroopUtils.GetTroopDeploySoundEvent(TroopTemplate);
                if (!(string.IsNullOrEmpty(deploySound)))
                {
                    Sound.PostEvent(deploySound);
                }

                // on low performance phone, we may want to skip instantiating the visualiser to save performance
                if (withVisualisation && !WolfDevice.IsLowPerformance && Config.UIConfig.troopEntranceVisualiser != null)
                {
                    // The entrance visualiser only shows the deployment. It is skipped when the
                    // caller asks for no visualisation or the device is flagged as low
                    // performance.
                    Model deploymentVis = EntityModelFactory.Instance.GetModelForAsset(Config.UIConfig.troopEntranceVisualiser);
                    TroopEntranceVisualiser vis = deploymentVis.GetComponent<TroopEntranceVisualiser>();
                    vis.SetTroopTemplate(TroopTemplate);
                    vis.SetDeployPosition(new Vector3(testPosition.Value.x, testPosition.Value.y, 0));
                    vis.Regenerate();
                    vis.Deployed();
                }

                return true;
            }
        }

        return false;
    }

    public override void SetDragging(bool dragging)
    {
        base.SetDragging(dragging);

        // Time slows while dragging only if the feature flag is on or the button is already spent.
        // The configured factor is used only when it lies strictly between 0 and 1, so 0.5 applies
        // but 0 or 1.2 adds no slowdown.
        if (dragging && (GameFeatures.Instance.Deploy_SlowsDownTime || HaveSpent))
        {
            float deployFactor = Config.WorldConfig.spellDragGameTimeScale;
            if (deployFactor > 0 && deployFactor < 1)
            {
                WorldView.Current.AddTickRateMultiplier(TickRateModifier.Deploy, deployFactor);
            }

            if (CancelButton && !HaveSpent)
            {
                CancelButton.SetActive(true);
            }
        }
        else
        {
            // The deploy multiplier is removed whenever the slowdown condition does not hold,
            // including the start of a drag without the feature, so no slowdown lingers.
            WorldView.Current.RemoveTickRateMultiplier(TickRateModifier.Deploy);

            if (CancelButton)
            {
                CancelButton.SetActive(false);
            }
        }

        // A spent button keeps its overlays as they were. Only an unspent button swaps the ready
        // overlays for the dragging ones.
        if (!HaveSpent)
        {
            // Toggle these overlays on/off.
            GameObjectUtils.SetAllActive(!dragging, this.InternalReadyToDragOverlays);
            GameObjectUtils.SetAllActive(dragging, this.InternalDraggingOverlays);
        }
    }

    public override DeployRadiusView CreateRadiusView()
    {
        if (!HaveSpent)
        {
            DeployTroopRadiusView radiusView = DeployTroopRadiusView.Create(TroopTemplate);
            // This always sets false here, because the branch only runs when nothing is spent.
            radiusView.HasSpent = HaveSpent;
            return radiusView;
        }

        return null;
    }

    private void Update()
    {
        UpdateToolTip();
    }

    private void OnDestroy()
    {
    }
    
    /// <summary>
    /// Any press, whether down or up, shows the tooltip. UpdateToolTip hides it on the next release
    /// of the primary mouse button.
    /// </summary>
    protected override void WasPressed(bool pressed)
    {
        ShowTooltip();
    }
    
    public override void SetSelection(bool selected)
    {
        base.SetSelection(selected);
        
        if (SelectedOverlay != null)
        {
            SelectedOverlay.gameObject.SetActive(this.Selected);
        }
    }

    public void ShowTooltip()
    {
        toolTipVisible = true;
        GameObjectUtils.SetActiveIfExists(toolTip, true);
    }
    
    public void SetupTooltip()
    {
        if(TroopTemplate != null
           && TroopTemplate.GetTechnique() != null
           && toolTip != null)
        {
            if(toolTipHeader != null)
            {
                toolTipHeader.text = Lang.Tran(TroopTemplate.GetTechnique().name);
            }

            if(toolTipBody != null)
            {
                TechniqueTemplate technique = TroopTemplate.GetTechnique();
                TechniqueLevelTemplate techLvlTem = technique.GetTechniqueLevelTemplate(techniqueLevel);
                // If the stored technique level has no template, the first level's template is
                // used. That can still be null if the technique lists no levels.
                if(techLvlTem == null)
                    techLvlTem = technique.techniqueLevels.FirstOrDefault();
                toolTipBody.text = technique.TranslateDescription(techLvlTem, TroopTemplate);
            }
        }
    }
    
    public void HideTooltip()
    {
        GameObjectUtils.SetActiveIfExists(toolTip, false);
        toolTipVisible = false;
    }
    
    private void UpdateToolTip()
    {
        if (toolTipVisible)
        {
            if (Input.GetMouseButtonUp(0))
            {
                this.HideTooltip();
            }
        }
    }
}
