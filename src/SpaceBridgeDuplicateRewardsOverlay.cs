/*
 * Shown for a duplicate troop unlock: it names the troop, shows its stars, then reveals the
 * troop's duplicate rewards one at a time in a centred row. SetUp builds a queue from the path's
 * duplicate rewards, or from a single spark currency reward when that array is empty, and starts
 * ProcessQueue. Each ShowReward places a new item, recomputes the row layout, waits, then calls
 * ProcessQueue again, so the rewards chain until the queue is empty. Update eases items into their
 * slots and speeds up waits while the mouse is held. Once the sequence ends, it stops the
 * coroutines and shows the continue button; OnClick runs the callback and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class SpaceBridgeDuplicateRewardsOverlay : BaseDialog
{
	private List<GameObject> createdObjects = new List<GameObject>();
	private List<Vector3> finalPositions = new List<Vector3>();
	private Action clickCallback;
	/// <summary>
	/// Seconds each reward is shown before the next one appears, before any fast-forward scaling.
	/// </summary>
	private float DEFAULT_DELAY = 1f;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private TroopStarComponent stars;
	[SerializeField]
	private GameObject RewardFocalPoint;
	[SerializeField]
	private BundleItem ItemPrefab;
	[SerializeField]
	private GameObject ContinueButton;
	private Queue<BaseReward> RewardQueue;
	/// <summary>
	/// A single velocity is shared by the SmoothDamp of every created item in Update.
	/// </summary>
	private Vector3 posVel;

	/// <summary>
	/// finishedSetup keeps Update's input and end handling off until SetUp has run; hasFinished
	/// makes StartEnd run only once.
	/// </summary>
	private bool finishedSetup;
	private bool hasFinished;
	private bool isPressing;

	private bool hasFinishedSequence;
	private bool finished;

	public static SpaceBridgeDuplicateRewardsOverlay Show(TroopUnlockReward reward, Action callback)
	{
		UnityAsset asset = Config.Shared.uiConfig.spaceBridgeDuplicateRewardsDialog ?? Config.SharedBaked.uiConfig.spaceBridgeDuplicateRewardsDialog;
		if(asset != null)
		{
			UnityEngine.Object obj = ResourceLoader.Instance.Load(asset);
			if(obj != null)
			{
				GameObject instance = RootUI.Instance.AddDialog(obj);
				SpaceBridgeDuplicateRewardsOverlay ret = instance.GetComponent<SpaceBridgeDuplicateRewardsOverlay>();
				ret.SetUp(reward, callback);
				return ret;
			}
		}
		// Returns null when neither config has the dialog asset or the asset fails to load.
		return null;
	}

	public void SetUp(TroopUnlockReward reward, Action callback)
	{
		// The continue button stays hidden until the reward sequence ends.
		GameObjectUtils.SetActiveIfExists(ContinueButton, false);
		clickCallback = null;
		if(callback != null)
		{
			clickCallback += callback;
		}
		TroopUpgradePath path = Config.Shared.GetTroopUpgradePathById(reward.troopUpgradePath_id);

		if(nameLabel != null)
		{
			string name = (path != null && path.troopIdentity != null) ? Lang.Tran(path.troopIdentity.name) : string.Empty;
			Dictionary<string, string> portraits = new Dictionary<string, string>
			{
				{ "troop", name }
			};
			nameLabel.text = Lang.Tran("spacebridge-dupe-troop", portraits, "Duplicate [troop]");
		}
		if(stars != null)
		{
			stars.SetTroop(path);
		}

		if(path != null)
		{
			if(RewardQueue == null)
			{
				RewardQueue = new Queue<BaseReward>();
			}
			if (path.duplicateRewards.Length > 0)
			{
				foreach (BaseReward br in path.duplicateRewards)
				{
					RewardQueue.Enqueue(br);
				}
			}
			else
			{//Throw in the old spark award
				var spark = new CurrencyReward
				{
					resource = new Resource
					{
						type = ResourceType.Spark,
						amount = path.sparkOnDuplicateUnlock,
					},
				};
				RewardQueue.Enqueue(spark);
			}
		}
		// finished is true when there was no path or nothing was queued. In that case ProcessQueue
		// marks the sequence done at once, and Update ends it on the next frame.
		finished = (RewardQueue == null ? 0 : RewardQueue.Count) == 0;
		ProcessQueue();

		finishedSetup = true;
	}

	public void OnClick()
	{
		if(clickCallback != null) 
		{
			clickCallback.Invoke();
		}
		Close();
	}

	protected override void Update()
	{
		for(int i = 0; i < createdObjects.Count; ++i)
		{
			if(i < finalPositions.Count)
			{
				Vector3 pos = finalPositions[i];
				// Only items that already have a computed slot are moved, all using the shared
				// posVel.
				createdObjects[i].transform.localPosition = Vector3.SmoothDamp(createdObjects[i].transform.localPosition, 
																				pos, 
																				ref posVel, 
																				0.05f);
			}
		}
		if(finishedSetup && !hasFinished)
		{
			base.Update();
			// Holding the left mouse button sets isPressing, which makes WaitLogic advance faster.
			if (Input.GetMouseButtonDown(0)) {
				isPressing = true;
			}
			else if (Input.GetMouseButtonUp(0)) {
				isPressing = false;
			}
			if(hasFinishedSequence)
			{
				finished = true;
			}
			if(finished && !hasFinished)
			{
				hasFinished = true;
				StartEnd();
			}
		}
	}

	IEnumerator WaitLogic(float delay)
	{
		float t = 0;
		while(t < delay)
		{
			// While pressing, time counts at the GameFeatures scale. With a scale of 4 and the 1
			// second default delay, the wait ends after about 0.25 s. Unscaled time keeps the wait
			// running even when the game's time scale is zero.
			t += !isPressing ? Time.unscaledDeltaTime : Time.unscaledDeltaTime * GameFeatures.Instance.SpaceBridge_DelayBetweenDuplicatesFastForwardScale;
			yield return null;
		}
	}

	private void ProcessQueue()
	{
		ProcessQueue(DEFAULT_DELAY);
	}

	private void ProcessQueue(float delay)
	{
		if(RewardQueue != null && RewardQueue.Count > 0)
		{
			BaseReward br = RewardQueue.Dequeue();
			StartCoroutine(ShowReward(br, delay));
		}
		else
		{
			hasFinishedSequence = true;
		}
	}

	private void StartEnd()
	{
		// Stops any pending ShowReward chain, so no more rewards appear after the end.
		StopAllCoroutines();
		GameObjectUtils.SetActiveIfExists(ContinueButton, true);
	}

	IEnumerator ShowReward(BaseReward reward, float delay)
	{
		if(RewardFocalPoint != null)
		{
			GameObject rewardItem = ResourceLoader.Instantiate(ItemPrefab.gameObject) as GameObject;
			rewardItem.transform.parent = RewardFocalPoint.transform;
			rewardItem.transform.localPosition = Vector3.zero;
			rewardItem.transform.localRotation = Quaternion.identity;
			rewardItem.transform.localScale = Vector3.one;
			Transform trans = rewardItem.transform;
			// The new item's bounds set the width of every slot, so all items are laid out as if
			// they were the same size.
			UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans);

			createdObjects.Add(rewardItem);
			Vector3 parentPos = RewardFocalPoint.transform.localPosition;
			// The row starts half its total width left of the focal point, and each item is
			// centred within its own width. With focal x 0, width 100 and 3 items, the start is
			// -150 and the centres are -100, 0 and 100.
			float start = parentPos.x - (bounds.size.x * createdObjects.Count * 0.5f);
			finalPositions.Clear();
			for(int i = 0; i < createdObjects.Count; ++i)
			{
				start += bounds.extents.x;
				Vector3 finalPos = new Vector3(start, 0, 0);
				if(createdObjects[i] == rewardItem)
				{
					// Only the new item snaps straight into its slot; earlier items are eased to
					// their new slots by Update.
					rewardItem.transform.localPosition = finalPos;
				}
				finalPositions.Add(finalPos);
				start += bounds.extents.x;
			}

			BundleItem bucBI = rewardItem.GetComponentInChildren<BundleItem>();
			if(bucBI != null)
			{
				bucBI.Setup(reward);
			}
		}
		// Waits, then chains to the next reward; the StopAllCoroutines in StartEnd breaks this
		// chain.
		yield return StartCoroutine(WaitLogic(delay));
		ProcessQueue();
	}
}
