/*
 * Shows the potential troop's name, stars and level-one class icon while an exit effect plays. It
 * then invokes the callback once, after two seconds or sooner if the player clicks. SetUp resets
 * the flags and starts VFXWait; Update watches for a click that cuts the wait short and fires the
 * callback once the wait completes.
 */
using System;
using System.Collections;
using com.torvinex.wolf.config;
using UnityEngine;

public class SpaceBridgeSparkOverlay : MonoBehaviour
{
	private Action clickCallback;
	[SerializeField]
	private UILabel potentialTroopLabel;
	[SerializeField]
	private TroopStarComponent troopStars;
	[SerializeField]
	private GameObject exitVFX;
	[SerializeField]
	private UISprite classIcon;
	private bool skipWait;
	private bool finishedVFX;
	private bool hasFinished;

	private void Awake()
	{
		GameObjectUtils.SetActiveIfExists(exitVFX, false);
	}

	public void SetUp(TroopUnlockReward reward, Action callback)
	{
		skipWait = false;
		finishedVFX = false;
		hasFinished = false;
		clickCallback = null;
		if(callback != null)
		{
			clickCallback += callback;
		}
		TroopUpgradePath path = Config.Shared.GetTroopUpgradePathById(reward.troopUpgradePath_id);

		if(potentialTroopLabel != null)
		{
			potentialTroopLabel.text = (path != null && path.troopIdentity != null) ? Lang.Tran(path.troopIdentity.name) : string.Empty;
		}
		if(troopStars != null)
		{
			troopStars.SetTroop(path);
		}

		if(path != null && classIcon != null)
		{
			TroopTemplate template = TroopUtils.GetTroopLevel(path, 1);
			ResourceLoader.Instance.LoadInto(classIcon, TroopUtils.GetTroopClass(template).icon, true);
		}

		// Turning the effect off before turning it on restarts it even if it was already active.
		GameObjectUtils.SetActiveIfExists(exitVFX, false);
		GameObjectUtils.SetActiveIfExists(exitVFX, true);

		StartCoroutine(VFXWait(2f));
	}

	IEnumerator WaitLogic(float delay)
	{
		float t = 0;
		// Once skipWait is set by a click, the loop exits on its next check.
		while(t < delay && !skipWait)
		{
			t += Time.unscaledDeltaTime;
			yield return null;
		}
	}

	IEnumerator VFXWait(float delay)
	{
		yield return StartCoroutine(WaitLogic(delay));
		finishedVFX = true;
	}

	protected void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			skipWait = true;
		}
		if(finishedVFX && !hasFinished)
		{
			hasFinished = true;
			// Stopping the coroutines ends the wait, and hasFinished makes the callback run only
			// once per SetUp.
			StopAllCoroutines();
			if(clickCallback != null) 
			{
				clickCallback.Invoke();
			}
		}
	}
}
