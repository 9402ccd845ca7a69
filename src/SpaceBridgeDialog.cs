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

/// <summary>
/// Chest-opening screen: it runs the reveal sequence on the background scene and routes chest
/// rewards into storage.
/// </summary>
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
			// Blocking while visible or while a sequence runs, so other UI cannot open over the
			// reveal.
			return base.gameObject.activeInHierarchy || !this.CanOpen();
		}
	}

	private bool CanOpen()
	{
		return this.director == null || !this.director.IsRunning;
	}

	private void Awake()
	{
		bool flag = this.chestRooster != null;
		if (flag)
		{
			this.chestRooster.SetRoosterFormula(new RoosterDelegate(ConfigUtils.GetRoosterCountForChestShopCategory));
		}
		this.chestSelector.CanOpen += new Func<bool>(this.CanOpen);
		this.chestSelector.OnConfirmed += new Action<DraggableChestItem>(this.ChestConfirmed);
		this.Register();
		this.hiddenDuringSequence.SetActiveIfExists(true);
		this.troopUnlockedOverlay.SetActiveIfExists(false);
		this.convertToSparkOverlay.SetActiveIfExists(false);
		// Chest rewards that arrive as notifications are stashed instead of shown; OnDestroy
		// restores the default handler.
		RewardNotification.OverrideRewardHandler(new RewardNotification.RewardHandlerDelegate(this.HandleReward));
	}

	private void InventoryUpdated()
	{
		bool activeInHierarchy = base.gameObject.activeInHierarchy;
		if (activeInHierarchy)
		{
			this.RefreshCarousel();
		}
	}

	private bool HandleReward(RewardTO reward)
	{
		bool result = false;
		// Only unclaimed chest rewards are taken over; returning false leaves every other reward
		// to the default handler.
		bool flag = reward.rewardTemplate is ChestReward && !reward.claimed;
		if (flag)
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
		// The director is added once and lives on the background scene object, so it is destroyed
		// with that object in OnDestroy.
		bool flag = DialogBackgroundSceneView<SpaceBridgeView>.Instance != null && this.director == null;
		if (flag)
		{
			this.director = DialogBackgroundSceneView<SpaceBridgeView>.Instance.gameObject.AddComponent<SpaceBridgeDirector>();
			this.director.OnSequenceFinished += new Action(this.SequenceFinished);
			this.director.Setup(DialogBackgroundSceneView<SpaceBridgeView>.Instance);
		}
	}

	private void Register()
	{
		bool exists = Session.Exists;
		if (exists)
		{
			UserProfile profile = Session.Instance.Profile;
			UserRecords records = profile.Records;
			// Removing before adding keeps a repeated Register from subscribing twice.
			records.OnRewardApplied -= new Action<BaseReward>(this.RewardReceived);
			records.OnRewardApplied += new Action<BaseReward>(this.RewardReceived);
			profile.Inventory.InventoryChanged -= new Action(this.InventoryUpdated);
			profile.Inventory.InventoryChanged += new Action(this.InventoryUpdated);
		}
	}

	private void Unregister()
	{
		bool hasProfile = Session.HasProfile;
		if (hasProfile)
		{
			Session.Instance.Profile.Records.OnRewardApplied -= new Action<BaseReward>(this.RewardReceived);
			Session.Instance.Profile.Inventory.InventoryChanged -= new Action(this.InventoryUpdated);
		}
	}

	private void RewardReceived(BaseReward reward)
	{
		// Starts only for supply-drop rewards while no sequence runs, so a second reward during a
		// reveal gets no sequence of its own. The leading check catches a destroyed dialog that is
		// still subscribed.
		bool flag = this && base.gameObject.activeInHierarchy && reward != null && ConfigUtils.IsFromSupplyDrop(reward) && this.director != null && !this.director.IsRunning;
		if (flag)
		{
			base.StartCoroutine(this.PreloadAndThenStartSequence(reward));
		}
	}

	private IEnumerator PreloadAndThenStartSequence(BaseReward reward)
	{
		bool flag = reward != null && reward is TroopUnlockReward;
		if (flag)
		{
			TroopUnlockReward trTroopUnlockReward = reward as TroopUnlockReward;
			TroopUpgradePath trTroopUpgradePath = trTroopUnlockReward.troopUpgradePath;
			bool flag2 = trTroopUpgradePath != null;
			if (flag2)
			{
				TroopTemplate trTemplate = TroopUtils.GetTroopLevel(trTroopUpgradePath, 1);
				UnityAsset trUiPrefabAsset = TroopUtils.GetUiPrefabAsset(trTemplate, false);
				bool flag3 = trUiPrefabAsset != null;
				if (flag3)
				{
					string trBundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(trUiPrefabAsset.id);
					bool flag4 = !string.IsNullOrEmpty(trBundleName);
					if (flag4)
					{
						// The UI is hidden before the troop bundle loads so it is not shown during
						// the wait.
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
				Logger.ErrorCh("config", 63, new object[]
				{
					"Troop upgrade path not found " + trTroopUnlockReward.troopUpgradePath_id
				});
			}
		}
		// Runs even when the bundle name or upgrade path was not found, then plays without the
		// preload.
		this.StartSequence(reward);
		yield break;
	}

	private void StartSequence(BaseReward reward)
	{
		// Clears any camera offset left by an earlier troop reveal.
		DialogBackgroundSceneView<SpaceBridgeView>.Instance.Offset = default(Vector3);
		bool flag = this.director.StartSequence(reward, this.chestRewardDisplayStars);
		if (flag)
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
		// The most recent entry in RecentRewards is taken as the reward just revealed.
		List<RewardTO> recentRewards = Session.Instance.Profile.Records.RecentRewards;
		bool flag = recentRewards.Count > 0;
		if (flag)
		{
			bool flag2 = true;
			RewardTO trRewardTO = recentRewards[recentRewards.Count - 1];
			bool flag3 = trRewardTO.rewardTemplate != null && trRewardTO.rewardTemplate is TroopUnlockReward;
			if (flag3)
			{
				// Troop rewards shift the camera sideways by the configured offset to make room
				// for the overlay.
				DialogBackgroundSceneView<SpaceBridgeView>.Instance.Offset = new Vector3(Config.Shared.spaceBridge.cameraOffsetX, 0f, 0f);
				bool flag4 = this.director != null && this.director.WasDupe();
				if (flag4)
				{
					TroopUnlockReward trTroopUnlockReward = trRewardTO.rewardTemplate as TroopUnlockReward;
					StoredResources resources = Session.Instance.Profile.Resources;
					TroopUpgradePath troopUpgradePathById = Config.Shared.GetTroopUpgradePathById(trTroopUnlockReward.troopUpgradePath_id);
					bool flag5 = troopUpgradePathById != null && this.sparkResource != null;
					if (flag5)
					{
						this.sparkResource.Auto = false;
						// The spark counter first shows the total minus the duplicate's conversion
						// amount, so the gain can be presented. Example: 500 held, 40 for the
						// duplicate, so 460 is shown.
						this.sparkResource.SetAmount(resources.Get(ResourceType.Spark) - TroopUtils.GetDuplicateSparkAmount(troopUpgradePathById), false);
					}
					// showInterim is never set in this class, so the duplicate path goes straight
					// to ShowDuplicateRewards unless another path sets it.
					bool flag6 = this.showInterim && this.convertToSparkOverlay != null;
					if (flag6)
					{
						this.convertToSparkOverlay.gameObject.SetActive(true);
						this.convertToSparkOverlay.SetUp((TroopUnlockReward)trRewardTO.rewardTemplate, delegate
						{
							this.convertToSparkOverlay.gameObject.SetActive(false);
							this.ShowDuplicateRewards(trTroopUnlockReward);
							var gameObject = SpaceBridgeDuplicateRewardsOverlay.Show(trTroopUnlockReward, new Action(this.OnConvertedToSparkClicked));
							bool flag7 = gameObject == null;
							if (flag7)
							{
								this.hiddenDuringSequence.SetActiveIfExists(true);
							}
						});
					}
					else
					{
						this.ShowDuplicateRewards(trTroopUnlockReward);
					}
					flag2 = false;
				}
				else
				{
					bool flag7 = this.troopUnlockedOverlay != null;
					if (flag7)
					{
						this.troopUnlockedOverlay.gameObject.SetActive(true);
						this.troopUnlockedOverlay.SetUp(trRewardTO.rewardTemplate as TroopUnlockReward, new Action(this.OnTroopShown));
						flag2 = false;
					}
				}
			}
			// Non-troop rewards, and troop unlocks without an overlay, fall back to the generic
			// reward dialog.
			bool flag8 = flag2;
			if (flag8)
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
		var gameObject = SpaceBridgeDuplicateRewardsOverlay.Show(troopUnlockReward, new Action(this.OnConvertedToSparkClicked));
		bool flag = gameObject == null;
		if (flag)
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
		// Runs on the Session so the wait outlives this dialog being disabled.
		Session.Instance.StartCoroutine(this.DoOpenChest(chest));
	}

	private IEnumerator DoOpenChest(DraggableChestItem chest)
	{
		bool flag = chest != null && Session.HasProfile;
		if (flag)
		{
			ChestReward chestReward = chest.Item as ChestReward;
			bool flag2 = chestReward != null;
			if (flag2)
			{
				this.chestRewardDisplayStars = chestReward.chestId.displayStarsForSpaceBridge;
			}
			// Consuming the chest should cause OnRewardApplied, which starts the real sequence in
			// RewardReceived; the warmup keyframe runs until StartSequence stops it.
			ConsumeChestCommand.CreateAndExecute(Session.Instance.Profile, chest.Item, false);
			bool flag3 = this.director != null;
			if (flag3)
			{
				this.hiddenDuringSequence.SetActiveIfExists(false);
				this.director.WarmupSequence();
				// The carousel refreshes only after the sequence ends, so the chest list does not
				// change mid-reveal.
				while (this.director.IsRunning)
				{
					yield return null;
				}
			}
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
		bool flag = this.director == null || !this.director.IsRunning;
		if (flag)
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
		bool flag = chestShopCategory != null;
		if (flag)
		{
			ShopDialog.ShowCategory(chestShopCategory);
		}
	}

	/// <summary>
	/// Sums stack counts, so two stacks of 3 and 2 give 5.
	/// </summary>
	public static int GetNumChestsToShow()
	{
		int num = 0;
		bool flag = Session.HasProfile && Session.Instance.Profile.Inventory != null;
		if (flag)
		{
			InventoryItemTO[] supplyDrops = Session.Instance.Profile.Inventory.GetSupplyDrops();
			bool flag2 = supplyDrops != null;
			if (flag2)
			{
				for (int i = 0; i < supplyDrops.Length; i++)
				{
					num += supplyDrops[i].count;
				}
			}
		}
		return num;
	}

	protected override string GetTrackingAppFunnelPage()
	{
		return "canvas_spacebridge";
	}

	private void OnEnable()
	{
		Sound.SwitchMusic(Sound.Music.Spaceship);
		bool flag = this.chestRooster != null;
		if (flag)
		{
			this.chestRooster.Refresh();
		}
	}

	private void OnDestroy()
	{
		RewardNotification.ResetRewardHandler();
		this.Unregister();
		bool flag = DialogBackgroundSceneView<SpaceBridgeView>.Instance;
		if (flag)
		{
			UnityEngine.Object.Destroy(DialogBackgroundSceneView<SpaceBridgeView>.Instance.gameObject);
		}
	}

	private void OnTroopShown()
	{
		this.director.ResetCamera();
		this.director.RemoveReward(true);
		bool flag = this.hiddenDuringSequence != null;
		if (flag)
		{
			this.hiddenDuringSequence.SetActive(true);
		}
		bool flag2 = this.troopUnlockedOverlay != null;
		if (flag2)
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
	/// -1 means no override; StartSequence then uses the troop's own star count.
	/// </summary>
	private int chestRewardDisplayStars = -1;
}
