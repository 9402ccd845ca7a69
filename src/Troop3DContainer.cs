/*
 * Shows one troop's 3D model inside a container transform and lets the player switch it between
 * its main and alternate form. Setup resets the container and starts LoadTroop on the session
 * object. LoadTroop takes the model from the entity model factory, from a synchronous load, or
 * from an asynchronous load. SetupLoadedTroop then scales and layers the model and prepares the
 * animators on the main and alt subviews. Afterwards, Update drives any pending form change
 * requested through HandleTap or SetChangeFormState, and runs at most one queued action once the
 * main subview is active.
 */
using Holoville.HOTween;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;
using Object = UnityEngine.Object;

public class Troop3DContainer : MonoBehaviour, PrefabSymbolic
{
	[SerializeField] [SymbolInternal]
	private GameObject container;

	[SerializeField] [SymbolInternal]
	public Transform CameraFocusNode;
	
	/// <summary>
	/// Animators found under MainSubView and AltSubView, inactive ones included, filled by
	/// SetupLoadedTroop; the form-change, level-up, victory and speed methods act on these arrays.
	/// </summary>
	private Animator[] mainAnimators;
	private Animator[] altAnimators;

	private TroopTemplate currentTroop;
	private bool isStasisLocked;

	private TroopViewComponent troopViewComponent;

	private GameObject loadedTroop;

	public Action TapIntercept;
	
	/// <summary>
	/// Requested form, compared with the actual form by TryUpdateForm every frame; changeInProgress
	/// stops that comparison from firing ChangeForm again until HandleTap or SetChangeFormState
	/// issues a new request.
	/// </summary>
	private bool targetVehicle;

	private bool changeInProgress;
	
	private bool forceLowLod;

	/// <summary>
	/// Holds at most one pending action; a later assignment replaces an earlier one before it runs.
	/// </summary>
	private Action queuedTroopMainViewAction;

	/// <summary>
	/// Pushed into the main model animator's "numIdleAnims" parameter, but only while the main
	/// subview is the active one.
	/// </summary>
	public int? NumIdleAnims;

	/// <summary>
	/// True when any main animator's controller has a clip with animation events; ChangeForm reads
	/// it to decide on the fallback change sound.
	/// </summary>
	public bool MainHasAnimationEvents;

	public bool HasTroop
	{
		get { return currentTroop != null; }
	}
	
	public TroopTemplate CurrentTroop
	{
		get { return currentTroop; }
	}

	/// <summary>
	/// Without an assigned container the component's own object is used, and any existing children
	/// are removed so only models loaded here live under it.
	/// </summary>
	private void Awake()
	{
		if (!container)
		{
			container = gameObject;
		}
		
		container.DestroyChildren();
	}

	/// <summary>
	/// Reloads only when the troop or the locked state differs, so repeating a call with the same
	/// values keeps the current model and its animation state; lowLod only takes effect on a
	/// reload. A null troop clears the container and loads nothing.
	/// </summary>
	public void Setup(TroopTemplate troop, bool isStasisLocked, bool lowLod = false, bool transformFromAlt = false, bool instant = false, bool playSelectedAnimation = false)
	{
		if (troop != currentTroop || this.isStasisLocked != isStasisLocked)
		{
			forceLowLod = lowLod;
			
			if(loadedTroop != null)
			{
				Destroy(loadedTroop);
				loadedTroop = null;
			}
			
			container.DestroyChildren();

			currentTroop = troop;
			this.isStasisLocked = isStasisLocked;
			// The coroutine runs on the session object, so disabling this component does not stop
			// it; the `this` checks in LoadTroop cover a destroyed container.
			Session.Instance.StartCoroutine(LoadTroop(troop, transformFromAlt, instant, playSelectedAnimation));
		}
	}

	private void Update()
	{
		TryUpdateForm();

		// The queued action waits until the main subview exists and is active and enabled.
		if(queuedTroopMainViewAction != null && troopViewComponent != null && troopViewComponent.MainSubView != null && troopViewComponent != null && troopViewComponent.MainSubView.isActiveAndEnabled)
		{
			queuedTroopMainViewAction();
			queuedTroopMainViewAction = null;
		}
	}

	private IEnumerator LoadTroop(TroopTemplate loadingTroop, bool transformFromAlt, bool instant, bool playSelectedAnimation)
	{
		if (loadingTroop != null)
		{
			// Unity runs the coroutine up to its first yield inside StartCoroutine, so
			// currentTroop still equals loadingTroop here.
			UnityAsset prefabAsset = TroopUtils.GetUiPrefabAsset(currentTroop, forceLowLod);

			if (prefabAsset != null)
			{
				// A model handed out by the factory is parented directly and needs no resource
				// load.
				var model = (EntityModelFactory.Instance!=null) ? EntityModelFactory.Instance.GetModelForAsset(prefabAsset) : null;
				if (model != null)
				{
					var transformF = model.transform;
					loadedTroop = transformF.gameObject;
					transformF.parent = container.transform;
					transformF.localPosition = Vector3.zero;
					transformF.rotation = Quaternion.identity;
					SetupLoadedTroop( transformFromAlt, loadingTroop, playSelectedAnimation );
				}
				else if (instant)
				{
					var prefab = ResourceLoader.Instance.Load(prefabAsset.id);

					// Each condition drops a stale result: the troop was replaced, a model is
					// already attached, or the component or container was destroyed (`this` uses
					// Unity's destroyed-object check).
					if (prefab != null && loadingTroop == currentTroop && loadedTroop == null && this && container != null)
					{
						var containerF = container.transform;

						loadedTroop = Instantiate(prefab, containerF.transform.position, Quaternion.identity) as GameObject;
						loadedTroop.transform.parent = containerF;
						SetupLoadedTroop( transformFromAlt, loadingTroop, playSelectedAnimation );
					}
				}
				else
				{
					// The completion callback can arrive after Setup has switched troops, so it
					// repeats the same guards before instantiating.
					yield return ResourceLoader.Instance.LoadAsync(prefabAsset.id, (prefab) =>
					{
						if (prefab && loadingTroop == currentTroop && loadedTroop == null && this && container != null)
						{
							var containerF = container.transform;

							loadedTroop = Instantiate(prefab, containerF.transform.position, Quaternion.identity) as GameObject;
							loadedTroop.transform.parent = containerF;
							SetupLoadedTroop( transformFromAlt, loadingTroop, playSelectedAnimation );
						}
					},
					(progress) =>
					{
						if (loadingTroop == currentTroop)
						{
						}
					});
				}
			}
		}
	}

	/// <summary>
	/// Runs once per loaded model. Scale and layers come first; animators are configured next, then
	/// the optional alt-to-main transition and selection trigger.
	/// </summary>
	private void SetupLoadedTroop( bool transformFromAlt, TroopTemplate troopTemplate, bool playSelectedAnimation )
	{
		MainHasAnimationEvents = false;

		loadedTroop.transform.localRotation = Quaternion.identity;

		// Example: ui3DPortraitScale 1.2 with a view scaleFactor of 0.5 gives a uniform scale of
		// 0.6; without the feature flag or a view the factor stays 1.
		float troopScale = currentTroop.troopUpgradePath.troopIdentity.ui3DPortraitScale;
		float viewScale = 1.0f;
		if(GameFeatures.Instance.UI_TroopScale && TroopUtils.GetView(currentTroop) != null) viewScale = TroopUtils.GetView(currentTroop).scaleFactor;
		float finalScale = troopScale * viewScale;
		loadedTroop.transform.localScale = new Vector3(finalScale, finalScale, finalScale);

		// Locked troops get every legacy Animation stopped and no attachments; only unlocked
		// troops get their attachments set from the template.
		if (isStasisLocked)                       
		{
			var animComp = loadedTroop.GetComponentInChildren<Animation>();
			if (animComp != null)
			{
				
				Animation[] animations = loadedTroop.GetComponentsInChildren<Animation>();
				foreach (Animation anim in animations)
				{
					anim.Stop();
				}
				
			}
		}
		else
		{
			var attachments = loadedTroop.GetComponent<AttachmentViewComponent>();
			if(attachments != null)
				attachments.SetupTemplate(troopTemplate);
		}

		// Inactive children are included so the whole model shares the container's layer, which
		// cameras and raycasts such as TroopSelectView.HandleTap filter on.
		var allTransforms = loadedTroop.GetComponentsInChildren<Transform>(true);
		foreach (var childTransform in allTransforms)
		{
			childTransform.gameObject.layer = container.layer;
		}

		troopViewComponent = loadedTroop.GetComponent<TroopViewComponent>();
		if (troopViewComponent)
		{
			troopViewComponent.PlayEventSounds = true;

			// The shared config's animator path is used unless it is null, in which case the baked
			// config's path is used.
			RuntimeAnimatorController baseController = ResourceLoader.Instance.Load<RuntimeAnimatorController>(Config.Shared.uiConfig.troopUiAnimator ?? Config.SharedBaked.uiConfig.troopUiAnimator);
			
			troopViewComponent.SubviewChanged += HandleTroopSubviewChanged;
			
			if (troopViewComponent.MainSubView)
			{
				mainAnimators = troopViewComponent.MainSubView.GetComponentsInChildren<Animator>(true);
				if (mainAnimators != null)
				{
					foreach (var anim in mainAnimators)
					{
						// Main animators receive the UI base controller; alt animators get none,
						// so they only switch when an alternative UI controller is present.
						SetupAnimator(anim, baseController);

						if (anim.isActiveAndEnabled)
						{
							if (!anim.isInitialized)
							{
								// Rebind initialises an animator that has not run yet. The
								// Update(0) after the parameters are set applies them at once, so
								// the first rendered frame already shows the chosen state.
								anim.Rebind();
							}

							anim.SetBoolIfExists("enterAsOther", false);
							anim.SetBoolIfExists("unlocked", !isStasisLocked);
							UpdateNumIdleAnims();
							anim.Update(0.0f);
						}

						// OR-ed across all main animators, so one animator with events is enough.
						MainHasAnimationEvents = CheckForAnimationEvents(anim) || MainHasAnimationEvents;
					}
				}

				if( isStasisLocked )
				{
					SetChildRenderersToLockedMaterial(troopViewComponent.MainSubView);
				}
			}

			if (troopViewComponent.AltSubView)
			{
				altAnimators = troopViewComponent.AltSubView.GetComponentsInChildren<Animator>(true);
				if (altAnimators != null)
				{
					foreach (var anim in altAnimators)
					{
						SetupAnimator(anim);
						if (anim.isActiveAndEnabled)
						{
							if (!anim.isInitialized)
							{
								anim.Rebind();
							}

							anim.SetBoolIfExists("enterAsOther", true);
							anim.SetBoolIfExists("unlocked", !isStasisLocked);
							anim.Update(0.0f);
						}
					}
				}

				if( isStasisLocked )
				{
					SetChildRenderersToLockedMaterial(troopViewComponent.AltSubView);
				}
			}

			if (transformFromAlt)
			{
				StartCoroutine(TransformFromAlt(troopViewComponent));
			}

			if (playSelectedAnimation)
			{
				// Fetched again so the trigger reaches the current animators after any form setup
				// above.
				mainAnimators = troopViewComponent.MainSubView.GetComponentsInChildren<Animator>(true);
				if (mainAnimators != null)
				{
					foreach (var anim in mainAnimators)
					{
						if (anim.isActiveAndEnabled)
						{
							anim.SetTriggerIfExists("battleselect");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Stops at the first clip that has events; an animator without a controller counts as having
	/// none.
	/// </summary>
	private bool CheckForAnimationEvents(Animator anim)
	{
		RuntimeAnimatorController ac = anim.runtimeAnimatorController;
		if(ac != null) foreach(AnimationClip c in ac.animationClips) if(c.events.Length > 0) return true;
		return false;
	}
	
	private void HandleTroopSubviewChanged()
	{
		UpdateNumIdleAnims();
	}
	
    private void UpdateNumIdleAnims()
    {
	    // All checks must pass; if NumIdleAnims has no value, the animator parameter is left
	    // untouched.
	    if(this && troopViewComponent && troopViewComponent.MainSubView == troopViewComponent.activeSubView && troopViewComponent.MainSubView && troopViewComponent.MainSubView.modelAnimator && NumIdleAnims.HasValue)
	    {
		    troopViewComponent.MainSubView.modelAnimator.SetIntIfExists("numIdleAnims", NumIdleAnims.Value);
	    }
    } 

	/// <summary>
	/// With an alt subview the model first shows that subview and waits 2 s (0.5 s for
	/// air-technique troops) before ChangeForm(true) fires "uiTap" on the alt animators. Flyers are
	/// dropped one unit, held there for 0.5 s, then tweened back to the origin over 1.5 s. Without
	/// an alt subview, "spacebridge" is triggered on the main animators instead.
	/// </summary>
	private IEnumerator TransformFromAlt(TroopViewComponent troopView)
	{
		if (troopView != null)
		{
			if (troopView.AltSubView != null)
			{
				bool isFlyer = false;
				float secondsToWait = 2.0f;
				troopView.SetActiveSubview(false, false);
				if(currentTroop != null && EntityConfigUtils.GetTechnique(currentTroop) != null && EntityConfigUtils.GetTechnique(currentTroop) is TechniqueAir)
				{
					troopView.transform.localPosition = new Vector3(0, -1, 0);
					secondsToWait = 0.5f;
					isFlyer = true;
				}
				yield return new WaitForSeconds(secondsToWait);
				if(isFlyer && troopView != null) 
				{
					Sequence seq= new Sequence();
	        		seq.Append(HOTween.To(troopView.transform, 0.5f, "localPosition", new Vector3(0,-1,0)));
					seq.Append(HOTween.To(troopView.transform, 1.5f, "localPosition", new Vector3(0,0,0)));
					seq.Play();
				}
				ChangeForm(true);
			}
			else if (mainAnimators != null)
			{
				foreach (var anim in mainAnimators)
				{
					if (anim)
					{
						anim.SetTriggerIfExists("spacebridge");
					}
				}
			}
		}
	}

	/// <summary>
	/// The remote shader is applied to the main subview right away when it exists; otherwise the
	/// work is queued for Update.
	/// </summary>
	private void SetChildRenderersToLockedMaterial( Component go )
	{
		Action callback = () => {
			MaterialUtils.SetRemoteShader(troopViewComponent.MainSubView.gameObject);
		};
		
		if (troopViewComponent != null && troopViewComponent.MainSubView != null) callback();
		else queuedTroopMainViewAction = callback;
	}

	/// <summary>
	/// A UI controller alternative wins. Otherwise an existing override controller is copied and
	/// re-based onto the UI base controller, which keeps its clip overrides without changing the
	/// shared asset.
	/// </summary>
	private static void SetupAnimator(Animator anim, RuntimeAnimatorController baseController = null)
	{
		var uiControllerComp = anim.GetComponent<AnimatorControllerAlternatives>();
		if (uiControllerComp && !string.IsNullOrEmpty(uiControllerComp.UIController))
		{
			anim.runtimeAnimatorController = uiControllerComp.GetController(TroopSubViewComponent.AnimatorControllerType.UI);
		}
		else if (baseController != null && anim.runtimeAnimatorController != null)
		{
			var originalOverrideController = anim.runtimeAnimatorController as AnimatorOverrideController;
			var newOverrideController = Instantiate(originalOverrideController) as AnimatorOverrideController;
			newOverrideController.runtimeAnimatorController = baseController;
			
			anim.runtimeAnimatorController = newOverrideController;
		}
	}
	
	private bool IsCurrentlyVehicle()
	{
		return troopViewComponent && troopViewComponent.IsInAltForm;
	}

	/// <summary>
	/// An assigned TapIntercept takes over the tap completely. Otherwise the requested form flips,
	/// and Update performs the change on the next frame.
	/// </summary>
	public void HandleTap()
	{
		if (TapIntercept != null)
		{
			TapIntercept();
		}
		else
		{
			targetVehicle = !IsCurrentlyVehicle();
			changeInProgress = false;
		}
	}

	private bool CanChangeForm()
	{
		return troopViewComponent != null && troopViewComponent.CanChangeForm(currentTroop);
	}

	/// <summary>
	/// Ignored when the view reports that this troop cannot change form.
	/// </summary>
	public void SetChangeFormState(bool asVehicle)
	{
		if (CanChangeForm())
		{
			targetVehicle = asVehicle;
			changeInProgress = false;
		}
	}

	/// <summary>
	/// Example: in robot form a tap sets targetVehicle true. On the next frame IsCurrentlyVehicle
	/// is false, so ChangeForm(false) triggers "uiTap" on the main animators, and changeInProgress
	/// blocks repeats.
	/// </summary>
	private void TryUpdateForm()
	{
		if (!changeInProgress && troopViewComponent && CanChangeForm() && targetVehicle != IsCurrentlyVehicle())
		{
			changeInProgress = true;
			ChangeForm(!targetVehicle);
		}
	}

	/// <summary>
	/// The trigger goes to the animators of the form being left. A generic change sound is posted
	/// when the main animators carry no events or event sounds are off; vehicleToRobot selects
	/// "change_asc".
	/// </summary>
	private void ChangeForm(bool vehicleToRobot)
	{
		var haveAnimEvents = MainHasAnimationEvents;

		if (vehicleToRobot)
		{
			if (altAnimators != null)
			{
				foreach (var anim in altAnimators)
				{
					if (anim)
					{
						anim.SetTriggerIfExists("uiTap");
					}
				}
			}
		}
		else
		{
			if (mainAnimators != null)
			{
				foreach (var anim in mainAnimators)
				{
					if (anim)
					{
						anim.SetTriggerIfExists("uiTap");
					}
				}
			}
		}

		if (troopViewComponent != null && !haveAnimEvents || !troopViewComponent.PlayEventSounds)
		{
			Sound.PostEvent(vehicleToRobot ? "change_asc" : "change_des");
		}
	}

	public void PlayLevelledUp()
	{
		if (mainAnimators != null)
		{
			foreach (var anim in mainAnimators)
			{
				// idleRandom is zeroed before the level-up trigger so the idle blend does not
				// carry into it.
				if(anim.HasParam("idleRandom", AnimatorControllerParameterType.Float)) { anim.SetFloat("idleRandom", 0f); }
				if (anim) { anim.SetTriggerIfExists("levelledUp"); }
			}
		}
	}

	public void PlayVictory()
	{
		if (mainAnimators != null)
		{
			foreach (var anim in mainAnimators)
			{
				if (anim) { anim.SetTriggerIfExists("victory"); }
			}
		}
	}
	
	/// <summary>
	/// Starts 1.5 above the container. In alt form half of the view's local offset is added, so a
	/// flyer at y -1 gives 1.0; non-air alt forms use 0.5 instead. A child whose name ends in
	/// "_chest01" overrides all of these.
	/// </summary>
	public Vector3 GetBodyCentre()
	{
		Vector3 chestTransformPosition = this.transform.position + Vector3.up * 1.5f;

		if (troopViewComponent != null && troopViewComponent.IsInAltForm)
		{
			chestTransformPosition += troopViewComponent.transform.localPosition * 0.5f;
			
			if(currentTroop != null && EntityConfigUtils.GetTechnique(currentTroop) != null && !(EntityConfigUtils.GetTechnique(currentTroop) is TechniqueAir))
				chestTransformPosition = this.transform.position + Vector3.up * 0.5f;

		}
		
		if (loadedTroop != null)
		{
			var transforms = loadedTroop.GetComponentsInChildren<Transform>();
			for (int i = 0; i < transforms.Length; i++)
			{
				if (transforms[i].name.EndsWith("_chest01"))
				{
					chestTransformPosition = transforms[i].position;
					break;
				}
			}
		}

		return chestTransformPosition;
	}

	/// <summary>
	/// Affects main-form animators only.
	/// </summary>
	public void SetSpeed(float speed)
	{
		if (mainAnimators != null)
		{
			foreach (var anim in mainAnimators)
			{
				if (anim)
				{
					anim.speed = speed;
				}
			}
		}
	}

	/// <summary>
	/// Removes the loaded model together with the container's other children.
	/// </summary>
	private void OnDestroy()
	{
		container.DestroyChildren();
	}

	public TroopViewComponent GetTroop()
	{
		return troopViewComponent;
	}
}
