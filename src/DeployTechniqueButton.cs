/*
 * Drives a battle HUD button that fires a troop's technique by dragging out onto the field.
 * SetTroop stores the template and measures the button's positions once. FixedUpdate then finds
 * the troop's entity, watches its health and mana availability, and keeps the labels current. When
 * availability changes, the button slides between an available and an unavailable height and its
 * icon is tinted. CanDoAbility is the single gate for selection, radius previews and deployment.
 * When a deploy succeeds, a technique input is queued and listeners are told the selection ended
 * by receiving null.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Used for drag-out technique buttons on battle scene.
/// </summary>
public class DeployTechniqueButton : BattleDeployButton, Symbolic
{
    /// <summary>
    /// Current troop entity whose technique this button triggers.
    /// </summary>
    public TileEntity TroopEntity { get; private set; }

    /// <summary>
    /// Label for it's transform point cost.
    /// </summary>
    public UILabel TransformPointLabel;

    /// <summary>
    /// Icon for it's technique and associated troop.
    /// </summary>
    public UIScalingSprite TroopSprite;

    /// <summary>
    /// Label for the level of it's technique
    /// </summary>
    public UILabel LevelLabel;

    /// <summary>
    /// The game object toggled on or off when selected.
    /// </summary>
    public GameObject SelectedOverlay;

    /// <summary>
    /// Callback which is called when one of the technique buttons is pressed.
    /// </summary>
    public Action<TileEntity> TechniquePressChanged;

    /// <summary>
    /// Set by the first CalculateOffsets call, so later SetTroop calls do not re-measure from a
    /// position the button was already tweened to.
    /// </summary>
    private bool hasCalculatedOffsets = false;
    private float deployedScale;
    private float availableScale;
    private Vector3 deployedPos;
    private Vector3 availablePos;
    private Vector3 startingPos;
    /// <summary>
    /// Last result of CanDoAbility(null). UpdateTechniqueAvailability compares against it to detect
    /// changes.
    /// </summary>
    private bool abilityDeployable = false;
    /// <summary>
    /// Starts at -1 so the first mana cost read differs from it and gets written to the label.
    /// </summary>
    private int cachedManaCost = -1;
    private bool isDead;
    private int techniqueLevel;
    private TechniqueTapController techniqueTapController;

    /// <summary>
    /// A radius preview is only made when the technique can be used right now and the troop entity
    /// has been resolved. Otherwise there is no preview.
    /// </summary>
    public override DeployRadiusView CreateRadiusView()
    {
        if (CanDoDragOutAbility() && TroopEntity != null)
        {
            DeployTechniqueRadiusView view = DeployTechniqueRadiusView.Create(TroopEntity);
            if (view != null)
            {
                view.Button = this;
            }

            return view;
        }

        return null;
    }

    public override bool TryDeploy(Vector2 tile, bool withVisualisation)
    {
        if (CanDoDragOutAbility())
        {
            TileWorld world = TileWorld.Primary;
            // The tile is widened to a Vector3 so the range and target checks in CanDoAbility can
            // run against it.
            Vector3? pos = new Vector3(tile.x, tile.y);
            if (CanDoAbility(pos))
            {
                // The technique is queued through the input provider by troop template id at the
                // tile coordinates, not applied directly.
                world.InputProvider.AddTechnique(TroopEntity.TemplateAsTroop.id, tile.x, tile.y);
                this.SetSelection(false);

                // The button stays disabled until a later CheckAbilityDeployable call sees the
                // technique is usable again.
                Button.Disable();

                if (this.TechniquePressChanged != null)
                {
                    // A null argument tells listeners that no troop's technique is pressed any
                    // more.
                    this.TechniquePressChanged(null);
                }

                return true;
            }
        }

        return false;
    }

    public void SetTroop(TroopTemplate temp, int index, int techniqueLevel)
    {
        // A different template invalidates the resolved entity. Clearing it makes FixedUpdate look
        // up the entity for the new template.
        if (TroopTemplate != temp)
        {
            TroopEntity = null;
        }

        TroopTemplate = temp;
        this.techniqueLevel = techniqueLevel;
        // This runs before SetSelection because SetSelection only allows a selection when
        // abilityDeployable is true.
        CheckAbilityDeployable();
        this.SetSelection(false);

		if(!hasCalculatedOffsets)
        {
            CalculateOffsets();
            // The button starts at the offscreen height. Reposition later tweens it to the
            // available or unavailable height once the entity is found.
            gameObject.transform.localPosition = startingPos;
		}

		if(this.TroopTemplate.GetTechnique().icon != null && TroopSprite != null)
		{
            ResourceLoader.Instance.LoadInto(TroopSprite, this.TroopTemplate.GetTechnique().icon);
		}
    }

    private TechniqueTapController GetTapController()
    {
        if (techniqueTapController == null)
        {
            techniqueTapController = RootUI.Instance.GetComponentInChildren<TechniqueTapController>();
        }

        return techniqueTapController;
    }

    /// <summary>
    /// Pressing while already selected turns the selection off. Pressing while unselected only
    /// selects if the technique is currently deployable.
    /// </summary>
    public override void SetSelection(bool sel)
    {
        if (!Selected)
        {
            sel = sel && abilityDeployable;
        }
        else
        {
            sel = false;
        }

        base.SetSelection(sel);

        if (SelectedOverlay != null)
        {
            bool selected = this.Selected;
            TileWorld world = TileWorld.Primary;
            if (world != null && world.Paused)
            {
                // While the world is paused the overlay stays hidden, even though the button keeps
                // its selected state.
                selected = false;
            }

            SelectedOverlay.gameObject.SetActive(selected);
        }

        TechniqueTapController tapController = GetTapController();

        // With technique tapping enabled, the tap controller's selected troop follows this button.
        // It is set only when selected and usable, and it is cleared only if it still points at
        // this button's entity, so another button's selection is left alone.
        if (tapController != null && GameFeatures.Instance.TechniqueTap_Enabled)
        {
            if (this.Selected)
            {
                if (this.CanDoAbility(null))
                {
                    tapController.SetSelectedTroop(TroopEntity);
                }
                else
                {
                    if (tapController.GetSelectedTroop() == this.TroopEntity)
                    {
                        tapController.SetSelectedTroop(null);
                    }
                }
            }
            else
            {
                if (tapController.GetSelectedTroop() == this.TroopEntity)
                {
                    tapController.SetSelectedTroop(null);
                }
            }
        }
    }

    private void CalculateOffsets()
    {
        Vector3 originalPos = this.transform.localPosition;
        // Each position keeps x and z and moves y by a configured vertical offset. For example,
        // with a starting y of 100 and an available offset of 20, availablePos.y becomes 120.
        deployedPos = new Vector3(originalPos.x, originalPos.y + GameFeatures.Instance.Hud_TechniqueTroopButtonUnavailablePositionVertical, originalPos.z);
        availablePos = new Vector3(originalPos.x, originalPos.y + GameFeatures.Instance.Hud_TechniqueTroopButtonAvailablePositionVertical, originalPos.z);
        startingPos = new Vector3(originalPos.x, originalPos.y + GameFeatures.Instance.Hud_TechniqueTroopButtonOffscreenPositionVertical, originalPos.z);
        hasCalculatedOffsets = true;
    }

    /// <summary>
    /// Events called by the guis every frame.
    /// </summary>
    private void FixedUpdate()
    {
        // Lazily get the troop entity at runtime.
        if (this.TroopEntity == null)
        {
            // The world is dereferenced without a null check, so a primary world must exist while
            // this button updates.
            TileWorld world = TileWorld.Primary;

            // Get the unique entity for the troop button.
            this.TroopEntity = world.GetUniqueEntityForTroopButton(this.TroopTemplate);

            // Reposition the button.
            if (this.TroopTemplate != null && this.TroopEntity != null && this.TroopTemplate.GetTechnique() != null)
            {
                this.Reposition();

                this.TintIcon();
            }
        }

        if (this.TroopTemplate != null && !this.isDead && this.TroopEntity != null)
        {
            // Health at or below 0.001 counts as dead. The isDead flag makes this block run only
            // once per button.
            float health = this.TroopEntity.Status.Health;
            if (health <= 0.001f)
            {
                isDead = true;
                this.Button.Disable();

                // Get the current position and move it far off screen.
                Vector3 pos = this.gameObject.transform.localPosition;
                // The button is pushed 10000 units left instead of being deactivated, so
                // FixedUpdate keeps running on it.
                pos.x -= 10000;
                this.gameObject.transform.localPosition = pos;

                if (Selected)
                {
                    // Clear the selection if this button was selected and we died.
                    if (this.TechniquePressChanged != null)
                    {
                        this.TechniquePressChanged(null);
                    }
                }
            }
        }

        // This runs every tick, including after death. UpdateTechniqueAvailability itself skips
        // its work when isDead is set.
        this.UpdateTechniqueAvailability();

        EntityTechnique technique = null;
        if (this.TroopEntity != null && this.TroopEntity != null && this.TroopEntity.Technique != null)
        {
            technique = this.TroopEntity.Technique;
        }

        // The cost label shows only once a technique instance exists. The level label is always
        // shown.
        GameObjectUtils.SetActiveIfExists(TransformPointLabel, technique != null);
        GameObjectUtils.SetActiveIfExists(LevelLabel, true);

        // Update the transform point cost.
        if (TransformPointLabel != null && technique != null)
        {
            int cost = technique.GetManaCost();
            // The label text is only rewritten when the cost changes, to avoid reformatting the
            // number every tick.
            if (cost != cachedManaCost)
            {
                cachedManaCost = cost;
                TransformPointLabel.text = StringUtils.AddCommasToNumber(technique.GetManaCost());
            }
        }

        if (LevelLabel != null)
        {
            LevelLabel.text = techniqueLevel.ToString();
        }
    }

    /// <summary>
    /// This re-checks deployability and tweens straight to the matching height, whether or not it
    /// changed. It is used when the entity is first found.
    /// </summary>
    public void Reposition()
    {
        this.CheckAbilityDeployable();

        // Update the positions.
        Vector3 pos = this.abilityDeployable ? availablePos : deployedPos;

        // Reposition.
        TweenPosition.Begin(gameObject, this.InternalSelectedScaleDuration, pos);
    }

    /// <summary>
    /// Enabling or disabling the underlying button follows CanDoAbility(null) exactly, so a button
    /// without a resolved entity is disabled.
    /// </summary>
    private void CheckAbilityDeployable()
    {
        // Check whether the button can be deployed or not
        this.abilityDeployable = CanDoAbility(null);

        // Tie the enabling/disable of this button to the return value.
        if (this.abilityDeployable)
        {
            this.Button.Enable();
        }
        else
        {
            this.Button.Disable();
        }
    }

    private void TintIcon()
    {
        if (this.TroopSprite != null)
        {
            if (this.abilityDeployable)
            {
                this.TroopSprite.color = new Color(1.0f, 1.0f, 1.0f);
            }
            else
            {
                // Half brightness marks a technique that cannot be used right now.
                this.TroopSprite.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// The tween and tint run only on a change, so a tween is not restarted every tick while
    /// availability is steady.
    /// </summary>
    private void UpdateTechniqueAvailability()
    {
        if (!this.isDead)
        {
            bool prevDeployable = this.abilityDeployable;
            this.CheckAbilityDeployable();
            if (this.abilityDeployable != prevDeployable)
            {
                Vector3 pos = this.abilityDeployable ? availablePos : deployedPos;

                TweenPosition.Begin(gameObject, this.InternalSelectedScaleDuration, pos);

                // Change icon brightness if the troop is no longer deployable
                this.TintIcon();
            }
        }
    }

    /// <summary>
    /// The checks run from cheapest to most specific: entity, alive, not entering, world, attacker
    /// state, world permission, then mana. If a position is given, it must also be within the
    /// technique's range of the entity's center and pass the world's target check. For example,
    /// with a range of 5, a point 6 units away is rejected before the world is asked.
    /// </summary>
    public bool CanDoAbility(Vector3? position = null)
    {
        TileEntity entity = this.TroopEntity;

        if (entity == null)
        {
            return false;
        }

        // Early out. We're dead
        if (!entity.Status.Alive)
        {
            return false;
        }

        if (entity.IsEnterring())
        {
            return false;
        }

        TileWorld world = TileWorld.Primary;

        if (world == null)
        {
            return false;
        }

        if (world.AttackerState == null)
        {
            return false;
        }

        if (!world.MayDeployTechnique())
        {
            return false;
        }

        if (!world.AttackerState.HasEnoughManaForTechnique(entity))
        {
            return false;
        }

        // If a position is given, it must be within the technique's range and a valid target.
        if (position != null)
        {
            TechniqueTemplate tech = entity.TemplateAsTroop.GetTechnique();
            float rad = tech.techniqueRange;
            // The distance is measured in full 3D from CenterPosition. TryDeploy builds the point
            // with z at 0.
            float dist = (((Vector3)position) - entity.CenterPosition).magnitude;

            // Early out if outside range
            if (dist > rad)
            {
                return false;
            }

            if (!world.Inputs.CanDeployTechniqueAt(position.Value.x, position.Value.y))
            {
                Debug.Log("can't deploy tech at " + position.Value);

                return false;
            }
        }

        return true;
    }

    private bool CanDoDragOutAbility()
    {
        return this.CanDoAbility(null);
    }
}
