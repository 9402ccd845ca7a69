/*
 * Shows an entity's battle status: overlay effects and their sounds, health and mana bars, and a
 * highlight when the UI marks it as targeted or targetable. When Display_BattleEffects is on,
 * OnInit subscribes to the entity's effect and status events and replays effects already present,
 * while the mana display source is wired in every case. Overlays are tracked per effect template,
 * and bars are created lazily on the first health or mana update. OnKilled tears down overlays and
 * bars, and OnRelease also stops effect sounds, unsubscribes and detaches the mana source.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityStatusView : ViewComponent {
  /// <summary>
  /// One overlay object per effect template, so two active effects with the same template share one
  /// overlay.
  /// </summary>
  Dictionary<EffectTemplate, GameObject> overlaysByEffect = new Dictionary<EffectTemplate, GameObject>();
  HealthBar healthBar;
  HealthBar manaBar;
  ManaDisplayable manaDisplayable;
  TargetedOverlay targetedOverlay;
  /// <summary>
  /// Mode last received, used to decide whether the existing overlay has to be replaced.
  /// </summary>
  EntityStatus.HighlightMode currentTargetMode;

  public EntityStatusView() {
  }

  public override void OnInit() {
    base.OnInit();

    if (GameFeatures.Instance.Display_BattleEffects) {
      Entity.Effects.EffectAdded += HandleEffectAdded;
      Entity.Effects.EffectRemoved += HandleEffectRemoved;
      Entity.Status.ManaDisplayDelegateChanged += UpdateManaDisplayDelegate;
      Entity.Status.TargetedFromUIChanged += HandleTargetedFromUIChanged;
      Entity.Status.HealthChanged += HandleHealthChanged;
      foreach (var e in Entity.Effects.List) {
        HandleEffectAdded(Entity.Effects, e);
      }

      // Troops can get a health bar at once, before any damage, when the health bar features are
      // on, a battle setup exists and the troop has positive hp.
      if(GameFeatures.Instance.Battle_HealthBar && Entity.TemplateAsTroop != null && GameFeatures.Instance.UI_HealthBarAlwaysForTroops && Entity.World.BattleSetup != null && Entity.TemplateAsTroop.hp > 0){
        CreateHealthBar();
      }
    }
    // Runs even when battle effects are off, so the mana bar still follows the current display
    // source.
    UpdateManaDisplayDelegate(Entity.Status.ManaDisplay);
  }

  void HandleEffectAdded(EntityEffects status, EntityEffect effect) {
    // Skips work once the component is destroyed but its subscription is still live.
    if(!this){
      return;
    }

    var template = effect.EffectTemplate;
    if (template == null) {
      return;
    }
    if (!overlaysByEffect.ContainsKey(template)) {
      UnityAsset overlay = null;
      // A feedback group takes precedence: its vfx is picked by the entity's feedback layer, and
      // if nothing matches, template.overlay is not used instead.
      if (template.feedbackGroup != null) {
        var targetLayer = EntityTemplateCommonUtils.GetFeedbackLayer(status.Template);
        if (targetLayer != null) {
          var feedback = ArrayUtils.Find(template.feedbackGroup.feedbacks, (a) => a.feedbackLayer == targetLayer);
          if (feedback != null && feedback.vfx != null) {
            overlay = feedback.vfx;
          }
        }
      } else if (template.overlay != null) {
        overlay = template.overlay;
      }

      if (overlay != null) {
        var model = EntityModelFactory.Instance.GetModelForAsset(overlay, transform.position, true);
        if (model != null) {
          var go = model.gameObject;
          overlaysByEffect[template] = go;
          Attachment.AttachTo(go, transform);
        }
      }
    }
    // The sound is posted for every added effect, even when its template already has an overlay.
    if (!string.IsNullOrEmpty(template.soundKey)) {
      Sound.PostEvent(template.soundKey, gameObject, false);
    }
  }

  void HandleEffectRemoved(EntityEffects status, EntityEffect effect) {
    if(!this){
      return;
    }

    var template = effect.EffectTemplate;
    if (template == null) {
      return;
    }
    if (overlaysByEffect.ContainsKey(template)) {
      RemoveEffectOverlay(overlaysByEffect[template]);
      overlaysByEffect.Remove(template);
    }
    // The sound is stopped by the template's key on this game object.
    StopEffectSound(effect);
  }

  void StopEffectSound(EntityEffect effect) {
    if (effect != null && effect.EffectTemplate != null && !string.IsNullOrEmpty(effect.EffectTemplate.soundKey)) {
      Sound.PostStopEvent(effect.EffectTemplate.soundKey, gameObject);
    }
  }

  void RemoveAllEffectOverlays() {
    foreach (var go in overlaysByEffect.Values) {
      RemoveEffectOverlay(go);
    }
    // Clearing after the fades lets later effects with the same templates create fresh overlays.
    overlaysByEffect.Clear();
  }

  void RemoveEffectOverlay(GameObject go) {
    VFXFadeOut.FadeOrDestroy(go);
  }

  void HandleHealthChanged(EntityStatus status) {
    if (this) {
      UpdateHealth();
    }
  }

  void UpdateManaDisplayDelegate(ManaDisplayable display) {
    if(!this){
      return;
    }
    if (manaDisplayable != null) {
      manaDisplayable.ManaChanged -= HandleManaChanged;
    }
    manaDisplayable = display;
    if (manaDisplayable != null) {
      manaDisplayable.ManaChanged += HandleManaChanged;
      // Updates at once only if a mana bar exists or the new source has mana, so a source starting
      // at zero adds no bar until its mana changes.
      if (manaBar || manaDisplayable.Mana > 0) {
        HandleManaChanged();
      }
    }
    else if (manaBar) {
      Destroy(manaBar.gameObject);
      manaBar = null;
    }
  }

  void HandleManaChanged() {
    if(!this){
      return;
    }
    UpdateMana();
  }

  float GetHealthBarSize(){
    // Size starts at 1, or the troop view's healthBarSize when available, and is finally
    // multiplied by the global UI_HealthBarScale.
    float baseValue = 1.0f;
    if(Entity.Template is TroopTemplate){
      var view = TroopUtils.GetView(Entity.TemplateAsTroop);
      if(view != null){
        baseValue = view.healthBarSize;
      }
      if (GameFeatures.Instance.UI_HealthBarDecreaseWithMaxHP) {
        // Scales a troop by its hp relative to all troops in the attacker's shuttle. Example: hp
        // from 100 to 500, this troop 300, minimum scale 0.6: InverseLerp gives 0.5 and Lerp gives
        // 0.8. InverseLerp clamps to 0..1 and returns 0 when min equals max, so equal-hp troops
        // get the minimum scale.
        int maxHP = 0;
        int minHP = int.MaxValue;
        WorldAttackerState attackerState = Entity.World.AttackerState;
        if (attackerState != null && attackerState.Shuttle != null) {
          List<TroopTemplate> allTroops = attackerState.Shuttle.GetTroops();
          foreach (TroopTemplate troop in allTroops) {
            maxHP = Mathf.Max(maxHP, troop.hp);
            minHP = Mathf.Min(minHP, troop.hp);
          }
        }
        // maxHP stays 0 when there is no shuttle or it holds no troops, which leaves the size
        // unscaled.
        if (maxHP > 0) {
          float percentage = Mathf.InverseLerp(minHP, maxHP, Entity.TemplateAsTroop.hp);
          float scale = Mathf.Lerp(GameFeatures.Instance.UI_HealthBarMinHPScale, 1f, percentage);
          baseValue *= scale;
        }
      }
    }
    return baseValue * GameFeatures.Instance.UI_HealthBarScale;
  }

  float GetHealthBarOffset(float difference = 0f){
    // Non-troops sit at 2.1 plus difference. Troops get 5.2 plus difference unless their view has
    // a nonzero scaleFactor, which replaces the value with healthBarOffset + difference /
    // scaleFactor; e.g. difference -0.225 and scaleFactor 0.5 give healthBarOffset - 0.45.
    float baseOffsetY = 2.1f + difference;
    if(Entity.Template is TroopTemplate){
      //Offset manually keep the HP Bar in position
      baseOffsetY += 3.1f;
      var view = TroopUtils.GetView(Entity.TemplateAsTroop);
      if(view != null && view.scaleFactor != 0.0f){
        baseOffsetY = view.healthBarOffset + difference/view.scaleFactor;
      }
    }
    return baseOffsetY;
  }

  void UpdateHealth() {
    // The bar is created on the first health change when the feature is on.
    if (!healthBar && GameFeatures.Instance.Battle_HealthBar) {
      CreateHealthBar();
    }
    if (healthBar) {
      float healthRatio = Entity.Status.HealthRatio;
      healthBar.Set(healthRatio);
    }
  }

  void CreateHealthBar(){
    healthBar = HealthBar.Create(transform, GetHealthBarOffset());
    if(Entity.Template is TroopTemplate){
      var view = TroopUtils.GetView(Entity.TemplateAsTroop);
      if(view != null){
        // Each axis is divided by the view's scaleFactor, and the x axis also carries
        // GetHealthBarSize.
        healthBar.transform.localScale = new Vector3(GetHealthBarSize() / view.scaleFactor, 1f/ view.scaleFactor, 1f/ view.scaleFactor);
      }
    }
    // Bars of entities not owned by the user player get enemy styling.
    if (healthBar && !Entity.Owner.IsUserPlayer()) {
      healthBar.SetEnemy();
    }
  }

  void UpdateMana() {
    if(manaDisplayable == null){
      return;
    }
    if (!manaBar && GameFeatures.Instance.Battle_HealthBar) {
      // The mana bar sits 0.225 below the health bar and is scaled by GetHealthBarSize on x only;
      // UpdateHealth is called so the health bar appears alongside it.
      manaBar = HealthBar.Create(transform, GetHealthBarOffset(-0.225f));
      manaBar.transform.localScale = new Vector3(GetHealthBarSize(), 1, 1);
      manaBar.SetMana();
      UpdateHealth();
    }
    if (manaBar) {
      var maxMana = manaDisplayable.MaxMana;
      // A non-positive max mana leaves the bar unchanged rather than dividing by it.
      if (maxMana > 0) {
        var manaRatio = manaDisplayable.Mana / maxMana;
        manaBar.Set(manaRatio);
        // A ratio of 1 or more switches the bar to its full style.
        if(manaRatio >= 1){
          manaBar.SetManaFull();
        }
      }
    }
  }
  void HandleTargetedFromUIChanged(TileEntity entity, EntityStatus.HighlightMode targetMode, EntityStatus.HighlightTargeter targeter) {
    if (!this) {
      return;
    }
    switch (targetMode) {
      case EntityStatus.HighlightMode.Targeted:
      case EntityStatus.HighlightMode.Targetable:
        Vector3 offset;
        // Troops get an overlay lifted by the physical radius of this view's entity, and other
        // entities use no offset; buildings pass their width, and everything else passes 1.
        int width = 1;
        if(entity.Template is TroopTemplate){
          offset = new Vector3(1f, 2f + EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template), -1f);
        }
        else{
          offset = Vector3.zero;
          if(entity.Template is BuildingTemplate){
            width = (entity.Template as BuildingTemplate).width;
          }
        }

        // A mode change replaces the overlay, while a repeat of the same mode keeps the existing
        // one, so its offset and width are not refreshed.
        if (targetedOverlay && targetMode != currentTargetMode) {
          targetedOverlay.Hide();
          targetedOverlay = null;
        }
        if (!targetedOverlay) {
          switch (targetMode) {
            case EntityStatus.HighlightMode.Targeted:
              targetedOverlay = TargetedOverlay.CreateForTargeted(transform, offset, width, targeter == EntityStatus.HighlightTargeter.Troop);
              break;
            case EntityStatus.HighlightMode.Targetable:
              targetedOverlay = TargetedOverlay.CreateForTargetable(transform, offset, width, targeter == EntityStatus.HighlightTargeter.Troop);
              break;
          }
        }
        break;
      // Any other mode hides the overlay.
      default:
        if (targetedOverlay) {
          targetedOverlay.Hide();
          targetedOverlay = null;
        }
        break;
    }
    currentTargetMode = targetMode;
  }

  public override void OnKilled() {
    base.OnKilled();
    // Overlays and bars go on death, but event subscriptions stay until OnRelease.
    RemoveAllEffectOverlays();
    if (healthBar) {
      Destroy(healthBar.gameObject);
      healthBar = null;
    }
    if (manaBar) {
      Destroy(manaBar.gameObject);
      manaBar = null;
    }
  }

  public override void OnRelease() {
    base.OnRelease();
    RemoveAllEffectOverlays();
    if(Entity != null){
      // Sounds of effects still active are stopped here, since no removal events arrive once the
      // handlers are removed below.
      foreach (var e in Entity.Effects.List) {
        StopEffectSound(e);
      }

      Entity.Effects.EffectAdded -= HandleEffectAdded;
      Entity.Effects.EffectRemoved -= HandleEffectRemoved;
      Entity.Status.ManaDisplayDelegateChanged -= UpdateManaDisplayDelegate;
      Entity.Status.HealthChanged -= HandleHealthChanged;
      Entity.Status.TargetedFromUIChanged -= HandleTargetedFromUIChanged;
    }
    // Detaches from the mana source's ManaChanged and removes the mana bar.
    UpdateManaDisplayDelegate(null);
  }
}
