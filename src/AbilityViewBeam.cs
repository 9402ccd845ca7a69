/*
 * Shows a beam from an ability's caster to its target. HandleAbilityCasted either reactivates the
 * beam kept from the previous cast of the same template, or releases that beam and loads a new
 * model. It also stores the cast data, template and world that UpdateBeamPosition needs. Update
 * then moves the beam each frame while its countdown lasts and hides it once the countdown ends,
 * and DestroyBeam releases the model.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityViewBeam
{
	private CastData castData = null;
	private com.torvinex.wolf.config.AbilityTemplate ability = null;
	private TorviNexBeamEffect beam = null;
	private Model beamModel = null;
	/// <summary>
	/// Seconds the beam stays shown, and Update repositions it while this is at least zero. For
	/// example, persistTime 0.5 with 0.2-second frames goes 0.3, 0.1, -0.1, so the beam is hidden
	/// on the third frame.
	/// </summary>
	private float killCountdown;
	private TileWorld theWorld = null;
	private GameObject trackedVfxNode = null;

	public void HandleAbilityCasted( com.torvinex.wolf.config.BeamTemplate beamTemplate, CastData cast, com.torvinex.wolf.config.AbilityTemplate abilityTemplate, TileWorld world)
	{
		castData = cast;
		theWorld = world;

		if (beamTemplate != null)
		{
			// This is a reference comparison: a repeat cast of the same template keeps the loaded
			// beam and only restarts its countdown.
			if (ability == abilityTemplate)
			{
				killCountdown = beamTemplate.persistTime;

				// Turning on a beam that has already been previously spawned and prepared
				if (beam != null)
				{
					beam.gameObject.SetActive(true);
				}
			}
			else
			{
				if (beam != null)
				{
					// Releasing the current beam to switch to a new beam
					beamModel.Release();
					beam = null;
					beamModel = null;
				}

				// Loading the beam, if necessary
				if (beamTemplate.beamAsset != null)
				{
					beamModel = EntityModelFactory.Instance.GetModelForAsset(beamTemplate.beamAsset);
					if (beamModel != null)
					{
						beamModel.transform.position = Vector3.zero;
						beamModel.transform.rotation = Quaternion.Euler(Vector3.zero);
						beam = beamModel.GetComponentInChildren<TorviNexBeamEffect>();
						if (beam == null)
						{
							beamModel.Release();
						}

						ICollection<GameObject> vfxNodes = null;

						VFXNodeHolder vfxNodeHolder = null;
						// The start anchor comes from the caster's troop sub-view, or from its
						// building sub-view only when there is no troop view with an active
						// sub-view.
						if(cast != null && cast.Producer != null && WorldView.Current != null)
						{
							EntityView entityView = WorldView.Current.FindView(cast.Producer);
							if(entityView != null)
							{
								TroopViewComponent troopViewComponent = entityView.FindViewComponent<TroopViewComponent>();
								if (troopViewComponent != null && troopViewComponent.activeSubView != null)
								{
									vfxNodeHolder = troopViewComponent.activeSubView.VFXNodeHolder;
								}
								else
								{
									BuildingViewComponent buildingViewComponent = entityView.FindViewComponent<BuildingViewComponent>();
									if (buildingViewComponent != null && buildingViewComponent.ActiveSubView != null)
									{
										vfxNodeHolder = buildingViewComponent.ActiveSubView.VFXNodeHolder;
									}
								}								
							}
						}

						if (vfxNodeHolder != null)
						{
							vfxNodes = vfxNodeHolder.FxNodes;
						}

						// NoType on the ability means it names no node, so the projectile spawn
						// node is used instead.
						com.torvinex.wolf.config.VFXNodeType nodeType = com.torvinex.wolf.config.VFXNodeType.ProjectileSpawn;
						if (abilityTemplate != null
						&&  abilityTemplate.vfxNode != com.torvinex.wolf.config.VFXNodeType.NoType)
						{
							nodeType = abilityTemplate.vfxNode;
						}

						// Cleared before each lookup so that a node from an earlier caster is not
						// tracked.
						trackedVfxNode = null;
						if(vfxNodes != null)
						{
							GameObject targetNode = VFXUtils.GetNodeOfType(vfxNodes, nodeType);
							if (targetNode != null)
							{
								trackedVfxNode = targetNode;
							}
						}
					}

					if (beam != null)
					{
						killCountdown = beamTemplate.persistTime;
						UpdateBeamPosition();
					}
				}
			}

			// Stored so the next cast can compare against it; a null beamTemplate leaves it
			// unchanged.
			ability = abilityTemplate;
		}
		else if (beam != null)
		{
			beam.gameObject.SetActive(false);
		}
	}

	void UpdateBeamPosition()
	{
		if (beam != null
		&&  castData != null
		&&  ability != null
		&&  theWorld != null)
		{
			if (trackedVfxNode != null)
			{
				beam.SetStartPos(trackedVfxNode.transform.position);
			}
			else
			{
				// Without a tracked node, the start is the computed spawn point raised to
				// projectileHeight plus the producer's flight height, so 1.5 and 2 give a start
				// height of 3.5.
				Vector2 point =  AbilityCaster.GenerateSpawnPosition(castData, ability, theWorld);

				Vector3 startWorldPos = TileViewUtils.ModelToView(point);
				startWorldPos.y = ability.projectileHeight + castData.Producer.Position.FlightHeight;
				beam.SetStartPos(startWorldPos);
			}

			// The end is the cast's TargetPosition unless a target entity exists, in which case it
			// is that entity's center plus its template's projectile target height.
			Vector3 endWorldPos = castData.TargetPosition;
			if (castData.Target != null)
			{
				endWorldPos = TileViewUtils.ModelToView(castData.Target.CenterPosition);
				if (castData.Target.Template != null)
				{
					endWorldPos.y = endWorldPos.y + EntityTemplateCommonUtils.GetProjectileTargetHeight(castData.Target.Template)
					;
				}
			}

			beam.SetEndPos(endWorldPos);
		}
	}

	/// <summary>
	/// Only hides the beam; the model stays loaded, so a later cast of the same template can
	/// reactivate it.
	/// </summary>
	public void HandleAbilityCancelled( com.torvinex.wolf.config.BeamTemplate beamTemplate )
	{
		if (beam != null)
		{
			beam.gameObject.SetActive(false);
		}
	}

	public void Update()
	{
		if (killCountdown >= 0f)
		{
			UpdateBeamPosition();

			killCountdown -= Time.deltaTime;
			if (killCountdown <= 0f && beam != null)
			{
				beam.gameObject.SetActive(false);
			}
		}
	}

	public void DestroyBeam()
	{
		if (beam != null)
		{
			beamModel.Release();
			beam = null;
			beamModel = null;
		}
	}
}
