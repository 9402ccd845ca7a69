/*
 * Runs the dialog where supply-drop chests are opened and their contents revealed by a background
 * animation. On Awake it wires the chest selector, subscribes to reward and inventory events, and
 * routes unclaimed chest rewards into the stash. On transition in it refreshes the carousel,
 * ensures the background scene and attaches one SpaceBridgeDirector to it. Confirming a chest
 * consumes it; the applied reward triggers RewardReceived, which preloads any troop assets and
 * starts the director's sequence, and SequenceFinished chooses the overlay or dialog that follows.
 * The director field is shared by most steps and gates opening, the shop and blocking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using com.torvinex.wolf;

public class SpaceBridgeDialog : BaseDialog
{
	public override bool HasBlurredBackground
	{
		get
		{
			return false;
		}
	}

	public override bool IsBlocking
	{
		get
		{
			// Blocks whenever the dialog is visible, and also while a sequence is playing even if
			// the dialog is hidden.
			return base.gameObject.activeInHierarchy || !this.CanOpen();
		}
	}

	private bool CanOpen()
	{
		return this.director == null || !this.director.IsRunning;
	}

	private void Awake()
	{
		if (this.chestRooster != null)
		{
			this.chestRooster.SetRoosterFormula(new RoosterDelegate(ConfigUtils.GetRoosterCountForChestShopCategory));
		}
		// Lets the selector refuse to open chests while the director's sequence is running.
		this.chestSelector.CanOpen += new Func<bool>(this.CanOpen);
		this.chestSelector.OnConfirmed += new Action<DraggableChestItem>(this.ChestConfirmed);
		this.Register();
		this.hiddenDuringSequence.SetActiveIfExists(true);
		this.troopUnlockedOverlay.SetActiveIfExists(false);
		this.convertToSparkOverlay.SetActiveIfExists(false);
		RewardNotification.OverrideRewardHandler(new RewardNotification.RewardHandlerDelegate(this.HandleReward));
	}

	private void InventoryUpdated()
	{
		if (base.gameObject.activeInHierarchy)
		{
			this.RefreshCarousel();
		}
	}

	/// <summary>
	/// Returning true marks the reward as handled. Only unclaimed chest rewards are stashed; every
	/// other reward returns false.
	/// </summary>
	private bool HandleReward(RewardTO reward)
	{
		bool result = false;
		if (reward.rewardTemplate is ChestReward && !reward.claimed)
		{
			StashRewardCommand.CreateAndEnqueue(Session.Instance.Profile, reward);
			result = true;
		}
		return result;
	}

	public static Coroutine Preload(Action<float, float, string> onProgress)
	{
		return ResourceLoader.Instance.PreloadBySingleAssetId(delegate(GameConfig config)
		{
			return config.uiConfig.spaceBridgeBackground_id;
		}, onProgress);
	}

	protected override void TransitionDialogIn()
	{
		base.TransitionDialogIn();
		this.RefreshCarousel();
		DialogBackgroundSceneView<SpaceBridgeView>.Ensure(Config.Shared.uiConfig.spaceBridgeBackground, true);
		// The director is created only once and lives on the background view's object, so later
		// transitions reuse it.
		if (DialogBackgroundSceneView<SpaceBridgeView>.Instance != null && this.director == null)
		{
			this.director = DialogBackgroundSceneView<SpaceBridgeView>.Instance.gameObject.AddComponent<SpaceBridgeDirector>();
			this.director.OnSequenceFinished += new Action(this.SequenceFinished);
			this.director.Setup(DialogBackgroundSceneView<SpaceBridgeView>.Instance);
		}
	}

	private void Register()
	{
		if (Session.Exists)
		{
			UserProfile profile = Session.Instance.Profile;
			UserRecords records = profile.Records;
			// Removing before adding keeps repeated calls from subscribing the same handler twice.
			records.OnRewardApplied -= new Action<BaseReward>(this.RewardReceived);
			records.OnRewardApplied += new Action<BaseReward>(this.RewardReceived);
			profile.Inventory.InventoryChanged -= new Action(this.InventoryUpdated);
			profile.Inventory.InventoryChanged += new Action(this.InventoryUpdated);
		}
	}

	private void Unregister()
	{
		if (Session.HasProfile)
		{
			Session.Instance.Profile.Records.OnRewardApplied -= new Action<BaseReward>(this.RewardReceived);
			Session.Instance.Profile.Inventory.InventoryChanged -= new Action(this.InventoryUpdated);
		}
	}

	private void RewardReceived(BaseReward reward)
	{
		// The this check covers a destroyed component. A reward starts the sequence only while the
		// dialog is visible, when it comes from a supply drop, and when the director exists and is
		// idle.
		if (this && base.gameObject.activeInHierarchy && reward != null && ConfigUtils.IsFromSupplyDrop(reward) && this.director != null && !this.director.IsRunning)
		{
			base.StartCoroutine(this.PreloadAndThenStartSequence(reward));
		}
	}

	private IEnumerator PreloadAndThenStartSequence(BaseReward reward)
	{
		// For a troop unlock, the bundle holding the level-1 troop's UI prefab is loaded before
		// the sequence starts, with the main UI hidden during the load.
		if (reward != null && reward is TroopUnlockReward)
		{
			TroopUnlockReward trTroopUnlockReward = reward as TroopUnlockReward;
			TroopUpgradePath trTroopUpgradePath = trTroopUnlockReward.troopUpgradePath;
			if (trTroopUpgradePath != null)
			{
				TroopTemplate trTemplate = TroopUtils.GetTroopLevel(trTroopUpgradePath, 1);
				UnityAsset trUiPrefabAsset = TroopUtils.GetUiPrefabAsset(trTemplate, false);
				if (trUiPrefabAsset != null)
				{
					string trBundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(trUiPrefabAsset.id);
					if (!string.IsNullOrEmpty(trBundleName))
					{
						this.hiddenDuringSequence.SetActiveIfExists(false);
						yield return ResourceLoader.Instance.LoadBundlesAsync(new string[]
						{
							trBundleName
						}, null, null);
					}
				}
			}
			else
			{
				// A missing upgrade path is logged, and the sequence still starts afterwards.
				Logger.ErrorCh("config", ErrorCodes.TroopMissing, new object[]
				{
					"Troop upgrade path not found " + trTroopUnlockReward.troopUpgradePath_id
				});
			}
		}
		this.StartSequence(reward);
		yield break;
	}

	private void StartSequence(BaseReward reward)
	{
		// Clears any camera offset left by a previous troop reveal.
		DialogBackgroundSceneView<SpaceBridgeView>.Instance.Offset = default(Vector3);
		// The main UI stays visible when the director could not start, for example when there is
		// no matching sequence or no keyframes.
		if (this.director.StartSequence(reward, this.chestRewardDisplayStars))
		{
			this.hiddenDuringSequence.SetActiveIfExists(false);
		}
		else
		{
			this.hiddenDuringSequence.SetActiveIfExists(true);
		}
		DialogContext.content = "sequence";
		base.ApplyContext();
	}

	private void SequenceFinished()
	{
		// Only the newest recent reward is shown; with an empty list nothing happens.
		List<RewardTO> recentRewards = Session.Instance.Profile.Records.RecentRewards;
		if (recentRewards.Count > 0)
		{
			bool showGenericDialog = true;
			RewardTO trRewardTO = recentRewards[recentRewards.Count - 1];
			if (trRewardTO.rewardTemplate != null && trRewardTO.rewardTemplate is TroopUnlockReward)
			{
				// Shifts the background sideways by the configured offset for the troop reveal.
				DialogBackgroundSceneView<SpaceBridgeView>.Instance.Offset = new Vector3(Config.Shared.spaceBridge.cameraOffsetX, 0f, 0f);
				if (this.director != null && this.director.WasDupe())
				{
					TroopUnlockReward trTroopUnlockReward = trRewardTO.rewardTemplate as TroopUnlockReward;
					StoredResources resources = Session.Instance.Profile.Resources;
					TroopUpgradePath troopUpgradePathById = Config.Shared.GetTroopUpgradePathById(trTroopUnlockReward.troopUpgradePath_id);
					// Example: with 500 Spark held and a duplicate worth 50, the counter shows 450
					// and stops updating by itself.
					if (troopUpgradePathById != null && this.sparkResource != null)
					{
						this.sparkResource.Auto = false;
						this.sparkResource.SetAmount(resources.Get(ResourceType.Spark) - TroopUtils.GetDuplicateSparkAmount(troopUpgradePathById), false);
					}
					if (this.showInterim && this.convertToSparkOverlay != null)
					{
						this.convertToSparkOverlay.gameObject.SetActive(true);
						this.convertToSparkOverlay.SetUp((TroopUnlockReward)trRewardTO.rewardTemplate, delegate
						{
							this.convertToSparkOverlay.gameObject.SetActive(false);
							this.ShowDuplicateRewards(trTroopUnlockReward);
							var overlay = SpaceBridgeDuplicateRewardsOverlay.Show(trTroopUnlockReward, new Action(this.OnConvertedToSparkClicked));
							if (overlay == null)
							{
								this.hiddenDuringSequence.SetActiveIfExists(true);
							}
						});
					}
					else
					{
						this.ShowDuplicateRewards(trTroopUnlockReward);
					}
					showGenericDialog = false;
				}
				else
				{
					if (this.troopUnlockedOverlay != null)
					{
						this.troopUnlockedOverlay.gameObject.SetActive(true);
						this.troopUnlockedOverlay.SetUp(trRewardTO.rewardTemplate as TroopUnlockReward, new Action(this.OnTroopShown));
						showGenericDialog = false;
					}
				}
			}
			// Non-troop rewards, and new troops when there is no troop overlay, end in a generic
			// reward dialog whose closing resets the camera.
			if (showGenericDialog)
			{
				Sound.PostEvent(SpaceBridgeDirector.DUPLICATE_ITEM, null, false);
				this.director.RemoveReward(false);
				this.hiddenDuringSequence.SetActiveIfExists(true);
				RewardDialog rewardDialog = RewardDialog.Show(recentRewards[recentRewards.Count - 1]);
				rewardDialog.Closed += delegate(SABaseDialog _)
				{
					this.director.ResetCamera();
				};
			}
		}
	}

	private void ShowDuplicateRewards(TroopUnlockReward troopUnlockReward)
	{
		this.director.RemoveReward(false);
		var overlay = SpaceBridgeDuplicateRewardsOverlay.Show(troopUnlockReward, new Action(this.OnConvertedToSparkClicked));
		if (overlay == null)
		{
			this.hiddenDuringSequence.SetActiveIfExists(true);
		}
	}

	private void OnConvertedToSparkClicked()
	{
		this.director.ResetCamera();
		this.hiddenDuringSequence.SetActiveIfExists(true);
	}

	private void ChestConfirmed(DraggableChestItem chest)
	{
		// Runs on the Session object, so the coroutine is not tied to this dialog's active state.
		Session.Instance.StartCoroutine(this.DoOpenChest(chest));
	}

	private IEnumerator DoOpenChest(DraggableChestItem chest)
	{
		if (chest != null && Session.HasProfile)
		{
			ChestReward chestReward = chest.Item as ChestReward;
			if (chestReward != null)
			{
				// Stored for StartSequence, which passes it to the director as the star override;
				// it stays -1 until a chest is opened.
				this.chestRewardDisplayStars = chestReward.chestId.displayStarsForSpaceBridge;
			}
			ConsumeChestCommand.CreateAndExecute(Session.Instance.Profile, chest.Item, false);
			if (this.director != null)
			{
				this.hiddenDuringSequence.SetActiveIfExists(false);
				// Starts the idle first keyframe, which does not count toward IsRunning.
				this.director.WarmupSequence();
				while (this.director.IsRunning)
				{
					yield return null;
				}
			}
			// Reloads the supply drops so the consumed chest leaves the carousel.
			this.RefreshCarousel();
		}
		yield break;
	}

	private void RefreshCarousel()
	{
		this.chestRewards = Session.Instance.InitUserProfile().Inventory.GetSupplyDrops();
		this.chestSelector.Setup(this.chestRewards.ToList<InventoryItemTO>());
		this.visibleWhenSupplyDropAvailable.SetActiveIfExists(this.chestRewards.Length > 0);
		DialogContext.content = "carousel";
		base.ApplyContext();
	}

	public void GetMoreClicked()
	{
		if (this.director == null || !this.director.IsRunning)
		{
			SpaceBridgeDialog.ShowChestShop();
		}
	}

	public static void Show(bool withShop = false)
	{
		Session.Instance.Scenes.ShowSpaceBridgeDialog(withShop);
	}

	public static void ShowChestShop()
	{
		ShopCategory chestShopCategory = ConfigUtils.GetChestShopCategory(string.Empty);
		if (chestShopCategory != null)
		{
			ShopDialog.ShowCategory(chestShopCategory);
		}
	}

	/// <summary>
	/// Sums item counts over all supply-drop entries, e.g. counts 2 and 3 give 5; returns 0 without
	/// a profile or inventory.
	/// </summary>
	public static int GetNumChestsToShow()
	{
		int count = 0;
		if (Session.HasProfile && Session.Instance.Profile.Inventory != null)
		{
			InventoryItemTO[] supplyDrops = Session.Instance.Profile.Inventory.GetSupplyDrops();
			if (supplyDrops != null)
			{
				for (int i = 0; i < supplyDrops.Length; i++)
				{
					count += supplyDrops[i].count;
				}
			}
		}
		return count;
	}

	protected override string GetTrackingAppFunnelPage()
	{
		return "canvas_spacebridge";
	}

	private void OnEnable()
	{
		Sound.SwitchMusic(Sound.Music.Spaceship);
		if (this.chestRooster != null)
		{
			this.chestRooster.Refresh();
		}
	}

	private void OnDestroy()
	{
		// Restores the default reward handling and drops the event subscriptions before destroying
		// the background view, which also removes the director attached to it.
		RewardNotification.ResetRewardHandler();
		this.Unregister();
		if (DialogBackgroundSceneView<SpaceBridgeView>.Instance)
		{
			UnityEngine.Object.Destroy(DialogBackgroundSceneView<SpaceBridgeView>.Instance.gameObject);
		}
	}

	private void OnTroopShown()
	{
		// Removes the revealed troop with its warp effect and sound.
		this.director.ResetCamera();
		this.director.RemoveReward(true);
		if (this.hiddenDuringSequence != null)
		{
			this.hiddenDuringSequence.SetActive(true);
		}
		if (this.troopUnlockedOverlay != null)
		{
			this.troopUnlockedOverlay.gameObject.SetActive(false);
		}
		DialogContext.content = "finished";
		base.ApplyContext();
	}

	[SerializeField]
	private ChestSelector chestSelector;

	[SerializeField]
	private GameObject hiddenDuringSequence;

	[SerializeField]
	private GameObject visibleWhenSupplyDropAvailable;

	[SerializeField]
	private ResourceAmountSymbol sparkResource;

	[SerializeField]
	private SpaceBridgeTroopOverlay troopUnlockedOverlay;

	[SerializeField]
	private SpaceBridgeSparkOverlay convertToSparkOverlay;

	private InventoryItemTO[] chestRewards;

	private SpaceBridgeDirector director;

	[SerializeField]
	private RoosterSymbol chestRooster;

	private bool showInterim;

	/// <summary>
	/// -1 lets the director fall back to the troop's own star rating.
	/// </summary>
	private int chestRewardDisplayStars = -1;
}
