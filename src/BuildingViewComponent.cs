/*
 * Drives the scene visuals of a building entity. It picks which child sub-view to show for the
 * entity's variant and keeps the transform in step with the entity's position. It also layers
 * effect objects for construction, damage, repair, upgrade availability and destruction. OnInit
 * subscribes handlers to world, entity, building, status, session and battle-director events, and
 * OnRelease unsubscribes them and tears effects down, so the two must stay paired. OnUpdate ticks
 * the enabled sub-views, then either fades the repair effect on canvas worlds or decays the damage
 * shake elsewhere.
 */
using System;
using System.Collections;
using UnityEngine;
using com.torvinex.wolf.config;

public class BuildingViewComponent : ViewComponent
{
	private static readonly Color PlaceholderColor = new Color(1f, 1f, 0.5f, 1f);
	/// <summary>
	/// Fallback sub-view, used when the entity has no variant, has its first variant, or has a
	/// variant whose view name matches no entry in SubViews.
	/// </summary>
	public BuildingSubViewComponent MainSubView;
	public BuildingSubViewComponent[] SubViews;

	private GameObject constructionEffect;
	private GameObject damagedEffect;
	private BuildingUpgradeOverlay upgradeEffect;

	/// <summary>
	/// Created only when the world setup shows UI overlays. It is destroyed when work finishes or
	/// the view is released.
	/// </summary>
	private UnderconstructionOverlay constructionUI;
	private BuildingTemplate template;
	private Vector3 lastPosition;

	/// <summary>
	/// Animation names played on the active sub-view: Hidden before a battle starts, Deploy when it
	/// starts.
	/// </summary>
	private const string VARIANT_HIDDEN = "Hidden";
	private const string VARIANT_DEPLOY = "Deploy";

	// 0 = none, 1 = low, 2 = high
	private int damagedRatioIndex;

	/// <summary>
	/// Filled together by TrySpawnRepairOverlay; UpdateRepairEffect drives the sprites' alpha and
	/// the materials' intensity every frame.
	/// </summary>
	private GameObject repairingEffect;
	private SpriteRenderer[] repairingSprites;
	private Material[] repairingMaterials;
	/// <summary>
	/// Cached in OnInit; chooses between the repair fade and the damage shake in OnUpdate.
	/// </summary>
	private bool isOnCanvas;

	private static Material normalMaterial;
	private static Material basePlateMaterial;

	/// <summary>
	/// The one sub-view that RefreshSubView leaves active; it receives pause changes and the battle
	/// animations.
	/// </summary>
	public BuildingSubViewComponent ActiveSubView { get; private set; }

	/// <summary>
	/// When no sub-views are assigned, collects them from this object and its children. If there
	/// are none, adds one to this object, so SubViews ends up with at least one entry, and the
	/// first becomes the main view.
	/// </summary>
	private void Awake()
	{
		if (SubViews == null || SubViews.Length == 0) {
			SubViews = GetComponentsInChildren<BuildingSubViewComponent>();
			if (SubViews.Length == 0) {
				SubViews = new BuildingSubViewComponent[] { gameObject.AddComponent<BuildingSubViewComponent>() };
			}
		}
		if (MainSubView == null && SubViews != null && SubViews.Length > 0) {
			MainSubView = SubViews[0];
		}

		ActiveSubView = MainSubView;
	}

	/// <summary>
	/// HealthChanged handler on canvas worlds, also called once from OnInit. The `this` check skips
	/// a destroyed component. A repair effect spawns only below 99% health, with max health above
	/// 0.1, and when none exists yet.
	/// </summary>
	private void TrySpawnRepairOverlay(EntityStatus status)
	{
		// Don't spawn the effect if the entity has too low max health
		if (this && Entity != null && Entity.Status.HealthRatio < 0.99f && Entity.Status.MaxHealth > 0.1f && repairingEffect == null) {
			if (Entity.TemplateAsBuilding.fxGroup != null && Entity.TemplateAsBuilding.fxGroup.repairing != null) {
                var obj = ResourceLoader.Instance.Load(Entity.TemplateAsBuilding.fxGroup.repairing);
				var prefab = obj as GameObject;

				if (prefab != null)
				{
					repairingEffect = Instantiate( prefab, transform.position, Quaternion.identity ) as GameObject;
					
					if (repairingEffect != null) 
					{
						repairingEffect.transform.parent = transform;
						
						// The destroyed overlay is parented under the repair effect, so it goes
						// away when UpdateRepairEffect destroys that effect.
						var destroyedEffect = CreateDestroyedOverlay();
						if (destroyedEffect != null) 
						{
							destroyedEffect.transform.parent = repairingEffect.transform;
						}
						repairingSprites = repairingEffect.GetComponentsInChildren<SpriteRenderer>();
						
						var pss = repairingEffect.GetComponentsInChildren<ParticleSystem>();
						// Renderer.material returns a per-renderer material instance, so the
						// keyword and the later _Intensity changes touch only these particles.
						repairingMaterials = Array.ConvertAll( pss, ( ParticleSystem ps ) => {
								var mat = ps.GetComponent<Renderer>().material;
								mat.EnableKeyword("INTENSITY_ON");
								return mat;
							});
					}
				}
			}
			
			// Runs whenever the outer guard passes, even if no repair prefab is configured or it
			// failed to load.
			RepairingOverlay.Create(Entity);
		}
	}

	/// <summary>
	/// Order matters. Sub-views get the entity before RefreshSubView, and template is set before
	/// Populate, which reads it through GetBaseplateConfig. Health and context events are used only
	/// on canvas worlds, and battle stages only for multi-variant buildings with a director.
	/// </summary>
	public override void OnInit()
	{
		base.OnInit();
		
		if (Entity != null) {
			Entity.World.PauseChanged += this.HandlePauseChanged;
			Entity.Position.Moved += this.EntityMoved;
			Entity.OnVariantChanged += this.HandleVariantChange;
			transform.position = Entity.ViewPosition;
			MainSubView.Entity = Entity;
			if (SubViews != null) {
				for (var i = 0; i < SubViews.Length; i++) {
					SubViews[i].Entity = Entity;
				}
			}
			
			isOnCanvas = Entity.World.Setup is CanvasWorldSetup;
			
			RefreshSubView();
			template = Entity.TemplateAsBuilding;
			Populate();

			if (Entity.Building != null) {
				EntityBuilding b = Entity.Building;
				b.WorkStarted += this.HandleWorkStarted;
				b.WorkFinished += this.HandleWorkFinished;
				// A building already mid-work when the view appears gets its construction effects
				// immediately.
				if (b.WorkInProgress) {
					SetUpgradingOrBuilding();
				}

				if (Entity.World.Setup is CanvasWorldSetup) {
					Entity.Status.HealthChanged += this.TrySpawnRepairOverlay;
					TrySpawnRepairOverlay(Entity.Status);
		
					Session.Instance.Context.Evaluated += this.HandleContextEvaluated;
				} else if (Entity.World.BattleDirector != null && HasVariants()) {
					Entity.World.BattleDirector.StageChanged += this.BattleStageChanged;
				}
			}

			if (Entity.Status != null) {
				Entity.Status.ReceivedAttack += this.HandleReceivedAttack;
			}
		}
		
		// Falls back to Camera.main when there is no current world view.
		FaceToCamera(!WorldView.Current ? Camera.main : WorldView.Current.Camera.theCamera);
		name = ConfigUtils.GetId(Entity.Template);

		BatchingUtils.TakeParticleSystemsToForeground(this.gameObject);
		
		if (Entity != null && Entity.TemplateAsBuilding != null && Entity.TemplateAsBuilding.randomRotationFactor != 0) {
			DoRandomRotation((int)Entity.TemplateAsBuilding.randomRotationFactor);
		}
		
		// Uniform scale is the global building scale times the template's renderScale; for example
		// 1.2 × 0.5 gives 0.6. It is applied after Populate, so any baseplate's inverse scale was
		// computed from the earlier localScale.x.
		float s = GameFeatures.Instance.View_BuildingScale;
		if (Entity != null && Entity.TemplateAsBuilding != null) {
			s *= Entity.TemplateAsBuilding.renderScale;
		}
		transform.localScale = Vector3.one * s;
	}

	/// <summary>
	/// Yaw in degrees is the entity's view random number times the factor; a number of 0.5 with
	/// factor 90 gives 45°.
	/// </summary>
	private void DoRandomRotation(int randomRotationFactor) {
		if (Entity != null) {
			var randomNumber = Entity.GetSingleDeterministicRandomNumberForView();
			randomNumber *= randomRotationFactor;
			transform.localRotation = Quaternion.Euler(0, randomNumber, 0);
		}
	}
	
	/// <summary>
	/// Reactivates the sub-view that RefreshSubView may have hidden before the battle, then plays
	/// Deploy once.
	/// </summary>
	private void BattleStageChanged(BattleDirectorStage stage)
	{
		if (stage == BattleDirectorStage.Started) {
			ActiveSubView.gameObject.SetActive(true);
			ActiveSubView.PlayAnimation(VARIANT_DEPLOY, WrapMode.Once, false);
		}
	}
	
	private bool HasVariants() {
		return SubViews != null && SubViews.Length > 1;
	}

	/// <summary>
	/// Deactivates the current sub-view and chooses the next one. For a variant other than the
	/// first, it takes the sub-view whose GameObject name equals the variant's viewName, or its
	/// name when viewName is empty, ignoring case; with no match it uses the main view. If SubViews
	/// is null, the previous sub-view is reactivated.
	/// </summary>
	private void RefreshSubView()
	{
		if (ActiveSubView != null) {
			ActiveSubView.gameObject.SetActive(false);
		}

		if (Entity.Variant == null || Entity.Variant == Entity.TemplateAsBuilding.variants[0]) {
			ActiveSubView = MainSubView;
		}
		else {
			if (SubViews != null) {
				var variantViewName = !string.IsNullOrEmpty(Entity.Variant.viewName) ? Entity.Variant.viewName : Entity.Variant.name;
				BuildingSubViewComponent sv = Array.Find(SubViews, a => string.Compare(a.name, variantViewName, StringComparison.InvariantCultureIgnoreCase) == 0);
				if (sv == null) {
					sv = MainSubView;
				}
				ActiveSubView = sv;
			}
		}
		ActiveSubView.gameObject.SetActive(true);
		
		// Before a battle starts, a multi-variant building plays Hidden; if that animation cannot
		// play, the object is hidden instead.
		if (HasVariants() && Entity.World.BattleDirector != null && Entity.World.BattleDirector.Stage == BattleDirectorStage.NotStarted) {
			if (! ActiveSubView.PlayAnimation(VARIANT_HIDDEN, WrapMode.Once, false)) {
				ActiveSubView.gameObject.SetActive(false);
			}
		}
	}

	private void HandleVariantChange(EntityVariantTemplate newVariant)
	{
		RefreshSubView();
	}

	/// <summary>
	/// Sets up the view for a portrait from a template alone. Populate adds a baseplate only when
	/// an entity is attached. It hides the emblem renderer, mesh renderers using the light shader
	/// named in the check, and all particle renderers, then applies the upgrade path's portrait
	/// offset and rotation.
	/// </summary>
	public void PrepareForPortrait(BuildingTemplate building)
	{
		template = building;
		Populate();
		EmblemSymbol e = GetComponentInChildren<EmblemSymbol>();
		if (e && e.GetComponent<Renderer>()) {
			e.GetComponent<Renderer>().enabled = false;
		}

		var meshRenderers = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in meshRenderers) {
			if (mr && mr.material && mr.material.shader && mr.material.shader.name == "TorviNex/Light") {
				mr.enabled = false;
			}
		}

		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		foreach (var particleSystem in particleSystems) {
			particleSystem.GetComponent<Renderer>().enabled = false;
		}
		
		if (template != null && template.buildingUpgradePath != null) {
			gameObject.transform.localPosition = gameObject.transform.localPosition + new Vector3(0, template.buildingUpgradePath.ui3DPortraitVerticalOffset, 0);
			gameObject.transform.localRotation = gameObject.transform.localRotation * Quaternion.Euler(0, template.buildingUpgradePath.ui3DPortraitRotation, 0);
		}

	}

	public void PrepareFor3DPortrait(BuildingTemplate template)
	{
		PrepareForPortrait(template);
	}
	
	public void FaceToCamera(Camera cam)
	{
	}

	/// <summary>
	/// Mirrors OnInit's subscriptions. Session may already be gone, so it is checked first, and
	/// removing a handler that was never added is a no-op. damagedRatioIndex is reset so the next
	/// OnInit starts at tier 0. Rotation is reset only if a shake was running.
	/// </summary>
	public override void OnRelease()
	{
		if (Entity != null) {
			Entity.World.PauseChanged -= this.HandlePauseChanged;
			Entity.OnVariantChanged -= this.HandleVariantChange;
			Entity.Position.Moved -= this.EntityMoved;
			if (Entity.Building != null) {
				EntityBuilding b = Entity.Building;
				b.WorkStarted -= this.HandleWorkStarted;
				b.WorkFinished -= this.HandleWorkFinished;
				if (Entity.World.Setup is CanvasWorldSetup) {
					Entity.Status.HealthChanged -= this.TrySpawnRepairOverlay;
					if(Session.Exists)
						Session.Instance.Context.Evaluated -= this.HandleContextEvaluated;
				}
				if (Entity.World.BattleDirector != null) {
					Entity.World.BattleDirector.StageChanged -= this.BattleStageChanged;
				}
			}
			if (Entity.Status != null) {
				Entity.Status.ReceivedAttack -= this.HandleReceivedAttack;
			}
		}

		KillOverlayEffect(damagedEffect);
		damagedEffect = null;
		damagedRatioIndex = 0;
		KillOverlayEffect(constructionEffect);
		constructionEffect = null;
		if (constructionUI) {
			Destroy(constructionUI.gameObject);
		}
		constructionUI = null;
		if (shakeTime > 0f) {
			shakeTime = 0f;
			transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Only positive damage spawns hit effects, and only when the VFX filter and the battle-effects
	/// setting allow. Shake is applied independently of both.
	/// </summary>
	private void HandleReceivedAttack(EntityStatus status, AttackData attackData)
	{
		if (attackData.Damage > 0f) {
			if (WorldViewFilter.TryTrigger(WorldVFXType.Attacked, 10) && GameFeatures.Instance.Display_BattleEffects) {
				// anti-spam: certain battle configs seem to sometimes flood us with hits quickly
				float now = Time.time;
				// lastOnDamageTime is updated only for hits that are shown. For hits arriving
				// every 0.15 s, one shown at 0.3 s means 0.45 is skipped and 0.6 is shown, so
				// every other hit appears.
				if (now - lastOnDamageTime <= 0.2f) {
					return;
				}
				lastOnDamageTime = now;

				var asset = template.fxGroup == null || template.fxGroup.onDamage == null ? Config.Shared.globals.buildingDamage : template.fxGroup.onDamage;
				CreateOverlayEffect(asset);

				float healthRatio = Entity.Status.HealthRatio;

				// 0 = nothing
				// 1 = low
				// 2 = high
				int newDamagedRatioIndex;
				// Tiers: health ratio 0.75 or above gives 0, from 0.25 up to 0.75 gives 1, below
				// 0.25 gives 2. For example 0.3 gives 1 and 0.1 gives 2.
				if( healthRatio < 0.75f ) {
					newDamagedRatioIndex = healthRatio >= 0.25f ? 1 : 2;
				}
				else {
					newDamagedRatioIndex = 0;
				}

				// The damaged effect is replaced only when the tier changes, so repeated hits in
				// one tier keep the same effect.
				if( damagedRatioIndex != newDamagedRatioIndex ) {
					damagedRatioIndex = newDamagedRatioIndex;

					KillOverlayEffect( damagedEffect );
					damagedEffect = null;

					if( template.fxGroup != null ) {
						if( damagedRatioIndex == 1 ) {
							damagedEffect = CreateOverlayEffect( template.fxGroup.damagedLow );
						}
						else if( damagedRatioIndex == 2 ) {
							damagedEffect = CreateOverlayEffect( template.fxGroup.damagedHigh );
						}
					}
				}
			}
		}

		if (attackData.Shake > 0f) {
			DoDamageShake(attackData.Shake);
		}
	}

	/// <summary>
	/// The default position is this building's localPosition. Non-pooled models are moved under
	/// this building's parent, the space that localPosition is expressed in, while pooled ones are
	/// left where the factory put them. Returns null when the asset is null or no model comes back.
	/// </summary>
	private GameObject CreateOverlayEffect(UnityAsset asset, Vector3? pos = null)
	{
		if (asset != null) {
			if (pos == null) {
				pos = transform.localPosition;
			}
			Model em = EntityModelFactory.Instance.GetModelForAsset(asset, pos.Value, true);

			if (em) {
				if (em.GetComponent<PooledObject>() == null) {
					em.transform.parent = transform.parent;
				}
				return em.gameObject;
			}
		}
		return null;
	}
	
	private void KillOverlayEffect(GameObject go)
	{
		VFXFadeOut.FadeOrDestroy(go);
	}

	/// <summary>
	/// Unity's null check runs first, so a destroyed or missing behaviour is skipped.
	/// </summary>
	private void KillOverlayEffect(MonoBehaviour mo)
	{
		if (mo) {
			KillOverlayEffect(mo.gameObject);
		}
	}

	/// <summary>
	/// Pooled objects are parked offscreen after the delay instead of being destroyed. The target
	/// check skips objects destroyed in the meantime.
	/// </summary>
	private IEnumerator MoveOffscreenAfter(Transform target, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		if (target) {
			target.position = Constants.OFFSCREEN_LOCATION;
		}
	}

	/// <summary>
	/// Removes the construction, damaged and upgrade effects. With battle effects on, it adds the
	/// death sound, effect, shake and destroyed overlay. After BuildingDeathRemovalSeconds, both
	/// the overlay and this building are destroyed, or moved offscreen if pooled. With no overlay
	/// or a non-positive delay, the building stays in place.
	/// </summary>
	public override void OnKilled()
	{
		base.OnKilled();
		KillOverlayEffect(constructionEffect);
		KillOverlayEffect(damagedEffect);
		KillOverlayEffect(upgradeEffect);
		
		if (GameFeatures.Instance.Display_BattleEffects) {
			var t = template;
			
			if (t.type == BuildingType.Castle) {
				Sound.PostEvent( "castle_win" );
			}

			if( template.fxGroup != null && WorldView.Current ) {
				var asset = template.fxGroup.onDeath;
				if( asset != null ) {
					CreateOverlayEffect( asset );
				}
				var shakeScale = template.fxGroup.destroyedShake;
				if( shakeScale == ScreenShakeScale.AutoShake ) {
					// Auto shake applies only to buildings wider than 2 tiles and scales with
					// width: a width of 4 gives four times the base intensity and duration.
					var tileWidth = Entity.Position.TileWidth;
					if( tileWidth > 2 ) {
						var shakeScaleFactor = tileWidth;
						var shakeMagnitude = GameFeatures.Instance.Battle_BuildingDestroyShakeIntensity * shakeScaleFactor;
						var shakeTime = GameFeatures.Instance.Battle_BuildingDestroyShakeTime * shakeScaleFactor;
						if( shakeMagnitude > 0f && shakeTime > 0f ) {
							WorldView.Current.Camera.Shake( shakeMagnitude, shakeTime );
						}
					}
				}
				else {
					DoShake( shakeScale );
				}
			}
		
			var destroyedEffect = CreateDestroyedOverlay();
			if (destroyedEffect) {
				var seconds = WorldViewFilter.BuildingDeathRemovalSeconds;
				if (seconds > 0f) {
					if (destroyedEffect.GetComponent<PooledObject>() == null) {
						Destroy(destroyedEffect, seconds);
					}
					else {
						StartCoroutine(MoveOffscreenAfter(destroyedEffect.transform, seconds));
					}
					if (GetComponent<PooledObject>() == null) {
						Destroy(gameObject, seconds);
					}
					else {
						StartCoroutine(MoveOffscreenAfter(transform, seconds));
					}
				}
			}
		}
	}

	/// <summary>
	/// With a base of 0.1 intensity and 1 s, HighShake gives 0.8 for 3 s and MidShake gives 0.25
	/// for 2.5 s. Nothing happens if either value is not positive or there is no current world view
	/// camera.
	/// </summary>
	public static void DoShake(ScreenShakeScale shake)
	{
		if( shake == ScreenShakeScale.NoScreenShake ) {
			return;
		}
		var shakeMagnitude = GameFeatures.Instance.Battle_BuildingDestroyShakeIntensity;
		var shakeTime = GameFeatures.Instance.Battle_BuildingDestroyShakeTime;
		if( shake == ScreenShakeScale.HighShake ) {
			// HighShake gives 8× magnitude and 3× time; MidShake gives 2.5× both; any other value
			// except NoScreenShake uses the base values.
			shakeMagnitude *= 8f;
			shakeTime *= 3f;
		}
		else if( shake == ScreenShakeScale.MidShake ) {
			shakeMagnitude *= 2.5f;
			shakeTime *= 2.5f;
		}
		if( shakeMagnitude > 0f && shakeTime > 0f && WorldView.Current && WorldView.Current && WorldView.Current.Camera ) {
			WorldView.Current.Camera.Shake( shakeMagnitude, shakeTime );
		}
	}

	private GameObject CreateDestroyedOverlay()
	{
		// old way -- single asset
		var asset = template.fxGroup == null ? Config.Shared.globals.buildingDestroyed : template.fxGroup.destroyed;

		// new way, if there's a baseplate preset
		if( asset == null ) {
			var baseplate = GetBaseplateConfig();
			if( baseplate != null && baseplate.destroyedPrefab != null ) {
				asset = baseplate.destroyedPrefab;
			}
		}

		return CreateOverlayEffect(asset);
	}

	/// <summary>
	/// A non-null UpgradeTarget plays the build-started burst, and a null one plays the
	/// removal-start prefab; both then add the looping construction effect.
	/// </summary>
	private void SetUpgradingOrBuilding()
	{
		if (Entity.Building.UpgradeTarget != null) {
			CreateOverlayEffect( Config.Shared.globals.buildingStarted );
		}
		else {
			CreateOverlayEffect( Config.WorldConfig.buildingStartRemovePrefab );
		}
		AddConstructionEffect();
	}

	/// <summary>
	/// Creates the effect and the UI only once each. A faction-resolved template asset overrides
	/// the world default, even during removal. The in-progress sound is posted on every call.
	/// </summary>
	private void AddConstructionEffect()
	{
		if (!constructionEffect) {
			var workInProgress = FactionUtils.Resolve(Config.WorldConfig.construction, Entity.Owner.Faction);
			var asset = Entity.Building.UpgradeTarget == null ? Config.WorldConfig.buildingRemovingPrefab : workInProgress;

			if( template.fxGroup != null ) {
				var byFaction = FactionUtils.Resolve( template.fxGroup.construction, Entity.Owner.Faction );
				if( byFaction != null ) {
					asset = byFaction;
				}
			}

			if( asset != null ) {
				constructionEffect = ResourceLoader.Instance.LoadInto(transform, asset, Vector3.zero);
			}
		}

		if (!constructionUI && Entity.World.Setup.ShowUIOverlays) {
			constructionUI = UnderconstructionOverlay.Create(Entity);
		}
		
		Sound.PostEvent( "construction_inprogress", this.gameObject );
	}

	/// <summary>
	/// Work finishing within one second gets no start effects or sound. Removal tries remove_start
	/// and falls back to construction_start when that event is not posted.
	/// </summary>
	private void HandleWorkStarted( BuildingTemplate target )
	{
		if (Entity.Building.GetTimeRemainingToFinish().TotalSeconds > 1.0) {
			if( target != null ) {
				Sound.PostEvent( "construction_start" );
			}
			else {
				if( ! Sound.PostEvent( "remove_start" ) ) {
					Sound.PostEvent( "construction_start" );
				}
			}

			SetUpgradingOrBuilding();
		}
	}

	/// <summary>
	/// constructionUI is left pointing at the destroyed object. Unity's null check then treats it
	/// as false, so AddConstructionEffect can create a new one.
	/// </summary>
	private void HandleWorkFinished( BuildingTemplate target )
	{
		KillOverlayEffect( constructionEffect );
		constructionEffect = null;

		if( constructionUI ) {
			Destroy( constructionUI.gameObject );
		}

		Sound.PostStopEvent( "construction_inprogress", this.gameObject );
		if (target != null) {
			var asset = template.fxGroup == null || template.fxGroup.onConstructed == null ?  Config.Shared.globals.buildingFinished : template.fxGroup.onConstructed;
			CreateOverlayEffect(asset);
			Sound.PostEvent("construction_finish");
		}
		else {
			CreateOverlayEffect( Config.WorldConfig.buildingRemovedPrefab );
			if (!Sound.PostEvent("remove_finish")) {
				Sound.PostEvent("construction_finish");
			}
		}
	}

	private BuildingBaseplate GetBaseplateConfig()
	{
		if (template != null) {
			return template.baseplate;
		}
		return null;
	}

	/// <summary>
	/// Each call instantiates a new faction baseplate under this building, raised 0.01 along its
	/// own up axis. Its scale is the inverse of the building's current x scale: at 2 the baseplate
	/// gets 0.5, so its world scale stays 1.
	/// </summary>
	private void Populate()
	{
		if (Entity != null && GameFeatures.Instance.Display_BuildingBasePlates) {
			var baseplate = GetBaseplateConfig();
			if (baseplate != null) {
				var id = FactionUtils.ResolveId(baseplate.baseplateFactionPrefab, Entity.Owner.Faction);
				if (!String.IsNullOrEmpty(id)) {
					var prefab = ResourceLoader.Instance.Load(id) as GameObject;
					if (prefab != null) {
						GameObject go = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
						go.transform.parent = this.transform;
						go.transform.Translate(0, 0.01f, 0);
						go.transform.localScale = Vector3.one / transform.localScale.x;
					}
				}
			}
		}
	}

	private void EntityMoved(EntityPosition position)
	{
		transform.position = Entity.ViewPosition;
	}

	public override void OnUpdate()
	{
		if (Entity != null) {
			for (var i = 0; i < SubViews.Length; i++) {
				var subView = SubViews[i];
				if (subView != null && subView.enabled) {
					subView.OnUpdate();
				}
			}
			if (isOnCanvas) {
				UpdateRepairEffect();
			}
			else {
				UpdateShake( Time.deltaTime );
			}
		}
	}

	/// <summary>
	/// The inverse of health drives both alpha and intensity: at health 0.4 both are 0.6. At 0.99
	/// or above the effect is destroyed, and the field becomes Unity-null so TrySpawnRepairOverlay
	/// can spawn it again.
	/// </summary>
	private void UpdateRepairEffect()
	{
		if (repairingEffect != null) {
			float p = 1f - Entity.Status.HealthRatio;

			foreach (var renderer in repairingSprites) {
				if ( renderer != null ) {
					var c = renderer.color;
					c.a = p;
					renderer.color = c;
				}
			}
						
			foreach (var material in repairingMaterials) {
				material.SetFloat("_Intensity", p);
			}

			if (Entity.Status.HealthRatio >= 0.99f ) {
				Destroy(repairingEffect);
			}
		}
	}

	/// <summary>
	/// Every colour callback goes through SetColor, which stops any running blink.
	/// </summary>
	public void OnSelected()
	{
		if (Entity != null && Entity.Selectable != null && Entity.Selectable.Placeholder) {
			this.SetColor(PlaceholderColor);
		}
	}

	public void OnDeselected()
	{
	}

	public void OnMovingValid()
	{
		this.SetColor(!Entity.Selectable.Placeholder ? Color.white : PlaceholderColor);
	}

	public void OnMovingInValid()
	{
		this.SetColor(new Color(1f, 0.4f, 0.4f, 0.6f));
	}

	public void OnCancelledMoving()
	{
		this.SetColor(!Entity.Selectable.Placeholder ? Color.white : PlaceholderColor);
	}

	public void OnFinishedMoving()
	{
		this.SetColor(!Entity.Selectable.Placeholder ? Color.white : PlaceholderColor);
	}

	private void SetColor(Color col)
	{
		StopBlinking();
	}
			 
	/// <summary>
	/// Started by string name so StopBlinking can stop it with the same name.
	/// </summary>
	public void Blink()
	{
		this.StopBlinking();
		this.StartCoroutine("BlinkCoroutine");
	}

	private void StopBlinking()
	{
		this.StopCoroutine("BlinkCoroutine");
	}

	private IEnumerator BlinkCoroutine()
	{
		yield break;
	}

	/// <summary>
	/// Restarts the delayed upgrade check on every evaluation, so only the last one in a burst
	/// runs. StartCoroutine needs an active object.
	/// </summary>
	private void HandleContextEvaluated(System.Collections.Generic.List<com.torvinex.wolf.config.BaseAction> obj)
	{
		if (this && gameObject.activeInHierarchy) {
			StopCoroutine("UpdateUpgradeOverlayTask");
			StartCoroutine("UpdateUpgradeOverlayTask");
		}
	}

	private IEnumerator UpdateUpgradeOverlayTask()
	{
		// A random 0.1–2.5 s delay, after which the session and this component are checked again.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 2.5f));

		if (!Session.Exists || !this) {
			yield break;
		}

		bool shouldShow = CanEntityBeUpgradedCurrently();
		if (shouldShow && upgradeEffect == null) {
			AddUpgradeEffect();
		} else if (!shouldShow && upgradeEffect != null) {
			KillOverlayEffect(upgradeEffect);
		}
	}

	/// <summary>
	/// Affordability is tested on the current template's costs. The next level is cached after the
	/// first lookup. When there is none, the handler unsubscribes from context evaluation, so no
	/// further checks run.
	/// </summary>
	private bool CanEntityBeUpgradedCurrently()
	{
		if (Entity != null && Entity.Building != null && !Entity.Building.WorkInProgress && UserProfile.Current.Resources.CanAfford(Entity.Template.costs)) {
			if (nextLevel == null) {
				nextLevel = Entity.Building.FindNextLevel(false);
			}
			if (nextLevel != null) {
				var context = Session.Instance.RequirementContext;
				var basePredicate = Requirements.GetBuildingPredicate( nextLevel, context.Profile, true, 1 );
				return basePredicate.Evaluate( context );
			} else {
				Session.Instance.Context.Evaluated -= this.HandleContextEvaluated;
			}
		}
		return false;
	}

	/// <summary>
	/// The overlay is loaded under this transform and sized to the building's width.
	/// </summary>
	private void AddUpgradeEffect()
	{
		if (GameFeatures.Instance.Display_BuildingUpgradeIndicators && upgradeEffect == null && Config.WorldConfig != null) {
			var asset = Config.WorldConfig.buildingUpgradeOverlay;
			if (asset != null && transform != null) {
				var obj = ResourceLoader.Instance.LoadInto(transform, asset, Vector3.zero);
				if (obj != null) {
					upgradeEffect = obj.GetComponent<BuildingUpgradeOverlay>();
					if (upgradeEffect != null && Entity != null) {
						var building = Entity.TemplateAsBuilding;
						if (building != null) {
							upgradeEffect.SetBuildingSize(building.width);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Periods and magnitudes scale with the attack's shake times the template's shakeFactor, while
	/// duration does not: a multiplier of 2 with factor 0.5 gives the base values.
	/// </summary>
	private void DoDamageShake(float multiplier) 
	{
		if (template != null) {
			var shakeFactor = multiplier * template.shakeFactor;
			var config = GameFeatures.Instance;
			shakeTime = config.BuildingShake_Time;
			shakePerX = config.BuildingShake_PeriodX * shakeFactor;
			shakePerY = config.BuildingShake_PeriodY * shakeFactor;
			shakePerZ = config.BuildingShake_PeriodZ * shakeFactor;
			shakeMagX = config.BuildingShake_MagnitudeX * shakeFactor;
			shakeMagY = config.BuildingShake_MagnitudeY * shakeFactor;
			shakeMagZ = config.BuildingShake_MagnitudeZ * shakeFactor;
			Shake(shakeTime);
		}
	}

	private void Shake(float seconds)
	{
		shakeTime = seconds;
	}

	/// <summary>
	/// shakeTime counts down in time divided by the tick rate. Each axis is a sine of the remaining
	/// time, period, magnitude and tick rate, placed in a quaternion with w = 1. At zero every sine
	/// is 0, so the final frame sets identity rotation and replaces any random yaw.
	/// </summary>
	private void UpdateShake(float deltaTime)
	{
		if( this && shakeTime > 0.0f && WorldView.Current != null ) {        
			float tickRate = WorldView.Current.GetTickRate();

			shakeTime -= deltaTime / tickRate;
			if (shakeTime < 0.0f)
				shakeTime = 0.0f;

			float xRotationSpeed = Mathf.Sin(shakeTime * shakePerX) * shakeMagX * tickRate;
			float yRotationSpeed = Mathf.Sin(shakeTime * shakePerY) * shakeMagY * tickRate;
			float zRotationSpeed = Mathf.Sin(shakeTime * shakePerZ) * shakeMagZ * tickRate;

			this.transform.localRotation = new Quaternion(xRotationSpeed, yRotationSpeed, zRotationSpeed, 1.0f);
		}
	}

	/// <summary>
	/// Written by DoDamageShake, read by UpdateShake; OnRelease checks shakeTime to know whether
	/// rotation needs resetting.
	/// </summary>
	private float shakeTime;
	private float shakePerX;
	private float shakeMagX;
	private float shakePerY;
	private float shakeMagY;
	private float shakePerZ;
	private float shakeMagZ;

	/// <summary>
	/// Only the active sub-view is paused; inactive variants are left as they are.
	/// </summary>
	private void HandlePauseChanged(bool paused)
	{
		if (ActiveSubView != null) {
			ActiveSubView.Pause(paused);
		}
	}
	
	/// <summary>
	/// Starts at 0, so hits within the first 0.2 s of game time are skipped.
	/// </summary>
	private float lastOnDamageTime = 0.0f;
	private BuildingTemplate nextLevel;
}
