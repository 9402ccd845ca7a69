/*
 * Shows a list of rewards as a carousel with one dot per reward. Setup fills both pooled tables
 * and moves to the first item; Update then counts appearTime down each frame and calls
 * IterateIndex when it runs out. Advancing stops for good once the last reward has been shown or
 * the player taps a dot, both of which set playerIntervene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;


public class ConsolidatedRewardDialog : BaseDialog {

	[SerializeField] private float switchTimeInSeconds = 2f;

	[SerializeField] private GameObject CarouselBar;
	[SerializeField] private SAPooledUITable ItemGrid;
	[SerializeField] private SAPooledUITable DotGrid;

	[SerializeField] private RewardItem rewardPrefab;
	[SerializeField] private TroopXPRewardItem troopXpPrefab;
	[SerializeField] private ConsolidatedRewardDot dotPrefab;

	private int currentIndex;
	private float appearTime;
	private bool playerIntervene = false;

	public static ConsolidatedRewardDialog Show(List<RewardData> rewards) {
		ConsolidatedRewardDialog dialog;
		UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.consolidatedRewardDialogPrefab);
		dialog = RootUI.AddDialogPrefab(prefab).GetComponent<ConsolidatedRewardDialog>();
		dialog.Setup(rewards);

		return dialog;
	}

	public void Setup(List<RewardData> rewards) {
		// Each reward picks its cell prefab through GetItemPrefab, which returns null when neither
		// reward field is set, so the callback checks the cell before filling it.
		ItemGrid.Populate<ConsolidatedRewardItem, RewardData> (GetItemPrefab, rewards, (ConsolidatedRewardItem ui, RewardData reward) => {
			if (ui != null) {
				ui.Setup(reward);
			}
		});

		// The dots carry only their position, so a click can be mapped back to the matching item.
		List<int> dots = new List<int> ();
		for (int i = 0; i < rewards.Count; i++) {
			dots.Add(i);
		}

		DotGrid.Populate<ConsolidatedRewardDot, int> (dotPrefab, dots, (ConsolidatedRewardDot dot, int index) => {
			dot.SetIndex(index);
			ButtonSymbol fabPress = dot.GetComponent<ButtonSymbol>();
			if (fabPress != null) {
				fabPress.OnClick += DotPressed;
			}
		});

		IterateIndex();
	}

	public ConsolidatedRewardItem GetItemPrefab(RewardData reward) {
		if (reward.troopXp != null) {
			return troopXpPrefab;
		} else if (reward.baseReward != null) {
			return rewardPrefab;
		} else {
			return null;
		}
	}

	public void DotPressed(ButtonSymbol button) {
		ConsolidatedRewardDot dot = button.gameObject.GetComponentInParent<ConsolidatedRewardDot>();
		if (dot != null) {
			MoveToIndex(dot.GetIndex());
			playerIntervene = true;
		}
	}

	protected override void Update() {
		base.Update ();
		if (!playerIntervene) {
			if (appearTime <= 0) {
				IterateIndex();
			}
			appearTime -= Time.deltaTime;
		}
	}

	private void IterateIndex() {
		MoveToIndex(currentIndex);
		currentIndex++;
		// With three rewards, indices 0, 1 and 2 are shown; after the third call currentIndex is
		// 3, equal to the cell count, and automatic advancing stops.
		if (ItemGrid.NumberOfCells == currentIndex) {
			playerIntervene = true;
		}
		appearTime = switchTimeInSeconds;
	}

	private void MoveToIndex(int index) {
		ItemGrid.ScrollToIndex(index, 20f);
		DotGrid.ScrollToIndex(index, 20f);
	}
}
