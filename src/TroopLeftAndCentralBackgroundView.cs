/*
 * Drives a dialog background scene holding one main troop container and several minion containers.
 * The first SetTroop captures camera keyframes from two reference cameras, then deactivates those
 * cameras. SetupCentralPosition and SetupTroopLeftPosition move the main camera between the
 * captured framings. SetTroop also fills the minion containers, when the feature flag allows, with
 * troops spawned by the main troop's ability, swapping in rival-faction versions for troops of
 * another faction.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class TroopLeftAndCentralBackgroundView : DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>
{
	[SerializeField]
	private Troop3DContainer troopContainer;

	[SerializeField]
	private List<Troop3DContainer> minionContainers;

	[SerializeField]
	private Camera mainCamera;

	[SerializeField]
	private Animator cameraAnimator;

	[SerializeField]
	private Camera centralCamera;
	
	[SerializeField]
	private Camera troopLeftCamera;

	/// <summary>
	/// Captured once, the first time the matching camera is present, and reused for every later
	/// camera move.
	/// </summary>
	private CameraKeyframe centralCameraKeyframe;
	private CameraKeyframe troopLeftCameraKeyframe;

	public Camera Camera
	{
		get { return mainCamera; }
	}
	
	public Troop3DContainer TroopContainer
	{
		get { return troopContainer; }
	}

	protected override List<Camera> GetCameras()
	{
		var cameras = new List<Camera>();
		cameras.Add(mainCamera);
		
		return cameras;
	}

	/// <summary>
	/// Runs on each SetTroop call, but each keyframe is captured only once. The main camera is
	/// always switched on, while the reference cameras are switched off unless one of them is the
	/// main camera.
	/// </summary>
	protected void CheckCameraCaptures()
	{
		if(centralCamera && centralCameraKeyframe == null)
		{
			centralCameraKeyframe = new CameraKeyframe();
			centralCameraKeyframe.Capture(centralCamera);
		}

		if(troopLeftCamera && troopLeftCameraKeyframe == null)
		{
			troopLeftCameraKeyframe = new CameraKeyframe();
			troopLeftCameraKeyframe.Capture(troopLeftCamera);
		}
		
		//Turn cameras off until user is in Troop Select, to save CPU usage
		if(mainCamera) mainCamera.gameObject.SetActive(true);
		if(troopLeftCamera && troopLeftCamera != mainCamera) troopLeftCamera.gameObject.SetActive(false);
		if(centralCamera && centralCamera != mainCamera) centralCamera.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the animator's "central" flag and applies the captured central framing; with no
	/// captured keyframe only the animator flag changes.
	/// </summary>
	public void SetupCentralPosition(bool animate)
	{
		if(cameraAnimator)
		{
			cameraAnimator.SetBoolIfExists("central", true);
		}

		if (centralCameraKeyframe != null)
		{
			centralCameraKeyframe.SetOn(mainCamera, animate);
		}
	}

	public void SetupTroopLeftPosition(bool animate)
	{
		if(cameraAnimator)
		{
			cameraAnimator.SetBoolIfExists("central", false);
		}

		if (troopLeftCameraKeyframe != null)
		{
			troopLeftCameraKeyframe.SetOn(mainCamera, animate);
		}
	}

	public void SetTroop(TroopTemplate troop, bool isStasisLocked)
	{
		CheckCameraCaptures();
		if (troopContainer)
		{
			troopContainer.Setup(troop, isStasisLocked);
		}

		if (minionContainers != null && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ShowMinionsInSpaceship))
		{
			
			var minionTroops = new List<TroopTemplate>();
			if(troop != null && EntityConfigUtils.GetTechnique(troop) != null && EntityConfigUtils.GetTechnique(troop).abilityToCast != null)
			{
				TroopTemplate[] spawntTroops = EntityConfigUtils.GetTechnique(troop).abilityToCast.spawnTroops;

				if (spawntTroops != null)
				{
					foreach (var minionTemplate in spawntTroops)
					{
						TroopTemplate minionToUse = minionTemplate;
						// A minion from a faction other than the player's is replaced by the same
						// level on the rival path. If that lookup returns null, the minion is
						// dropped.
						if (minionToUse.troopUpgradePath != null && minionToUse.troopUpgradePath.troopIdentity != null && Session.HasProfile && Session.Instance.Profile.Faction.HasFaction() && minionToUse.troopUpgradePath.troopIdentity.faction_id != Session.Instance.Profile.Faction.Faction.id)
						{
							//This is rival sumoners power
							TroopUpgradePath rivalPath = minionToUse.troopUpgradePath.rivalUpgradePath;
							if (rivalPath != null)
							{
								minionToUse = EntityConfigUtils.FindTroopByPathAndLevel(rivalPath,minionToUse.level);
							}
						}
						if (minionToUse != null)
						{
							minionTroops.Add(minionToUse);
						}
					}
				}
			}

			// Minions map to containers by index. Example: 3 containers and 2 minions fill the
			// first two and clear the third with Setup(null); a locked troop clears every minion
			// container.
			for (int i = 0; i < minionContainers.Count; i++)
			{
				Troop3DContainer minionContainer = minionContainers[i];
				if (minionContainer != null)
				{
					if (i < minionTroops.Count && !isStasisLocked)
					{
						TroopTemplate minionTroop = minionTroops[i];
						minionContainer.Setup(minionTroop, false);

						// Update the background one to make sure it's set near it's idle pose
						TroopViewComponent t = minionContainer.GetTroop();
						if (t != null)
						{
							RandomMotion randomMotion = t.gameObject.GetComponentInChildren<RandomMotion>();
							if (randomMotion != null)
							{
								// Enabling and then stepping RandomMotion 100 times advances the
								// background model toward its idle motion before it is shown.
								randomMotion.OnEnable();
								for (int j = 0; j < 100; j++)
								{
									randomMotion.Update();
								}
							}
						}
					}
					else
					{
						minionContainer.Setup(null, false);
					}
				}
			}
		}
	}
	
	public void HandleTap()
	{
		if (troopContainer)
		{
			troopContainer.HandleTap();
		}
	}

	/// <summary>
	/// Forwards to the main container, which ignores the request when the troop cannot change form.
	/// </summary>
	public void SetChangeFormState(bool vehicle)
	{
		if (troopContainer)
		{
			troopContainer.SetChangeFormState(vehicle);
		}
	}

	public void DisableCameraAnimation()
	{
		if (cameraAnimator)
		{
			cameraAnimator.enabled = false;
		}
	}

	public void EnableCameraAnimation()
	{
		if (cameraAnimator)
		{
		}
	}
}
