using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Drives per-unit technique visuals: camera follow while a technique runs, the target flag over
/// the technique target, and the speed effect shown while a warrior technique moves fast enough.
/// </summary>
public sealed class EntityTechniqueView : ViewComponent
{
	private EntityTechnique techniqueComponent;
	private TechniqueWarrior ramInProgress;
	private GameObject ramSpeedVfx;
	private TroopViewComponent troopView;
    private DeployOverlayUI TargetPositionFlag;
    /// <summary>
    /// Seconds accumulated since the view started updating; the flag is held back until this
    /// reaches 0.1.
    /// </summary>
    private float flagDelayElapsed;
    private bool isListening;

    public override void OnInit()
	{
		base.OnInit();

        if (Entity != null && Entity.World != null && Entity.World.BattleDirector != null)
        {
            Entity.World.BattleDirector.OnCastleDestroyed += CastleDestroyed;
            Entity.World.BattleDirector.StageChanged += BattleStageChanged;
            // Records that handlers were attached, so OnDestroy only detaches when there is
            // something to detach.
            isListening = true;
        }
    }

    public override void OnRelease()
	{
        // Also detaches the battle director handlers, so a pooled view does not keep receiving
        // battle events after release.
        ClearOverlayUI();

        VFXFadeOut.FadeOrDestroy(ramSpeedVfx);
        ramSpeedVfx = null;
        ramInProgress = null;

		if (techniqueComponent != null)
		{
			techniqueComponent.OnStartTechnique -= OnStartedTechnique;
			techniqueComponent.OnEndTechnique -= OnEndedTechnique;
		}

        // in case a unit using a technique gets removed.  failsafe for camera follow
        if (WorldView.Current != null && WorldView.Current.Camera != null && Entity != null)
        {
            WorldView.Current.Camera.StopFollowingEntityForTechnique(Entity);
        }
    }

    private void Update()
    {
        UpdateTargetFlag();

        UpdateRamBehaviour();
    }

    private void UpdateRamBehaviour()
    {
        if (ramInProgress == null)
            return;

        if (ramInProgress.speedVfx == null && !ramInProgress.hideWhenAboveSpeedThreshold)
        {
            // no reason to be doing anything.
            return;
        }

        // Squared speed is compared with the squared threshold to avoid a square root; a threshold
        // of 4 compares against 16.
        var currentSqrSpeed	= Entity.Navigation.VelocityAsUnitsPerSecond.sqrMagnitude;
        var thresholdSqr = ramInProgress.vfxSpeedThreshold * ramInProgress.vfxSpeedThreshold;
        bool aboveSpeedThreshold = currentSqrSpeed > thresholdSqr;

        // The effect is spawned once and then only toggled, so a ram that slows down and speeds up
        // again reuses the same instance.
        if (ramSpeedVfx == null //                spawn an effect if the vfx is not created
          && aboveSpeedThreshold //              check for threshold to create the effect
          && ramInProgress.speedVfx != null) //   set to null if this technique doesn't want to show a vfx.
        {
            var generatedVfx = EntityModelFactory.Instance.GetModelForAsset(ramInProgress.speedVfx);
            if (generatedVfx != null)
            {
                ramSpeedVfx = generatedVfx.gameObject;
            }
        }

        if (ramSpeedVfx != null)  // update active vfx
        {
            if (aboveSpeedThreshold)
            {
                //                        reactivate the vfx if it was deactivated
                if (ramSpeedVfx.activeSelf == false)
                {
                    ramSpeedVfx.SetActive(true);
                }

                // The effect follows the projected view pose every frame while active, not the
                // simulation position.
                ramSpeedVfx.transform.position = Entity.ProjectedViewPosition;
                ramSpeedVfx.transform.rotation = Entity.ProjectedViewOrientation;
            }
            else if (ramSpeedVfx.activeSelf)
            {
                ramSpeedVfx.SetActive(false);
            }
        }


        // Only the alternate sub view is hidden; the default sub view stays visible at any speed.
        if (ramInProgress.hideWhenAboveSpeedThreshold && troopView != null
            && troopView.activeSubView != null && troopView.activeSubView == troopView.AltSubView)
        {
            // troop vfx is set to active by default when selecting the ram
            // if we are above threshold and altsubview is active we need to disable it
            troopView.activeSubView.gameObject.SetActive(!aboveSpeedThreshold);
        }
    }

    private void UpdateTargetFlag()
    {
        // Don't show the target flag right when you deploy the troop
        if (flagDelayElapsed < .1f)
        {
            flagDelayElapsed += Time.deltaTime;
            return;
        }

        bool shouldShowFlag = false;

        if (techniqueComponent != null && techniqueComponent.TechniqueIsInProgress() && Entity != null)
        {
            var navigation = Entity.Navigation as TechniqueNavigation;
            if (navigation != null)
            {
                var techniqueTarget = navigation.GetTechniqueTarget();
                if (techniqueTarget != null)
                {
                    shouldShowFlag = true;

                    // The flag is created lazily on the first frame a target exists and reused
                    // until it is destroyed.
                    if (TargetPositionFlag == null)
                    {
                        var asset = Config.Shared.uiConfig.troopTargetOverlay;
                        var prefab = ResourceLoader.Instance.Load(asset);
                        if (prefab)
                        {
                            TargetPositionFlag = RootUI.AddPrefab<DeployOverlayUI>(prefab);
                            TargetPositionFlag.SetTroop(Entity.TemplateAsTroop);
                        }
                    }

                    if (TargetPositionFlag != null)
                    {
                        TargetPositionFlag.UpdatePosition(techniqueTarget.Value , true);
                    }
                }
            }
        }

        // Destroying here and checking for null above relies on Unity's destroyed-object equality,
        // so the next target creates a fresh flag.
        if (!shouldShowFlag && TargetPositionFlag != null)
        {
            // destroy the UI
            Destroy(TargetPositionFlag.gameObject);
        }
    }

    public void SetTechnique(EntityTechnique entityTechnique)
	{
		techniqueComponent = entityTechnique;
		if (techniqueComponent != null)
		{
			techniqueComponent.OnStartTechnique += OnStartedTechnique;
			techniqueComponent.OnEndTechnique += OnEndedTechnique;
		}
	}

	private void OnEndedTechnique()
	{
		// exit out of any said behavior as it only applies to this unit only
		// if we choose to end the technique early for this unit, we don't want to exit out of the followed state in case another unit is being followed.
		// really this case is only intended for units that stay alive like herc (e.g. after Herc's ult is finished, exit out of the "follow a unit via technique" state).
		if (WorldView.Current != null && WorldView.Current.Camera != null && Entity != null)
		{
			WorldView.Current.Camera.StopFollowingEntityForTechnique(Entity);
		}

	    // Clearing the technique stops UpdateRamBehaviour at its first check, so the effect must
	    // be hidden here or it would stay visible.
	    ramInProgress = null;
	    if (ramSpeedVfx != null && ramSpeedVfx.activeSelf)
	    {
	        ramSpeedVfx.SetActive(false);
	    }

        // Restores a sub view hidden above the speed threshold, which would otherwise stay hidden
        // after the technique.
        if (troopView != null && 
            troopView.activeSubView != null && 
            !troopView.activeSubView.gameObject.activeSelf)
        {
            troopView.activeSubView.gameObject.SetActive(true);
        }
    }

	private void OnStartedTechnique()
	{
		TurnToFaceTarget();

		// Camera follow is only started for units of the offensive owner.
		if (WorldView.Current != null && WorldView.Current.Camera != null && 
            Entity != null && Entity.Owner == Entity.World.OffensiveOwner)
		{
			WorldView.Current.Camera.StartFollowingEntityForTechnique(Entity);
		}

	    if (Entity != null && Entity.TemplateAsTroop != null)
	    {
            var tech = Entity.TemplateAsTroop.GetTechnique();
	        // Null for techniques that are not TechniqueWarrior, which turns off the speed
	        // behaviour.
	        ramInProgress = tech as TechniqueWarrior;
	    }

        if (troopView == null)
        {
            troopView = gameObject.GetComponent<TroopViewComponent>();
        }
	}

	private void BattleStageChanged(BattleDirectorStage stage)
	{
		// The check on this guards against the event firing after the component has been
		// destroyed.
		if (this && stage == BattleDirectorStage.Finished)
		{
            enabled = false;

            ClearOverlayUI();
        }
	}

    private void CastleDestroyed()
    {
        enabled = false;
        ClearOverlayUI();
    }

    private void OnDestroy()
    {
        if (isListening && Entity != null && Entity.World != null && Entity.World.BattleDirector != null)
        {
            Entity.World.BattleDirector.OnCastleDestroyed -= CastleDestroyed;
            Entity.World.BattleDirector.StageChanged -= BattleStageChanged;
            isListening = false;
        }
    }

    private void ClearOverlayUI()
    {
        if (TargetPositionFlag != null)
        {
            Destroy(TargetPositionFlag.gameObject);
        }

        if (Entity != null && Entity.World != null && Entity.World.BattleDirector != null)
        {
            isListening = false;
            Entity.World.BattleDirector.OnCastleDestroyed -= CastleDestroyed;
            Entity.World.BattleDirector.StageChanged -= BattleStageChanged;
        }
    }

    private void TurnToFaceTarget()
    {
        if (techniqueComponent != null && techniqueComponent.GetTechniqueTemplate() != null
                                       && techniqueComponent.GetTechniqueTemplate().turnToFaceTarget)
        {
			// Entity is not null-checked here; this runs from the technique start event, which is
			// only subscribed after an entity is set.
			Entity.Position.FaceToTarget();
        }
    }
}
