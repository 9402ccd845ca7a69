/*
 * Draws selection feedback for one entity: a selection ring, an optional placement overlay with a
 * short tooltip, an obstacle overlay in edit mode, a range circle for the primary ability and a
 * bounce on selection. OnInit subscribes to the entity's selectable events and replays the current
 * selection state, and OnRelease unsubscribes and destroys what was created. The selection and
 * move handlers create or destroy effects and forward matching SendMessage calls to sibling
 * components. FixedUpdate owns the range circle, while LateUpdate times a move and reports
 * validity changes during it.
 */
using System;
using com.torvinex.wolf.config;
using Holoville.HOTween;
using UnityEngine;

public class EntitySelectableView : ViewComponent {
  GameObject SelectionEffect;
  RangeRadiusView RangeRadius;
  ObstacleOverlayUI ObstacleUI = null;

  EntitySelectable Selectable;
  /// <summary>
  /// Works as both flag and timer: zero means no move is in progress, and a positive value is the
  /// seconds since the move started.
  /// </summary>
  float movingSecs = 0;
  /// <summary>
  /// Last validity reported while moving, so LateUpdate sends a message only when it flips.
  /// </summary>
  bool wasValid = false;
  /// <summary>
  /// Ability the current range circle was built for, which lets FixedUpdate notice a new primary
  /// ability.
  /// </summary>
  AbilityTemplate activeAbility;

  Sequence bounceSeq;

  GameObject placeholderEffect;

  public EntitySelectableView() {}

  public override void OnInit() {
    Selectable = Entity.Selectable;
    Selectable.SelectionChanged += HandleSelectionChanged;
    Selectable.StartedMoving += HandleStartedMoving;
    Selectable.FinishedMoving += HandleFinishedMoving;
    Selectable.CancelledMoving += HandleCancelledMoving;
    // Applies the state at init time, so an entity that is already selected gets its effects
    // without waiting for an event.
    HandleSelectionChanged(Selectable, Selectable.Selected);
  }

  public override void OnRelease() {
    wasValid = false;
    movingSecs = 0;
    // Stops the bounce tween so it no longer drives this transform after release.
    if (this.bounceSeq != null) {
      bounceSeq.Kill();
    }
    RemoveEffects();
    if (Selectable != null) {
      Selectable.SelectionChanged -= HandleSelectionChanged;
      Selectable.StartedMoving -= HandleStartedMoving;
      Selectable.FinishedMoving -= HandleFinishedMoving;
      Selectable.CancelledMoving -= HandleCancelledMoving;
    }
  }

  public void FixedUpdate() {
    if (Entity != null && Entity.Abilities != null) {
      var ability = Entity.Abilities.PrimaryAbility;
      // Abilities whose min and max range are both zero get no circle.
      if (ability != null && (ability.range.min > 0 ||ability.range.max > 0)) {
        // The circle's range is set only when it is created, so a changed primary ability forces
        // the old circle to be destroyed and rebuilt.
        if (activeAbility != null && ability != activeAbility && RangeRadius != null) {
          Destroy(RangeRadius.gameObject);
          RangeRadius = null;
        }
        activeAbility = ability;
        WorldEditor editor = Entity.World.FindComponent<WorldEditor>();
        // True for a building with variants before the battle stage has started; the circle stays
        // hidden then, even when selected.
        bool editing = Entity.TemplateAsBuilding != null && Entity.TemplateAsBuilding.variants.Length > 0 && this.Entity.World.BattleDirector != null && this.Entity.World.BattleDirector.Stage == BattleDirectorStage.NotStarted;
        // Show range radius on a selected entity, or for all in edit mode.
        if ((Selectable.Selected || (editor != null && editor.EditMode && editor.ShowEditModeInfo)) && !editing) {
          if (RangeRadius == null) {
            RangeRadius = RangeRadiusView.Create(transform);
            if (RangeRadius) {
              RangeRadius.SetRange(ability.range.min, ability.range.max);
            }
          }
        }
        else if (RangeRadius != null) {
          Destroy(RangeRadius.gameObject);
          RangeRadius = null;
        }
      }
    }
  }

  public void LateUpdate() {
    // Check for state of moving object. 
    if (movingSecs > 0) {
      movingSecs += Time.deltaTime;

      // The first check after a start compares against wasValid = true, so OnMovingInValid is the
      // first message if the spot is invalid.
      var valid = Selectable.IsValid();
      if (valid != wasValid) {
        wasValid = valid;
        if (valid) {
          SendMessage("OnMovingValid", SendMessageOptions.DontRequireReceiver);
        } else {
          SendMessage("OnMovingInValid", SendMessageOptions.DontRequireReceiver);
        }
      }
    }
    // Keeps the selection ring on the ground plane and the range circle just above it at y 0.1,
    // whatever height the entity is at; the circle is adjusted only while the ring exists.
    if(SelectionEffect){
      var p = SelectionEffect.transform.position;
      p.y = 0.0f;
      SelectionEffect.transform.position = p;
      if(RangeRadius){
      	p = RangeRadius.transform.position;
        p.y = 0.1f;
      	RangeRadius.transform.position = p;
      }
    }

  }

  public void DoBounceAnimation(){
    // Target scale is the global building scale times the building's render scale, e.g. 1.0 × 1.5
    // = 1.5; non-buildings use the global value alone. The returned sequence is kept so OnRelease
    // can kill it.
    float scaleFactor = GameFeatures.Instance.View_BuildingScale;
    if(Entity != null && Entity.TemplateAsBuilding != null){
      scaleFactor *= Entity.TemplateAsBuilding.renderScale;
    }
    bounceSeq = TileViewUtils.DoBounceAnimation(transform, bounceSeq, 1.2f, 0.3f, scaleFactor);
  }

  void HandleSelectionChanged(EntitySelectable selectable, bool selected) {
    // Unity's overloaded bool check is false once the component is destroyed, so an event still
    // arriving here means the handlers were never removed.
    if (!this)
    {
      Logger.Warn("Selectable view was destroyed but not cleaned up");
      return;
    }
    if (selected)
    {
      if (!SelectionEffect)
      {
        SelectionEffect = ResourceLoader.Instance.LoadInto(transform, Config.WorldConfig.selectionEffect, Vector3.zero);
        // Ring size starts at the physical radius, and buildings use 0.35 of their larger side if
        // that is bigger. Example: a 4×2 building with radius 1 gives max(1.4, 1) = 1.4, scaled to
        // 1.4 × 3 = 4.2; a troop of radius 0.3 is raised to the 0.5 floor, giving 1.5.
        float effectScale = EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template);
        BuildingTemplate building = Entity.TemplateAsBuilding;
        if (building != null)
        {
          float rad = Mathf.Max(building.width, building.height);
          effectScale = Mathf.Max(rad * 0.35f, effectScale);
        }
        if (SelectionEffect)
        {
          SelectionEffect.transform.localScale = Vector3.one * Mathf.Max(0.5f, effectScale) * 3f;
        }
      }

      if(selectable.Placeholder && !placeholderEffect){
        placeholderEffect = ResourceLoader.Instance.LoadInto(transform, Config.WorldConfig.buyPlacementOverlay, Vector3.zero);
        if(placeholderEffect){
          placeholderEffect.transform.localScale = Vector3.one * EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template) * 4f;
          // Tooltip sits 2 units above the overlay and destroys itself after 3 seconds; the
          // overlay itself stays until deselection.
          FloatingTooltipOverlay foverlay = FloatingTooltipOverlay.Show(placeholderEffect.transform, Lang.Tran("tt-drag-to-move", "Drag to move"));
          if(foverlay){
            foverlay.Offset = new Vector3(0, 2, 0);
            Destroy(foverlay.gameObject, 3);
          }
        }
      }

      var editor = Entity.World.Editor;
      // No bounce in edit mode unless multi-select is on.
      if (editor == null || !editor.EditMode || editor.MultiSelectMode) {
        DoBounceAnimation();
      }
      Logger.DebugCh("UI", "Selected " + Entity, gameObject);
      // The obstacle overlay applies only to non-movable entities: it is shown in edit mode for
      // non-shuttles, and otherwise an existing one is destroyed.
      if(!Selectable.Movable) {
        if (editor != null && editor.EditMode && !Selectable.Building.IsShuttle()) {
          if (ObstacleUI == null) {
            ObstacleUI = ObstacleOverlayUI.Create(Selectable.Entity);
          }
        }
        else if(ObstacleUI){
          UnityEngine.Object.Destroy(ObstacleUI.gameObject);
        }
      }
      SendMessage("OnSelected", SendMessageOptions.DontRequireReceiver);
    }
    else
    {
      // The range circle is not removed here; FixedUpdate drops it on its next tick once Selected
      // is false.
      if (SelectionEffect)
      {
        Destroy(SelectionEffect);
        SelectionEffect = null;
      }
      if(ObstacleUI){
        Destroy(ObstacleUI.gameObject);
      }
      if (placeholderEffect)
      {
        Destroy(placeholderEffect);
        placeholderEffect = null;
      }
      SendMessage("OnDeselected", SendMessageOptions.DontRequireReceiver);
    }
  }

  void RemoveEffects() {
    if (SelectionEffect)
    {
      Destroy(SelectionEffect);
      SelectionEffect = null;
    }
    if (RangeRadius)
    {
      Destroy(RangeRadius.gameObject);
      RangeRadius = null;
    }
    if (ObstacleUI)
    {
      Destroy(ObstacleUI.gameObject);
      ObstacleUI = null;
    }
    if (placeholderEffect)
    {
      Destroy(placeholderEffect);
      placeholderEffect = null;
    }
  }

  void HandleStartedMoving(EntitySelectable obj) {
    // Any small positive value starts the timer in LateUpdate, and validity is assumed until the
    // first check says otherwise.
    movingSecs = 0.01f;
    wasValid = true;
    SendMessage("OnStartedMoving", SendMessageOptions.DontRequireReceiver);
  }

  void HandleCancelledMoving(EntitySelectable obj){
    movingSecs = 0;
    SendMessage("OnCancelledMoving", SendMessageOptions.DontRequireReceiver);
  }

  void HandleFinishedMoving(EntitySelectable obj, Vector3 previousPosition) {
    // Moves of 0.25 s or less spawn no effect; a longer one spawns it unparented at the entity's
    // view position, scaled to twice its physical radius.
    if (movingSecs > 0.25f)
    {
      var effect = ResourceLoader.Instance.LoadInto(null, Config.WorldConfig.moveEffect, Entity.ViewPosition);
      if (effect)
      {
        effect.transform.localScale = Vector3.one * EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template) * 2f;
      }
    }
    movingSecs = 0;

    SendMessage("OnFinishedMoving", SendMessageOptions.DontRequireReceiver);
  }
}
