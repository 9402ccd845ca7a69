/*
 * Holds the carousel position of one reward dot, plus the RewardData container whose troopXp or
 * baseReward field decides which reward cell is used.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class ConsolidatedRewardDot : MonoBehaviour {

	private int index;

	public void SetIndex(int buttonIndex) {
		index = buttonIndex;
	}

	public int GetIndex() {
		return index;
	}
}

public class RewardData {
	public TroopExperienceEarnedTO troopXp = null;
	public RewardTO baseReward = null;
	public int count = 1;
}
