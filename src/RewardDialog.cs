/*
 * Shows reward popups and decides whether each reward is claimed, stashed or left untouched. The
 * static entry points group rewards into RewardDialogCollection objects, whose RewardCount buckets
 * hold rewards that can be combined. PreloadAndEnqueue picks a dialog prefab by reward source type
 * and preloads it. EnqueueDialog then either shows the dialog at once or adds it to the profile's
 * QueuedRewards list, which is sorted by GetSortValue. ServiceRewardQueue shows queued collections
 * one at a time, rescheduling itself each time a dialog closes, and Setup's button handlers run
 * the claim or stash commands before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using comms;
using UnityEngine;

public class RewardDialog : BasicDialog
{
	[SerializeField]
	private ButtonSymbol ctaButton;
	
	[SerializeField]
	private RewardInfo singleReward;
	
	[SerializeField]
	private RewardInfo gridPrefab;
	
	[SerializeField]
	private UIGrid rewardGrid;
	
	[SerializeField]
	private SAPooledUITable rewardTable;
	
	[SerializeField]
	private ButtonSymbol[] ctaDoubleButton;
	
	/// <summary>
	/// Item list handed to ContentFiller.ContentFill when the grid layout is used.
	/// </summary>
	private readonly List<RewardInfo> rewardUIs = new List<RewardInfo>();
	/// <summary>
	/// Assigned by Setup and null before it; Close and GetRewardCollection read it.
	/// </summary>
	private RewardDialogCollection rewardCollection;

	
	/// <summary>
	/// RewardCount.Run acts only on Claim and Stash, so None, ClaimOrStash and NoClaim rewards are
	/// not sent by Run. ClaimOrStash is resolved by the "save"/"use" buttons instead, and
	/// EnqueueNoClaim uses NoClaim for display-only rewards.
	/// </summary>
	public enum RewardClaimMode
	{
		None,
		Claim,
		Stash,
		ClaimOrStash,
		NoClaim
	}
	
	/// <summary>
	/// Gets the reward claim mode.
	/// </summary>
	/// <param name="reward">Reward.</param>
	public static RewardClaimMode GetRewardClaimMode(BaseReward reward)
	{
		if (reward is BattleBoosterReward) // cheat to return claim, since battle boosters are always ClaimOrStash, but we shouldn't present an option, we should always Claim
		{
			return RewardClaimMode.Claim;
		}
		else if (reward is ChestReward)
		{
			return RewardClaimMode.Stash;
		}
		else if (reward is CurrencyReward && ((CurrencyReward)reward).resource != null)
		{ 
			CurrencyReward currencyReward;
			// With the flag on, the reward's own stashed field decides; the resource-template
			// rules below are used only when it is off.
			if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.DataDriveCurrencyStash))
			{
				currencyReward = reward as CurrencyReward;
				if (currencyReward.stashed)
				{
					return RewardClaimMode.Stash;
				}
				return RewardClaimMode.Claim;
			}
			else
			{
				// A null template skips both special cases and falls through to Claim.
				ResourceTemplate res = ConfigUtils.GetResourceTemplateByType(((CurrencyReward)reward).resource.type);
	
				if (res != null)
				{
					if (res.type == ResourceType.Stones)
					{
						if (reward.sourceType == RewardSourceType.IAP) // HACK - special case: due to timing, some clients will get iap stones before they upgrade
						{
							return RewardClaimMode.Stash;
						}
						return RewardClaimMode.Claim;
					}
					else if (res.capped)
					{
						return RewardClaimMode.Stash;
					}
				}
				// Uncapped non-stone resources and unknown templates are claimed.
				return RewardClaimMode.Claim;
			}
		}
		// Reached by every non-chest, non-booster, non-currency reward, and by currency rewards
		// with a null resource.
		return RewardClaimMode.Claim;
	}
	
	/// <summary>
	/// Rewards the shares dialog.
	/// </summary>
	/// <returns><c>true</c>, if shares dialog was rewarded, <c>false</c> otherwise.</returns>
	/// <param name="o1">O1.</param>
	/// <param name="o2">O2.</param>
	public static bool RewardSharesDialog(BaseReward o1, BaseReward o2)
	{
		// Spark and unlock rewards never share a dialog, even with each other.
		if(o1 is TroopSparkReward || o2 is TroopSparkReward) {
			return false;
		}

		if(o1 is TroopUnlockReward || o2 is TroopUnlockReward) {
			return false;
		}
		
		RewardClaimMode claim1 = GetRewardClaimMode(o1);
		RewardClaimMode claim2 = GetRewardClaimMode(o2);
		// Both rewards need the same claim mode and source type. Stash rewards then always share,
		// while others also need CanAggregateWithSource; two Quest currency rewards that both
		// claim but cannot aggregate stay in separate dialogs.
		if (claim1 == claim2 && o1.sourceType == o2.sourceType)
		{
			if (claim1 == RewardClaimMode.Stash || ConfigUtils.CanAggregateWithSource(o1, o2))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Enqueues the dialog with care to batch and sort the rewards without claiming them.
	/// </summary>
	/// <param name="rewards">Rewards.</param>
	/// <param name="sourceId">Source identifier.</param>
	/// <param name="sourceType">Source type.</param>
	public static void EnqueueNoClaim(IEnumerable<BaseReward> rewards, string sourceId, RewardSourceType sourceType, bool overwriteSource = false)
	{
		// Always a fresh collection; unlike Enqueue, it never merges into one already queued.
		RewardDialogCollection rewardCollection = new RewardDialogCollection();
		bool hasReward = false;
		foreach (BaseReward reward in rewards)
		{
			// PlayerXPReward entries are dropped, so an input made only of XP rewards enqueues
			// nothing.
			if (!(reward is PlayerXPReward))
			{
				if (overwriteSource)
				{
					// Writes into the caller's reward objects, not into copies made here.
					reward.sourceId = sourceId;
					reward.sourceType = sourceType;
				}
				// New buckets get NoClaim, so Run on this collection sends no claim or stash
				// commands.
				rewardCollection.AddReward(new RewardTO { rewardTemplate = reward }, RewardClaimMode.NoClaim);
				hasReward = true;
			}
		}
		
		if (hasReward)
		{
			rewardCollection.PreloadAndEnqueue();
		}
	}
	
	/// <summary>
	/// Enqueue the specified reward, which will be automatically combined with other rewards, 
	/// shown for the appropriate period of time, then claimed.  This method will show the rewards,
	/// and claim them once they've been viewed.
	/// </summary>
	/// <param name="reward">Reward.</param>
	public static void Enqueue(RewardTO reward)
	{
		// The match is tested against the first reward of each queued collection's first bucket
		// only.
		List<RewardDialogCollection> queuedCollections = Session.Instance.Profile.Records.QueuedRewards;
		
		// find an existing reward collection
		RewardDialogCollection rewardDialogCollection = 
			queuedCollections.Find(rc => RewardSharesDialog(rc.rewardCounts.First().rewards.First().rewardTemplate, reward.rewardTemplate)) ??
				new RewardDialogCollection();
		
		// If an already queued collection was found, EnqueueDialog's Contains check keeps it from
		// being listed twice.
		rewardDialogCollection.AddReward(reward);
		rewardDialogCollection.PreloadAndEnqueue();
	}
	
	private static void EnqueueDialog(RewardDialogCollection collection)
	{
		// Without a profile the collection is dropped and never shown.
		if (Session.HasProfile)
		{
			if (collection.rewardCounts.Count > 0)
			{
				List<RewardTO> rewards = collection.rewardCounts[0].rewards;
				// The first reward of the first bucket decides whether the whole collection skips
				// the queue.
				if (rewards.Count > 0 && CanShowImmediate(rewards[0]))
				{
					Show(collection);
					return;
				}
			}
		
			// keep it in a queue of RewardDialogs (new OnScene check for refresh)
			List<RewardDialogCollection> queuedCollections = Session.Instance.Profile.Records.QueuedRewards;
			if (!queuedCollections.Contains(collection))
			{
				queuedCollections.Add(collection);
				// Descending order, so higher sort values are shown first.
				queuedCollections.Sort((a,b) => b.GetSortValue() - a.GetSortValue());
		
				// Servicing is scheduled only when the list goes from empty to one entry; later
				// additions are picked up by the loop that ServiceRewardQueue keeps rescheduling.
				if (queuedCollections.Count == 1)
				{
					Session.Instance.Queues.QueueNonBattle(ServiceRewardQueue, null, SessionCallbackQueues.NonBattlePriority.Standard);
				}
			}
		}
	}

	private static void ServiceRewardQueue()
	{
		if (Session.HasProfile)
		{
			Session session = Session.Instance;
			UserProfile player = session.Profile;
			
			List<RewardDialogCollection> queuedCollections = player.Records.QueuedRewards;
			if (queuedCollections.Count > 0)
			{
				RewardDialogCollection collection = queuedCollections.FirstOrDefault();
				if (collection != null) 
				{
					// The collection is removed from the queue inside the callback, just before it
					// is shown, so it stays queued until the Reward-priority callback actually
					// runs.
					session.Queues.QueueNonBattle(() =>
					{
						queuedCollections.Remove(collection);
						RewardDialog rd = Show(collection);
						// Rescheduling on close keeps the queue draining one dialog at a time
						// until the list is empty.
						rd.Closed += d => Session.Instance.Queues.QueueNonBattle(ServiceRewardQueue, null, SessionCallbackQueues.NonBattlePriority.Standard);
				    }, 
					null, 
					SessionCallbackQueues.NonBattlePriority.Reward
				    );
				}
			}
		}
	}
	
	private static bool CanShowImmediate(RewardTO reward)
	{
		// if the load screen is visible, we shouldn't immediately show the reward.
		if (Session.Instance.Scenes.TravellingOrTransitioning && !ShopCategoryDialog.Open)
		{
			return false;
		}

		// if the notifications are processing mid-transition, we should delay the showing of the dialog
		if (Session.Instance.Notifications != null && Session.Instance.Notifications.IsCurrentlyProcessing() && !ShopCategoryDialog.Open)
		{
			return false;
		}

		// Checked after the scene checks, so a null reward still returns false.
		if (reward == null || reward.rewardTemplate == null)
		{
			return false;
		}

		// Only IAP, Quest and dispatch-mission rewards may be shown at once; all other sources
		// wait in the queue.
		switch(reward.rewardTemplate.sourceType)
		{
		case RewardSourceType.IAP: 
		case RewardSourceType.Quest: 
		case RewardSourceType.SrcDispatchMission:
			return true;
		}
		
		return false;
	}
	
	private static UnityAsset GetDialogAsset(RewardDialogCollection reward)
	{
		// The first reward of the first bucket picks the prefab for the whole collection.
		return GetDialogAsset(reward.rewardCounts.First().baseRewardTO);
	}
	
	private static UnityAsset GetDialogAsset(BaseReward baseRewardTO)
	{
		RewardSourceType sourceType = baseRewardTO.sourceType;
		// Lookup by source type, then the first configured entry, then
		// Config.UIConfig.rewardDialog if the list is empty. For example, a PointsEvent reward
		// with no matching entry uses the first entry's prefab.
		RewardDialogByType rewardDialog = Array.Find(Config.Shared.uiConfig.rewardDialogsByType, dt => dt.type == sourceType);
		
		if (rewardDialog == null) 
		{
			rewardDialog = Config.Shared.uiConfig.rewardDialogsByType.FirstOrDefault();
		}
		
		return rewardDialog == null ? Config.UIConfig.rewardDialog : rewardDialog.rewardDialog;
	}
	
	/// <summary>
	/// Default calls back at once; an override can delay onLoaded until its assets are ready, which
	/// delays EnqueueDialog.
	/// </summary>
	public virtual void Preload(Action onLoaded)
	{
		onLoaded();
	}
	
	private static RewardDialog Show(RewardDialogCollection reward)
	{
		UnityAsset prefabAsset = GetDialogAsset(reward);
		GameObject dialogObject = (GameObject)ResourceLoader.Instance.Load(prefabAsset);
		// The instantiated prefab must carry a RewardDialog component, otherwise rd is null and
		// Setup throws.
		RewardDialog rd = RootUI.AddDialogPrefab(dialogObject).GetComponent<RewardDialog>();
		rd.Setup(reward);
		return rd;
	}
	
	/// <summary>
	/// Shows a single reward right away, bypassing the queue and any merging.
	/// </summary>
	public static RewardDialog Show(RewardTO reward)
	{
		UnityAsset prefabAsset = GetDialogAsset(reward.rewardTemplate);
		GameObject dialogObject = (GameObject)ResourceLoader.Instance.Load(prefabAsset);
		RewardDialog rd = RootUI.AddDialogPrefab(dialogObject).GetComponent<RewardDialog>();
		rd.Setup(reward);
		return rd;
	}
	
	private void Setup(RewardTO reward)
	{
		// Wraps the reward in a one-bucket collection whose mode comes from GetRewardClaimMode.
		RewardDialogCollection dialogInfo = new RewardDialogCollection();
		RewardCount rewardCount = new RewardCount();
		rewardCount.rewards.Add(reward);
		dialogInfo.rewardCounts.Add(rewardCount);

		rewardCount.claimMode = GetRewardClaimMode(reward.rewardTemplate);
		Setup(dialogInfo);
	}
	
	#region BasicDialog

	public override void Close()
	{
		if (rewardCollection != null && rewardCollection.rewardCounts.Count > 0)
		{
		    // This is a messy hack because the Points Event logic sends you to the Points Event
		    // after the Reward Dialog shows up. I'm not sure why it work this way but for the sake
		    // of any current functionality, I don't see why we can't leave this.
		    RewardCount rewardCount = rewardCollection.rewardCounts.First();
			
			if (rewardCount.baseRewardTO.sourceType == RewardSourceType.PointsEvent)
			{
				// The event dialog is queued on the canvas queue, so it opens after this dialog's
				// close finishes.
				Session.Instance.Queues.QueueCanvas(a => { PointsEventCanvasButton.ShowEventDialog(Config.LiveHandle.GetCurrentVisiblePointsEvent()); }, "ShowEventDialog", SessionCallbackQueues.CanvasPriority.Standard);
			}
		}
		
	    base.Close();
	}
	
	#endregion
	
	
	/// <summary>
	/// Setups the rewards
	/// </summary>
	protected virtual void Setup(RewardDialogCollection collection)
	{
		// Stored first so Close and GetRewardCollection see this collection; the first bucket
		// drives the title, the buttons and the single-reward layout.
		rewardCollection = collection;
		
		RewardCount firstRewardCount = collection.rewardCounts.First();
		
		string reward_titleKeyPrefix = null;
		string baseRewardTOKey = null;
		if ((Dialog != null))
		{
			// For a stashed ChestReward with source Quest, the keys tried are
			// "reward-title-stash-crystals-Quest", then "reward-title-stash-crystals-ChestReward",
			// then "reward-title-stash-crystals" as the fallback.
			reward_titleKeyPrefix = "reward-title" + (firstRewardCount.claimMode != RewardClaimMode.Stash ? String.Empty : "-stash") +
				(!(firstRewardCount.baseRewardTO is ChestReward) ? String.Empty : "-crystals");
			if(Lang.HasTran(baseRewardTOKey = reward_titleKeyPrefix + "-" + firstRewardCount.baseRewardTO.sourceType))
			{
				Dialog.Title = Lang.Tran(baseRewardTOKey);
			}
			else if (Lang.HasTran(baseRewardTOKey = reward_titleKeyPrefix + "-" + firstRewardCount.baseRewardTO.GetType().Name))
			{
				Dialog.Title = Lang.Tran(baseRewardTOKey);
			}
			else
			{
				Dialog.Title = Lang.Tran(reward_titleKeyPrefix);
			}
			
			Dialog.Desc = String.Empty;
		}
		
		// Layout order: single view only for exactly one bucket, then the pooled table, then the
		// grid; the Unity bool test on a component is false when it is unassigned or destroyed.
		if (singleReward && collection.rewardCounts.Count == 1)
		{
			GameObjectUtils.SetActiveIfExists(singleReward,true);
			GameObjectUtils.SetActiveIfExists(rewardTable,false);
			GameObjectUtils.SetActiveIfExists(rewardGrid,false);
				
			RewardCount rewardCount = collection.rewardCounts.First();
				
			if (!singleReward.Setup(rewardCount.baseRewardTO, rewardCount.rewards.Count))
			{
				// This dialog is empty, so claim or stash now.
				collection.Run();
			}
			
			// Premium currency plays an extra sound; this assumes resource is non-null here.
			if(rewardCount.baseRewardTO is CurrencyReward && ((CurrencyReward)rewardCount.baseRewardTO).resource.type == ResourceType.Premium) 
			{
				FactionUtils.PostSoundEvent("cyber_coins", true);
			}
		}
		else if (rewardTable && gridPrefab != null)
		{
			GameObjectUtils.SetActiveIfExists(singleReward, false);
			GameObjectUtils.SetActiveIfExists(rewardTable, true);
			GameObjectUtils.SetActiveIfExists(rewardGrid, false);
			
			// Entries whose Setup returns false are hidden and their bucket runs immediately, so
			// the later Run from a button click finds those rewards already marked claimed, if the
			// command has marked them, and skips them.
			rewardTable.Populate(gridPrefab, collection.rewardCounts, (ui,rewardCount) => {
				if (!ui.Setup(rewardCount.baseRewardTO, rewardCount.rewards.Count))
				{
					ui.gameObject.SetActive(false); 
					rewardCount.Run();
				}
			});
		}
		else if (rewardGrid && gridPrefab)
		{
			GameObjectUtils.SetActiveIfExists(singleReward,false);
			GameObjectUtils.SetActiveIfExists(rewardTable,false);
			GameObjectUtils.SetActiveIfExists(rewardGrid,true);
			
			ContentFiller.ContentFill<RewardInfo, RewardCount>(rewardGrid.gameObject, gridPrefab, rewardUIs, collection.rewardCounts, (ui, rewardCount) => {
				if (!ui.Setup(rewardCount.baseRewardTO, rewardCount.rewards.Count))
				{
					ui.gameObject.SetActive(false); 
					rewardCount.Run();
				}
			});
		}
		
		// Button choice depends only on the first reward of the first bucket: chest, then a switch
		// linked to a quest, then ClaimOrStash, then the single OK button.
		SwitchReward switchReward = firstRewardCount.rewards.First().rewardTemplate as SwitchReward;
		QuestTemplate questReward = switchReward == null ? null : Config.Shared.quests.FirstOrDefault(q => q.showSwitch_id == switchReward.playerSwitch_id);
		ChestReward chestReward = firstRewardCount.rewards.First().rewardTemplate as ChestReward;
		
		if (chestReward != null)
		{
			// Arbitrary use for 2-buttons.  Note that SetupDoubleButton() takes the first arg as the LEFT button.
			SetupDoubleButton(Lang.Tran("button-reward-spacebridge", "Go To Spacebridge"), sym => { 
				// Run comes before Close so the commands are enqueued even though the dialog is
				// gone.
				collection.Run(); Close(); 
				RootUI.Instance.CloseAllDialogs(); 
				SpaceBridgeDialog.Show(false); 
			}, 
			Lang.Tran("button-reward-continue", "Continue"), sym => { 
				collection.Run(); Close(); 
			});
		}
		else if (switchReward != null && questReward != null)
		{
			// Quest unlock rewards (most likely only used in Quest 1) are displayed with a "Show Me!" and "Redeem More" button
			SetupDoubleButton(
			                  Lang.Tran("button-reward-showMe", "Show Me"), 
			                  sym => { firstRewardCount.Run(); Close(); ConfigUtils.ShowQuest(questReward); }, 
			                  Lang.Tran("button-reward-redeemMore", "Redeem More"), 
			                  sym => { firstRewardCount.Run(); Close(); if (Config.UIConfig.redeemPromoCodeDialog != null) { UnityEngine.Object dialog = ResourceLoader.Instance.Load(Config.UIConfig.redeemPromoCodeDialog); if (dialog != null) { RootUI.AddDialogPrefab(dialog); } } });
		}
		else if (firstRewardCount.claimMode == RewardClaimMode.ClaimOrStash)
		{
			// Only the first bucket is stashed or claimed here; other buckets in the collection
			// are not run by these buttons.
			SetupDoubleButton(Lang.Tran("button-reward-save", "Save for later"), 
			                  sym => { firstRewardCount.RunStash(); Close(); if (firstRewardCount.claimMode == RewardClaimMode.Stash) InventoryDialog.Show(); }, 
			                  Lang.Tran("button-reward-use", "Use now!"), 
			                  sym => { firstRewardCount.RunClaim(); Close(); });
		}
		else if (ctaButton != null)
		{
			// Hides any double buttons left active from an earlier layout.
			foreach (ButtonSymbol sym in ctaDoubleButton)
			{
				sym.gameObject.SetActive(false);
			}
			ctaButton.gameObject.SetActive(true);
			
			ctaButton.SetText(Lang.Tran("button-ok"));
			// Runs everything, closes, and for a stashed first bucket without the tutorial switch
			// opens SpaceBridgeDialog for supply-drop chests or InventoryDialog otherwise,
			// skipping any dialog already queued.
			ctaButton.ResetOnClick(obj => { 
				collection.Run(); 					
				Close(); 
				if (firstRewardCount.claimMode == RewardClaimMode.Stash && Session.Instance.Profile != null && 
				    Session.Instance.Profile.Info != null && !Session.Instance.Profile.Info.HasSwitch("tutorial-noAutoSpaceBridge"))
				{
					if(firstRewardCount.baseRewardTO is ChestReward) {
						ClientChestTemplate template = Config.Shared.GetClientChestById(((ChestReward)firstRewardCount.baseRewardTO).chestId_id);
						if(template != null && template.supplyDrop)
						{
							if (!RootUI.IsDialogQueued<SpaceBridgeDialog>())
							{
								SpaceBridgeDialog.Show(false); 
							}
							// Returning here keeps the inventory from also opening after the
							// supply-drop route.
							return;
						}
					}
					
					if (!RootUI.IsDialogQueued<InventoryDialog>())
					{
						InventoryDialog.Show();
					}	
				}
			});
		}
	}
	
	private void SetupDoubleButton(string leftText, Action<ButtonSymbol> leftAction, string rightText, Action<ButtonSymbol> rightAction)
	{
		// Requires ctaButton and at least two entries in ctaDoubleButton; index 0 is the left
		// button and index 1 the right.
		ctaButton.gameObject.SetActive(false);

		ctaDoubleButton[0].gameObject.SetActive(true);
		ctaDoubleButton[0].SetText(leftText);
		ctaDoubleButton[0].ResetOnClick(leftAction);
		
		ctaDoubleButton[1].gameObject.SetActive(true);
		ctaDoubleButton[1].SetText(rightText);
		ctaDoubleButton[1].ResetOnClick(rightAction);
	}
	
	public RewardDialogCollection GetRewardCollection()
	{
		return rewardCollection;
	}
	
	private void Awake()
	{
		// Labels are bound in Awake so Setup's Title and Desc writes land on this prefab's
		// Headline and Label.
		if (Dialog != null)
		{
			Dialog.TitleLabel = Headline;
			Dialog.DescLabel = Label;
		}
	}
	
	#region internal classes
	public class RewardDialogCollection
	{
		/// <summary>
		/// Buckets of aggregated rewards; the first bucket decides prefab, immediate showing and
		/// sort order.
		/// </summary>
		internal readonly List< RewardCount > rewardCounts = new List< RewardCount >();
		
		/// <summary>
		/// Lower index sorts earlier within the same group in GetSortValue; a type not listed gives
		/// -1.
		/// </summary>
		private static ResourceType[] resourceTypeOrder = new[]
		{
			ResourceType.Premium,
			ResourceType.Morale,
			ResourceType.ContestPoints,
			ResourceType.Onyx,
			ResourceType.Platinum,
			ResourceType.Honour,
			ResourceType.Stones,
			ResourceType.Spark,
			ResourceType.Gold,
			ResourceType.Alloy,
			ResourceType.PlayerXp,
		}; 
		
		public void PreloadAndEnqueue()
		{
			// Preload is called on the loaded prefab's component, not on a shown instance;
			// EnqueueDialog runs whenever the callback fires.
			GameObject go = (GameObject)ResourceLoader.Instance.Load(GetDialogAsset(this));
			RewardDialog rd = go.GetComponent<RewardDialog>();
			rd.Preload(() => EnqueueDialog(this));
		}
		
		public void RunClaim()
		{
			foreach (RewardCount rewardCount in rewardCounts)
			{
				rewardCount.RunClaim();
			}
		}
		
		public void RunStash()
		{
			foreach (RewardCount rewardCount in rewardCounts)
			{
				rewardCount.RunStash();
			}
		}
		
		public void Run()
		{
			foreach (RewardCount rewardCount in rewardCounts)
			{
				rewardCount.Run();
			}
		}
		
		public void AddReward(RewardTO reward, RewardClaimMode? claimMode = null)
		{
			// Joins the first bucket whose first reward aggregates with this one; claimMode is
			// used only when a new bucket is created, so an existing bucket keeps its mode.
			RewardCount rewardCount = rewardCounts.Find(rc => ConfigUtils.CanAggregateWithSource(rc.rewards.First().rewardTemplate, reward.rewardTemplate));
			if (rewardCount == null)
			{
				rewardCounts.Add(rewardCount = new RewardCount { claimMode = claimMode == null ? GetRewardClaimMode(reward.rewardTemplate) : claimMode.Value } );
			}
			
			rewardCount.rewards.Add(reward);
		}
		
		/// <summary>
		/// Packs stash flag, non-currency flag and resource index into bits. A stashed chest gives
		/// ((1&lt;&lt;2)+2)&lt;&lt;4 = 96, stashed Gold gives (4&lt;&lt;4)+8 = 72, and claimed
		/// Premium gives 0.
		/// </summary>
		internal int GetSortValue()
		{
			RewardCount rewardCount = rewardCounts.First();
			
			int sortValue = rewardCount.claimMode == RewardClaimMode.Stash ? 1 : 0;
			BaseReward baseRewardTO = rewardCount.baseRewardTO;			
			sortValue <<= 2;
			if (!(baseRewardTO is CurrencyReward))
			{
				sortValue += 2;
			}	
			sortValue <<= 4;
			if (baseRewardTO is CurrencyReward && ((CurrencyReward)baseRewardTO).resource != null)
			{
				// Indices run from 0 to 10, which fit in the four bits shifted in above.
				sortValue += Array.IndexOf(resourceTypeOrder, ((CurrencyReward)baseRewardTO).resource.type); 
			}
			
			return sortValue;
		}
	}
	
	internal class RewardCount
	{
		internal RewardClaimMode claimMode;
		internal List< RewardTO > rewards = new List< RewardTO >();
		/// <summary>
		/// Assumes at least one reward; First throws InvalidOperationException on an empty list.
		/// </summary>
		public BaseReward baseRewardTO { get { return rewards.First().rewardTemplate; } }
		
		internal void RunClaim()
		{
			foreach (RewardTO reward in rewards)
			{
				// Rewards already marked claimed are skipped, so running a bucket twice does not
				// send them twice.
				if (!reward.claimed)
				{
					ClaimRewardCommand.CreateAndEnqueue(Session.Instance.Profile, reward);
				}
			}
		}
		
		internal void RunStash()
		{
			foreach (RewardTO reward in rewards)
			{
				if (!reward.claimed)
				{
					StashRewardCommand.CreateAndEnqueue(Session.Instance.Profile, reward);
				}
			}
		}
		
		/// <summary>
		/// None, ClaimOrStash and NoClaim buckets send nothing here.
		/// </summary>
		internal void Run()
		{
			if (claimMode == RewardClaimMode.Stash)
			{
				RunStash();
			}
			else if (claimMode == RewardClaimMode.Claim)
			{
				RunClaim();
			}
		}
		
	}
	#endregion
}
