/*
 * Base for carousel reward cells; each subclass fills the shared title and amount labels from one
 * RewardData.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public abstract class ConsolidatedRewardItem : MonoBehaviour {

	[SerializeField] protected UILabel titleLabel;
	[SerializeField] protected UILabel amountLabel;

	public abstract bool Setup(RewardData rewardData);
}
