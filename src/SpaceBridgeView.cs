/*
 * Background scene for the space bridge, where a camera moves along an animated rail and a tracker
 * follows the displayed troop. Awake zeroes the rail animation's speed. SetCameraPosition sets a
 * target normalized time and a smoothing time, and Update damps the animation toward that target
 * every frame. The tracker eases toward the troop's body centre plus Offset while a troop is
 * shown, and back to its starting position otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class SpaceBridgeView : DialogBackgroundSceneView<SpaceBridgeView>
{
	public Troop3DContainer TroopContainer;
	public GameObject RemoveVfxPrefab;
	public GameObject GenericRewardPrefab;
	[SerializeField]
	private GameObject SFXPrefab;
	[SerializeField]
	private Animation cameraRailsAnimation;

	public Material HighlightTroopMaterial;

	public Vector3 Offset{get;set;}
    
	private float cameraPosition = 0;
	private float cameraSpeed = 0;
	private float cameraVelocity = 0;
	private AnimationState cameraState;

	private GameObject genericRewardInstance;
    private Camera mainCamera;
	[SerializeField]
	private Transform cameraBotTracker;
	private Vector3 originalCamPosition;
	private Vector3 posVel;

	protected override void Awake()
	{
		LoadAudio();
		if (cameraRailsAnimation != null)
		{
			// Takes the rail's first animation state, which is driven by setting normalizedTime
			// rather than by playback.
			IEnumerator enumerator = cameraRailsAnimation.GetEnumerator();
			enumerator.MoveNext();
			cameraState = enumerator.Current as AnimationState;
			cameraState.normalizedSpeed = 0;
			mainCamera = cameraRailsAnimation.GetComponentInChildren<Camera>();
		}
		if(cameraBotTracker != null)
		{
			// This starting position is where the tracker returns when no troop is shown.
			originalCamPosition = cameraBotTracker.transform.position;
		}

		base.Awake();

		if (TroopContainer)
		{
			TroopContainer.NumIdleAnims = 1;
		}
	}

	protected override List<Camera> GetCameras()
	{
		// Reports only the rail camera to the base class when one was found.
		if(mainCamera != null)
		{
			List<Camera> list = new List<Camera>();
			list.Add(mainCamera);
			return list;
		}
		return base.GetCameras();
	}

	public void SetCameraPosition(float position, float speed)
	{
		cameraPosition = position;
		cameraSpeed = speed;

		// normalizedSpeed was zeroed in Awake, so the rail position comes from the damping in
		// Update.
		cameraRailsAnimation.Play();
	}

	public void ShowGenericReward()
	{
		if (genericRewardInstance == null)
		{
			genericRewardInstance = Instantiate(GenericRewardPrefab);
			genericRewardInstance.transform.SetParent(transform, false);
		}
	}

	public void ClearGenericReward()
	{
		if (genericRewardInstance != null)
		{
			// Unity's == null treats a destroyed object as null, so ShowGenericReward can create a
			// new instance once this one is gone.
			Destroy(genericRewardInstance);
		}
	}

	private void Update()
	{
		if(cameraState != null)
		{
			// cameraSpeed is the SmoothDamp smooth time in seconds, so larger values move the
			// camera more slowly; 0.5 gets close to the target in roughly half a second.
			cameraState.normalizedTime = Mathf.SmoothDamp(cameraState.normalizedTime, cameraPosition, ref cameraVelocity, cameraSpeed);
		}

		if(cameraBotTracker != null && TroopContainer != null && TroopContainer.HasTroop)
		{
			Vector3 target = TroopContainer.GetBodyCentre() + Offset;
			cameraBotTracker.transform.position = Vector3.SmoothDamp(cameraBotTracker.transform.position, 
																	target, 
																	ref posVel, 
																	0.05f);
		}
		else if(cameraBotTracker != null)
		{			
			cameraBotTracker.transform.position = Vector3.SmoothDamp(cameraBotTracker.transform.position, 
																	originalCamPosition, 
																	ref posVel, 
																	0.05f);
		}
	}

	private static void LoadAudio()
	{
		UnityAsset asset = Config.Shared.spaceBridge.sfxAsset;
		if (asset == null)
			asset = Config.SharedBaked.spaceBridge.sfxAsset;

		if(asset != null)
		{
			// Loaded under a fixed key, preferring the live config's asset over the baked one.
			ResourceLoader.Instance.LoadAudio("spacebridgeaudio", asset, false);
		}
	}
}
