/// <summary>
/// Shows the aiming overlay while a troop's technique is dragged into place, following the troop
/// with a highlight, slowing the game's tick rate during the drag, and snapping the ring to the
/// entity the technique's ability would hit. Create loads the prefab and calls SetTroop, which
/// sizes the ring from the technique's projectile. Each UpdatePosition records validity, tints the
/// ring and computes the end point through GetEndPos. The base view and the
/// TroopTechniqueVisualiser are moved only when that end point changes. Cancelled and Deployed
/// notify the visualiser before the base, and OnDestroy removes the highlight and the tick
/// multiplier.
/// </summary>
public class DeployTechniqueRadiusView : DeployRadiusView
{
	public UnityEngine.GameObject troopHighlightPrefab;

	private TileEntity troop;

	/// <summary>
	/// Set the first time the pointer reaches a valid spot and never cleared, it changes how
	/// GetEndPos searches for a target.
	/// </summary>
	private bool hasEverBeenValid;

	private UnityEngine.GameObject highlight;

	public BattleDeployButton Button;

	private TroopTechniqueVisualiser visualiser;

	private bool wasValid;

	/// <summary>
	/// Starts at a value the end point is unlikely to match, so the first UpdatePosition normally
	/// moves the ring and creates the visualiser.
	/// </summary>
	private UnityEngine.Vector3 lastPoint = new UnityEngine.Vector3(-1f, -1f, 0f);

	public void SetTroop(TileEntity troop)
	{
		this.troop = troop;
		// SizeTargetZone reads the troop field, so the assignment must come first.
		SizeTargetZone();
	}

	protected override void Update()
	{
		base.Update();
		if (troop != null)
		{
			if (troopHighlightPrefab != null)
			{
				if (highlight == null)
				{
					// The highlight is created once on the first frame with a troop and prefab,
					// then moved every frame to the troop's projected position.
					highlight = UnityEngine.Object.Instantiate(troopHighlightPrefab);
				}
				if (highlight != null)
				{
					highlight.transform.position = troop.ProjectedViewPosition;
				}
			}
			// Runs every frame for as long as the troop stays removed and a button is set.
			if (troop.IsRemoved && Button != null)
			{
				Button.HandleOnPress(null, false);
			}
		}
		float timeScale = Config.WorldConfig.spellDragGameTimeScale;
		// Only a scale strictly between 0 and 1 slows the game; 0, 1 or larger leaves the tick
		// rate alone. OnDestroy removes the multiplier.
		if (timeScale > 0f && timeScale < 1f)
		{
			WorldView.Current.AddTickRateMultiplier(TickRateModifier.Deploy, timeScale);
		}
	}

	/// <summary>
	/// Before any valid position, the target is whatever FindTargetForAbility picks with no
	/// position override. Afterwards, abilities that can target friendlies keep the ring on the
	/// troop's centre, and others search around the pointer. With no technique, no ability or no
	/// target found, the troop's centre is returned.
	/// </summary>
	private UnityEngine.Vector3 GetEndPos(UnityEngine.Vector3 worldPoint)
	{
		if (troop.TemplateAsTroop != null && EntityConfigUtils.GetTechnique(troop.TemplateAsTroop) != null)
		{
			com.torvinex.wolf.config.TechniqueTemplate technique = EntityConfigUtils.GetTechnique(troop.TemplateAsTroop);
			if (technique.abilityToCast != null)
			{
				UnityEngine.Vector3? targetPositionOverride = null;
				if (hasEverBeenValid)
				{
					if (!AbilityFocusesOnTargetEntity(technique.abilityToCast))
					{
						return troop.CenterPosition;
					}
					targetPositionOverride = worldPoint;
				}
				TileEntity tileEntity = troop.Navigation.FindTargetForAbility(technique.abilityToCast, 0f, true, targetPositionOverride, null, -1f);
				if (tileEntity != null)
				{
					return tileEntity.CenterPosition;
				}
			}
		}
		return troop.CenterPosition;
	}

	/// <summary>
	/// Only the presence of Friendly matters: targets containing both an enemy value and Friendly
	/// still give false.
	/// </summary>
	private bool AbilityFocusesOnTargetEntity(com.torvinex.wolf.config.AbilityTemplate ability)
	{
		if (ArrayUtils.Contains(ability.targets, com.torvinex.wolf.config.AbilityTargets.Friendly))
		{
			return false;
		}
		return true;
	}

	private void OnDestroy()
	{
		if (highlight != null)
		{
			UnityEngine.Object.Destroy(highlight);
			highlight = null;
		}
		if (WorldView.Current != null)
		{
			WorldView.Current.RemoveTickRateMultiplier(TickRateModifier.Deploy);
		}
	}

	protected override void UpdatePosition(UnityEngine.Vector3 worldPoint, bool valid)
	{
		if (valid)
		{
			hasEverBeenValid = true;
		}
		wasValid = valid;
		// Invalid spots show a grey, 60% opaque ring; valid ones show white.
		SetColor((!valid) ? new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.6f) : UnityEngine.Color.white);
		UnityEngine.Vector3 endPos = GetEndPos(worldPoint);
		// Skips the base move and visualiser update while the end point stays put, such as when
		// the pointer wanders while snapped to the same target.
		if (lastPoint != endPos)
		{
			lastPoint = endPos;
			base.UpdatePosition(lastPoint, valid);
			UpdateVisualisation(lastPoint);
		}
		// Edge scrolling uses the raw pointer rather than the snapped end point, and only while
		// the spot is valid and the touch is not over UI.
		if (GameFeatures.Instance.Hud_ScrollWhileDeployingTechniques && wasValid && !SARootUI.IsTouchHittingUI(false))
		{
			WorldView.Current.Camera.ConsiderScrolling(TileViewUtils.ModelToView(worldPoint));
		}
	}

	public override void Cancelled()
	{
		if (visualiser != null)
		{
			visualiser.Cancelled();
		}
		base.Cancelled();
	}

	public override void Deployed()
	{
		if (visualiser != null)
		{
			visualiser.Deployed();
		}
		base.Deployed();
	}

	public static DeployTechniqueRadiusView Create(TileEntity troop)
	{
		UnityEngine.GameObject gameObject = ResourceLoader.Instance.LoadInto(WorldView.Current.transform, Config.Shared.uiConfig.techniqueOverlay, UnityEngine.Vector3.zero);
		// Returns null when the prefab fails to load or lacks this component, so callers must
		// check.
		DeployTechniqueRadiusView deployTechniqueRadiusView = (!gameObject) ? null : gameObject.GetComponent<DeployTechniqueRadiusView>();
		if (deployTechniqueRadiusView != null)
		{
			deployTechniqueRadiusView.SetTroop(troop);
		}
		return deployTechniqueRadiusView;
	}

	protected override bool CheckIfCanPassThroughUI()
	{
		// A set button's own UI-blocking test decides; without one, only hovering an object that
		// contains a DeployCancelButton stops the input passing through.
		if (Button != null)
		{
			return !Button.DeployBlockedByUI(false);
		}
		UnityEngine.GameObject hoveredObject = UICamera.hoveredObject;
		if (hoveredObject != null)
		{
			DeployCancelButton cancelButton = hoveredObject.GetComponentInChildren<DeployCancelButton>();
			if (cancelButton != null)
			{
				return false;
			}
		}
		return true;
	}

	private void UpdateVisualisation(UnityEngine.Vector3 pos)
	{
		if (visualiser == null)
		{
			// If the prefab is missing, the visualiser stays null and loading is tried again on
			// the next end-point change.
			UnityEngine.GameObject prefab = ResourceLoader.Instance.Load(Config.UIConfig.troopTechniqueVisualiser) as UnityEngine.GameObject;
			if (prefab != null)
			{
				UnityEngine.GameObject visualiserObject = UnityEngine.Object.Instantiate(prefab);
				visualiser = visualiserObject.GetComponent<TroopTechniqueVisualiser>();
				visualiser.SetTroop(troop);
				visualiser.SetDeployPosition(pos);
			}
		}
		else
		{
			visualiser.SetDeployPosition(pos);
		}
	}

	/// <summary>
	/// Only Scout and Gunner techniques get a nonzero ring; every other technique, or no troop,
	/// gives range 0. For example, rocket variance 1.5 plus an on-destroy area range of min 1 and
	/// max 2 gives 1.5 + 2 = 3.5.
	/// </summary>
	private void SizeTargetZone()
	{
		float range = 0f;
		if (troop != null && EntityConfigUtils.GetTechnique(troop.TemplateAsTroop) != null)
		{
			com.torvinex.wolf.config.TechniqueTemplate technique = EntityConfigUtils.GetTechnique(troop.TemplateAsTroop);
			if (technique is com.torvinex.wolf.config.TechniqueScout || technique is com.torvinex.wolf.config.TechniqueGunner)
			{
				range = GetAreaOfEffect(GetSpawnedProjectile(technique));
			}
		}
		SetRange(range);
	}

	private com.torvinex.wolf.config.ProjectileTemplate GetSpawnedProjectile(com.torvinex.wolf.config.TechniqueTemplate technique)
	{
		// Only the first spawned projectile is considered.
		if (technique.abilityToCast.spawnProjectiles != null && technique.abilityToCast.spawnProjectiles.Length > 0)
		{
			return technique.abilityToCast.spawnProjectiles[0];
		}
		return null;
	}

	private float GetAreaOfEffect(com.torvinex.wolf.config.ProjectileTemplate proj)
	{
		float radius = 0f;
		if (proj != null)
		{
			if (proj.flightPath != null && proj.flightPath is com.torvinex.wolf.config.FlightPathRocket)
			{
				com.torvinex.wolf.config.FlightPathRocket flightPathRocket = proj.flightPath as com.torvinex.wolf.config.FlightPathRocket;
				radius += flightPathRocket.variance;
			}
			if (EntityTemplateCommonUtils.GetAbilitiesOnDestroy(proj).Length > 0)
			{
				com.torvinex.wolf.config.AbilityTemplate abilityTemplate = EntityTemplateCommonUtils.GetAbilitiesOnDestroy(proj)[0];
				// Taking the larger of min and max makes the result independent of their order; a
				// null range adds nothing.
				radius += ((abilityTemplate.areaRange != null) ? UnityEngine.Mathf.Max(abilityTemplate.areaRange.min, abilityTemplate.areaRange.max) : 0f);
			}
		}
		return radius;
	}
}
