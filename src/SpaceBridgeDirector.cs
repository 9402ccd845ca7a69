/*
 * Plays the animated reveal of a chest's contents on the background view by running configured
 * keyframes as parallel coroutines. StartSequence picks a sequence from config, based on whether a
 * troop reward is new or a duplicate and on its stars, and starts one coroutine per keyframe. Each
 * coroutine waits for its start time, spawns a prefab, posts a sound, shows or clears the reward
 * and moves the camera, then cleans up after its end time. activeKeyframes counts the unfinished
 * coroutines, and the last one to finish raises OnSequenceFinished. Setup must supply the view
 * before any sequence runs.
 */
using System;
using System.Collections;
using com.torvinex.wolf.config;
using UnityEngine;
using com.torvinex.wolf.model;

public class SpaceBridgeDirector : MonoBehaviour
{
	public static string NEW_ITEM = "new_item";

	public static string DUPLICATE_ITEM = "duplicate_item";

	public event Action OnSequenceFinished;

	/// <summary>
	/// True from StartSequence until the last keyframe finishes; the endless warmup keyframe never
	/// counts.
	/// </summary>
	public bool IsRunning
	{
		get
		{
			return this.activeKeyframes > 0;
		}
	}

	private void Awake()
	{
		// Parent for the prefabs that keyframes spawn, so a new sequence can clear them all in one
		// place.
		this.spawnedElements = new GameObject("SpawnedElements").transform;
		this.spawnedElements.SetParent(base.transform, false);
	}

	public void Setup(SpaceBridgeView spaceBridge)
	{
		this.spaceBridge = spaceBridge;
		this.hasPlayedDupeSting = false;
	}

	public void WarmupSequence()
	{
		if (this)
		{
			SpaceBridgeSequenceTemplate spaceBridgeSequenceTemplate = Config.Shared.spaceBridge.sequences[0];
			if (spaceBridgeSequenceTemplate != null && spaceBridgeSequenceTemplate.keyframes != null && spaceBridgeSequenceTemplate.keyframes.Length > 0)
			{
				SpaceBridgeSequenceKeyframeTemplate keyframe = spaceBridgeSequenceTemplate.keyframes[0];
				if (keyframe != null)
				{
					// In endless mode this keyframe's prefab and camera state remain until the
					// next StartSequence or StopSequence stops it.
					base.StartCoroutine(this.KeyframeUpdate(keyframe, true));
				}
			}
		}
	}

	public bool StartSequence(BaseReward reward, int overrideStars = -1)
	{
		// Stops any warmup or earlier keyframes before the state is reset.
		base.StopAllCoroutines();
		int i;
		// Destroy is deferred to the end of the frame, so childCount does not shrink during this
		// loop.
		for (i = 0; i < this.spawnedElements.childCount; i++)
		{
			UnityEngine.Object.Destroy(this.spawnedElements.GetChild(i).gameObject);
		}
		if (this.spaceBridge != null && this.spaceBridge.TroopContainer != null)
		{
			this.spaceBridge.TroopContainer.Setup(null, false, false, false, false, false);
		}
		this.isDuplicate = false;
		this.troopRewardTemplate = null;
		SpaceBridgeSequenceTemplate spaceBridgeSequenceTemplate = null;
		SpaceBridgeSequenceTemplate[] sequences = Config.Shared.spaceBridge.sequences;
		if (sequences.Length > 0)
		{
			if (reward is TroopUnlockReward)
			{
				string troopUpgradePathId = (reward as TroopUnlockReward).troopUpgradePath_id;
				TroopLevelTO troopLevelByUpgradePathId = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troopUpgradePathId);
				// A just-unlocked troop uses the star override when it is positive, otherwise the
				// upgrade path's star rating; any other troop is treated as a duplicate with one
				// star.
				if (Session.Instance.Profile.Troops.HasJustUnlockedTroop(troopUpgradePathId))
				{
					int stars = overrideStars;
					if (overrideStars <= 0)
					{
						stars = Config.Shared.GetTroopUpgradePathById(troopUpgradePathId).troopStars;
					}
					foreach (SpaceBridgeSequenceTemplate candidate in sequences)
					{
						if (spaceBridgeSequenceTemplate == null || (spaceBridgeSequenceTemplate.maxStarsRequired < candidate.maxStarsRequired && stars <= candidate.maxStarsRequired))
						{
							spaceBridgeSequenceTemplate = candidate;
						}
					}
					// The sequence used is the one that the Find returns for stars <=
					// maxStarsRequired.
					spaceBridgeSequenceTemplate = ArrayUtils.Find<SpaceBridgeSequenceTemplate>(sequences, (SpaceBridgeSequenceTemplate sequence) => stars <= sequence.maxStarsRequired);
				}
				else
				{
					int stars = 1;
					foreach (SpaceBridgeSequenceTemplate candidate in sequences)
					{
						if (spaceBridgeSequenceTemplate == null || (spaceBridgeSequenceTemplate.maxStarsRequired < candidate.maxStarsRequired && stars <= candidate.maxStarsRequired))
						{
							spaceBridgeSequenceTemplate = candidate;
						}
					}
					spaceBridgeSequenceTemplate = ArrayUtils.Find<SpaceBridgeSequenceTemplate>(sequences, (SpaceBridgeSequenceTemplate sequence) => stars <= sequence.maxStarsRequired);
					this.isDuplicate = true;
				}
				// The unlock flag is cleared here so the next reward is judged afresh.
				Session.Instance.Profile.Troops.ClearJustUnlockedTroop();
				if (troopLevelByUpgradePathId != null)
				{
					this.troopRewardTemplate = TroopUtils.GetTemplate(troopLevelByUpgradePathId);
				}
			}
			else
			{
				// Non-troop rewards always use the first configured sequence.
				spaceBridgeSequenceTemplate = sequences[0];
			}
		}
		if (spaceBridgeSequenceTemplate != null && spaceBridgeSequenceTemplate.keyframes.Length > 0)
		{
			// Set before the coroutines start, so IsRunning is already true when this method
			// returns.
			this.activeKeyframes = spaceBridgeSequenceTemplate.keyframes.Length;
			for (i = 0; i < this.activeKeyframes; i++)
			{
				base.StartCoroutine(this.KeyframeUpdate(spaceBridgeSequenceTemplate.keyframes[i], false));
			}
		}
		return this.IsRunning;
	}

	private IEnumerator KeyframeUpdate(SpaceBridgeSequenceKeyframeTemplate keyframe, bool endless)
	{
		yield return new WaitForSeconds(keyframe.startTime);
		// Example: startTime 1 and endTime 3 give a delay of 2, so the prefab lives from 1s to 3s;
		// an endTime before startTime gives 0.
		float delay = Mathf.Max(0f, keyframe.endTime - keyframe.startTime);
		GameObject prefabInst = null;
		if (keyframe.prefab != null)
		{
			prefabInst = (UnityEngine.Object.Instantiate(ResourceLoader.Instance.Load(keyframe.prefab) as GameObject) as GameObject);
			prefabInst.transform.SetParent(this.spawnedElements, true);
		}
		if (!string.IsNullOrEmpty(keyframe.soundEvent))
		{
			Sound.PostEvent(keyframe.soundEvent, null, false);
		}
		if (this.troopRewardTemplate != null)
		{
			if (keyframe.showReward)
			{
				// Clears the container and then refills it, so each showReward keyframe shows the
				// troop afresh.
				this.spaceBridge.TroopContainer.Setup(null, false, false, false, false, false);
				this.spaceBridge.TroopContainer.Setup(this.troopRewardTemplate, this.isDuplicate, false, !this.isDuplicate, false, false);
				this.PlaySting(this.isDuplicate);
			}
		}
		else
		{
			if (!keyframe.highlightReward)
			{
				this.spaceBridge.ClearGenericReward();
			}
			else
			{
				if (keyframe.showReward)
				{
					this.spaceBridge.ShowGenericReward();
				}
			}
		}
		if (keyframe.moveCamera != null)
		{
			// The second argument is 1 divided by speed, so a speed of 2 gives 0.5.
			this.spaceBridge.SetCameraPosition(keyframe.moveCamera.position, 1f / keyframe.moveCamera.speed);
		}
		if (endless)
		{
			for (;;)
			{
				yield return null;
			}
		}
		yield return new WaitForSeconds(delay);
		if (prefabInst != null)
		{
			UnityEngine.Object.Destroy(prefabInst);
		}
		if (!string.IsNullOrEmpty(keyframe.soundEvent) && delay > 0f)
		{
			Sound.PostStopEvent(keyframe.soundEvent, null);
		}
		this.activeKeyframes--;
		// The last keyframe to finish ends the sequence.
		if (this.activeKeyframes == 0)
		{
			this.StopSequence();
		}
		yield break;
	}

	private void StopSequence()
	{
		this.troopRewardTemplate = null;
		// Also stops an endless warmup keyframe.
		base.StopAllCoroutines();
		this.activeKeyframes = 0;
		if (this.OnSequenceFinished != null)
		{
			this.OnSequenceFinished();
		}
	}

	public bool WasDupe()
	{
		return this.isDuplicate;
	}

	public void RemoveReward(bool withVfx = true)
	{
		if (this.spaceBridge != null)
		{
			// A troop on display is cleared, with the remove effect and warp sound only when the
			// prefab exists and withVfx is set; otherwise the generic reward is cleared.
			if (this.spaceBridge.TroopContainer != null && this.spaceBridge.TroopContainer.HasTroop)
			{
				if (this.spaceBridge.RemoveVfxPrefab != null)
				{
					if (withVfx)
					{
						UnityEngine.Object.Instantiate(this.spaceBridge.RemoveVfxPrefab);
						Sound.PostEvent(TroopUtils.WARP_SFX, null, false);
					}
				}
				this.spaceBridge.TroopContainer.Setup(null, false, false, false, false, false);
			}
			else
			{
				this.spaceBridge.ClearGenericReward();
			}
		}
	}

	public void ResetCamera()
	{
		this.spaceBridge.SetCameraPosition(0f, 1f / Config.Shared.spaceBridge.cameraResetSpeed);
	}

	private void PlaySting(bool duplicate)
	{
		// The duplicate sting plays at most once until Setup runs again, while the new-item sting
		// plays every time.
		if (!this.isDuplicate)
		{
			Sound.PostEvent(SpaceBridgeDirector.NEW_ITEM, null, false);
		}
		else
		{
			if (!this.hasPlayedDupeSting)
			{
				Sound.PostEvent(SpaceBridgeDirector.DUPLICATE_ITEM, null, false);
				this.hasPlayedDupeSting = true;
			}
		}
	}

	private int activeKeyframes;

	private TroopTemplate troopRewardTemplate;

	private SpaceBridgeView spaceBridge;

	private bool isDuplicate;

	private Transform spawnedElements;

	private bool hasPlayedDupeSting;
}
