/// <summary>
/// Turns an entity's ability events into sounds, effects, beams and camera shake. OnInit subscribes
/// to start, cast and cancel events only when battle effects are enabled, and OnRelease stops
/// tracked loops, unsubscribes and destroys the beam. Looping sounds are tracked per sound key in
/// burstByEvent, with cachedBurstByEventKeys listing the same keys for indexed iteration. OnUpdate
/// stops loops whose burst has finished, updates the beam and keeps a node-attached cast overlay on
/// its node.
/// </summary>
public class EntityAbilityView : ViewComponent
{
	/// <summary>
	/// Sound keys with this ending are treated as looping and tracked as bursts instead of getting
	/// a one-shot "_start" event.
	/// </summary>
	private const string LOOPING_SOUND_SUFFIX = "_loop";

	private AbilityViewBeam beam;

	private System.Collections.Generic.Dictionary<string, AbilityViewBurst> burstByEvent = new System.Collections.Generic.Dictionary<string, AbilityViewBurst>();

	/// <summary>
	/// Holds exactly the keys of burstByEvent; both collections are changed together.
	/// </summary>
	private System.Collections.Generic.List<string> cachedBurstByEventKeys = new System.Collections.Generic.List<string>();

	private UnityEngine.GameObject trackedNode;

	private UnityEngine.GameObject trackingEffect;

	public override void OnInit()
	{
		base.OnInit();
		// Clearing here means nothing from an earlier init and release cycle carries over.
		burstByEvent.Clear();
		cachedBurstByEventKeys.Clear();
		beam = null;
		if (base.Entity != null && GameFeatures.Instance.Display_BattleEffects)
		{
			base.Entity.Abilities.OnStartCast += HandleOnStartCastAbility;
			base.Entity.Abilities.Casted += HandleCasted;
			base.Entity.Abilities.OnCancelCast += HandleCancelCast;
		}
	}

	private void HandleOnStartCastAbility(com.torvinex.wolf.config.AbilityTemplate ability, CastData castData)
	{
		bool soundPosted = false;
		if (WorldViewFilter.CanTrigger(WorldVFXType.CastedSound))
		{
			if (ability.soundKey.EndsWith(LOOPING_SOUND_SUFFIX))
			{
				// The first start for a looping key creates its burst; later starts reuse it.
				if (!burstByEvent.ContainsKey(ability.soundKey))
				{
					burstByEvent.Add(ability.soundKey, new AbilityViewBurst(ability));
					cachedBurstByEventKeys.Add(ability.soundKey);
				}
			}
			else
			{
				soundPosted = Sound.PostPrefixed(ability.soundKey, "_start");
			}
		}
		if (burstByEvent.ContainsKey(ability.soundKey))
		{
			AbilityViewBurst abilityViewBurst = burstByEvent[ability.soundKey];
			// The looping event is posted only on a burst's first shot; later shots are just
			// counted.
			if (!abilityViewBurst.ShotsFired() && !string.IsNullOrEmpty(ability.soundKey))
			{
				soundPosted = Sound.PostEvent(ability.soundKey, base.gameObject, false);
			}
			abilityViewBurst.ShotFired();
		}
		if (soundPosted)
		{
			WorldViewFilter.Triggered(WorldVFXType.CastedSound, 10);
		}
		// An overlay at the caster goes on the troop's node of the ability's vfxNode type, or
		// ProjectileSpawn when that is 0. It is spawned at zero and moved in OnUpdate, with the
		// producer's centre as fallback. Other overlays spawn at the target position.
		if (ability.castOverlayAtCaster && castData.Producer != null)
		{
			TroopViewComponent troopView = GetComponent<TroopViewComponent>();
			bool spawnedOnNode = false;
			if (troopView != null)
			{
				System.Collections.Generic.ICollection<UnityEngine.GameObject> fxNodes = null;
				VFXNodeHolder vFXNodeHolder = null;
				if (troopView != null && troopView.activeSubView.VFXNodeHolder != null)
				{
					vFXNodeHolder = troopView.activeSubView.VFXNodeHolder;
				}
				if (vFXNodeHolder != null)
				{
					fxNodes = vFXNodeHolder.FxNodes;
				}
				com.torvinex.wolf.config.VFXNodeType vFXNodeType = com.torvinex.wolf.config.VFXNodeType.ProjectileSpawn;
				if (ability != null && ability.vfxNode != 0)
				{
					vFXNodeType = ability.vfxNode;
				}
				UnityEngine.GameObject nodeOfType = VFXUtils.GetNodeOfType(fxNodes, vFXNodeType, 0);
				if (nodeOfType != null)
				{
					trackedNode = nodeOfType;
					// Only the most recent node-attached overlay is followed; a later cast
					// replaces the tracked pair.
					trackingEffect = TrySpawnEffect(castData, ability.castOverlay, UnityEngine.Vector3.zero);
					spawnedOnNode = true;
				}
			}
			if (!spawnedOnNode)
			{
				TrySpawnEffect(castData, ability.castOverlay, castData.Producer.CenterPosition);
			}
		}
		else
		{
			TrySpawnEffect(castData, ability.castOverlay);
		}
		if (ability.feedbackGroup != null && castData.Target != null && WorldViewFilter.CanTrigger(WorldVFXType.StartCast))
		{
			com.torvinex.wolf.config.FeedbackLayer feedbackLayer = EntityTemplateCommonUtils.GetFeedbackLayer(castData.Target.Template);
			if (feedbackLayer != null)
			{
				// The first feedback item whose layer matches the target's feedback layer is used.
				com.torvinex.wolf.config.FeedbackItem feedbackItem = ArrayUtils.Find(ability.feedbackGroup.feedbacks, (com.torvinex.wolf.config.FeedbackItem a) => a.feedbackLayer == feedbackLayer);
				if (feedbackItem != null && feedbackItem.vfx != null)
				{
					WorldViewFilter.Triggered(WorldVFXType.StartCast, 10);
					TrySpawnEffect(castData, feedbackItem.vfx);
				}
			}
		}
	}

	/// <summary>
	/// A missing position defaults to the cast's target position. Returns null when castData or the
	/// entity is null, the asset is null, or no model is produced. While the producer's technique
	/// is in progress, the model is moved onto this troop's VehicleRam node when one exists.
	/// </summary>
	private UnityEngine.GameObject TrySpawnEffect(CastData castData, com.torvinex.wolf.config.UnityAsset asset, System.Nullable<UnityEngine.Vector3> position = default(System.Nullable<UnityEngine.Vector3>))
	{
		if (castData == null || base.Entity == null)
		{
			return null;
		}
		if (!position.HasValue)
		{
			position = castData.TargetPosition;
		}
		if (asset != null)
		{
			Model modelForAsset = EntityModelFactory.Instance.GetModelForAsset(asset, TileViewUtils.ModelToView(position.Value), true);
			if (modelForAsset != null)
			{
				if (castData.Producer != null && castData.Producer.Technique != null && castData.Producer.Technique.TechniqueIsInProgress() && WorldView.Current != null)
				{
					EntityView entityView = WorldView.Current.FindView(base.Entity);
					if (entityView != null)
					{
						System.Collections.Generic.ICollection<UnityEngine.GameObject> fxNodes = null;
						if (base.Entity.TemplateAsTroop != null)
						{
							TroopViewComponent troopViewComponent = entityView.FindViewComponent<TroopViewComponent>();
							if (troopViewComponent != null && troopViewComponent.activeSubView.VFXNodeHolder != null)
							{
								fxNodes = troopViewComponent.activeSubView.VFXNodeHolder.FxNodes;
							}
						}
						UnityEngine.GameObject nodeOfType = VFXUtils.GetNodeOfType(fxNodes, com.torvinex.wolf.config.VFXNodeType.VehicleRam, 0);
						if (nodeOfType != null)
						{
							modelForAsset.transform.position = nodeOfType.transform.position;
							modelForAsset.transform.rotation = nodeOfType.transform.rotation;
						}
					}
				}
				return modelForAsset.gameObject;
			}
		}
		return null;
	}

	private void HandleCasted(com.torvinex.wolf.config.AbilityTemplate ability, CastData castData)
	{
		// The "_hit" sound counts against the filter only when it was actually posted.
		if (WorldViewFilter.CanTrigger(WorldVFXType.AttackedSound) && Sound.PostPrefixed(ability.soundKey, "_hit"))
		{
			WorldViewFilter.Triggered(WorldVFXType.AttackedSound, 10);
		}
		if (ability != null && ability.beamTemplate != null && base.Entity != null)
		{
			// One beam is created lazily and reused for every later beam cast of this entity.
			if (beam == null)
			{
				beam = new AbilityViewBeam();
			}
			beam.HandleAbilityCasted(ability.beamTemplate, castData, ability, base.Entity.World);
		}
		if (ability == null || ability.screenShake == com.torvinex.wolf.config.ScreenShakeScale.NoScreenShake)
		{
			return;
		}
		float intensity = 0f;
		float time = 0f;
		// Values outside the three listed scales leave intensity and time at 0, so no shake
		// follows.
		switch (ability.screenShake)
		{
		case com.torvinex.wolf.config.ScreenShakeScale.HighShake:
			intensity = GameFeatures.Instance.Battle_AbilityScreenShakeIntensityHigh;
			time = GameFeatures.Instance.Battle_AbilityScreenShakeIntensityHigh;
			break;
		case com.torvinex.wolf.config.ScreenShakeScale.MidShake:
			intensity = GameFeatures.Instance.Battle_AbilityScreenShakeIntensityMed;
			time = GameFeatures.Instance.Battle_AbilityScreenShakeIntensityMed;
			break;
		case com.torvinex.wolf.config.ScreenShakeScale.LowShake:
			intensity = GameFeatures.Instance.Battle_AbilityScreenShakeIntensityLow;
			time = GameFeatures.Instance.Battle_AbilityScreenShakeTimeLow;
			break;
		}
		if (intensity > 0f && time > 0f && WorldView.Current && WorldView.Current && WorldView.Current.Camera)
		{
			WorldView.Current.Camera.Shake(intensity, time);
		}
	}

	private void HandleCancelCast(com.torvinex.wolf.config.AbilityTemplate ability)
	{
		// Tracked looping abilities cancel their burst; other abilities post a "_death" prefixed
		// sound instead.
		if (burstByEvent.ContainsKey(ability.soundKey))
		{
			AbilityViewBurst abilityViewBurst = burstByEvent[ability.soundKey];
			abilityViewBurst.Cancelled();
		}
		else
		{
			Sound.PostPrefixed(ability.soundKey, "_death");
		}
		if (beam != null)
		{
			beam.HandleAbilityCancelled(ability.beamTemplate);
		}
	}

	public override void OnRelease()
	{
		// Every tracked loop is stopped before the collections are cleared, so no looping sound
		// outlives the view.
		for (int i = 0; i < cachedBurstByEventKeys.Count; i++)
		{
			Sound.PostStopEvent(cachedBurstByEventKeys[i], base.gameObject);
		}
		burstByEvent.Clear();
		cachedBurstByEventKeys.Clear();
		base.OnRelease();
		if (base.Entity != null)
		{
			base.Entity.Abilities.OnStartCast -= HandleOnStartCastAbility;
			base.Entity.Abilities.Casted -= HandleCasted;
			base.Entity.Abilities.OnCancelCast -= HandleCancelCast;
		}
		if (beam != null)
		{
			beam.DestroyBeam();
		}
	}

	public override void OnUpdate()
	{
		for (int i = 0; i < cachedBurstByEventKeys.Count; i++)
		{
			string key = cachedBurstByEventKeys[i];
			AbilityViewBurst abilityViewBurst = burstByEvent[key];
			// A finished loop is stopped and dropped from both collections, so its next start
			// creates a fresh burst.
			if (abilityViewBurst.ShouldFinishLoop())
			{
				Sound.PostStopEvent(key, base.gameObject);
				burstByEvent.Remove(key);
				cachedBurstByEventKeys.Remove(key);
			}
		}
		if (beam != null)
		{
			beam.Update();
		}
		if (trackedNode != null && trackingEffect != null)
		{
			// Copies both position and rotation each frame so the overlay moves with the animated
			// node.
			trackingEffect.transform.position = trackedNode.transform.position;
			trackingEffect.transform.rotation = trackedNode.transform.rotation;
		}
	}
}
