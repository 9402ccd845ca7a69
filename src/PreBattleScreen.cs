/*
 * Intro dialog shown before a battle, with the defender's name, alliance, role and avatar, the
 * rewards on offer and the attacker's active troops. Show reuses the static instance when one is
 * set; otherwise it adds the preloaded prefab as a dialog, and either way Set fills the content
 * from the battle setup. Update exposes Skipped after a click and Finished once the intro
 * animation stops or is skipped. FadeOut fades the troop panel and the whole panel and destroys
 * the object when the panel fade completes. OnDestroy clears the static instance.
 */
using System.Collections.Generic;
using comms;
using Holoville.HOTween;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using com.torvinex.wolf.ui;

public class PreBattleScreen : BaseDialog
{
	[SerializeField] private UILabel Name;
	[SerializeField] private UILabel Alliance;
	[SerializeField] private GameObject AlliancePanel;
	[SerializeField] private UILabel Role;
	[SerializeField] private BattleResultRewards rewardArea;
	[SerializeField] private BattleResultRewards eventRewardArea;
	[SerializeField] private EmblemSymbol avatar;
	[SerializeField] private GameObject noAvatar;
	[SerializeField] private GameObject playerBar;
	[SerializeField]
	private UIWidget troopPanel;
	/// <summary>
	/// Cached in Start; when it is null, Update sets Finished on every frame.
	/// </summary>
	private Animation animation;

	public float MinimumDisplayTime = 5f;
	public bool Skipped { get; private set; }
	public bool Finished { get; private set; }

	[SerializeField]
	private PostBattleTroopXPGain TroopPrefab;
	[SerializeField]
	private SAPooledUITable TroopGrid;

	protected override void Start()
	{
		base.Start();
		animation = GetComponent<Animation>();
		Analytics.TrackEvent("app.view", "app_funnel_page", "battleIntro");
	}

	protected override void Update()
	{
		base.Update();
		// A click on any frame sets Skipped, and nothing here resets it.
		if (Input.GetMouseButtonDown(0))
		{
			Skipped = true;
		}
		if (animation != null)
		{
			if (!animation.isPlaying)
			{
				Finished = true;
			}
			else if (Skipped)
			{
				// Skipping plays the current clip at five times normal speed instead of stopping
				// it, and Finished is set at once.
				animation[animation.clip.name].normalizedSpeed = 5;
				Finished = true;
			}
		}
		else
		{
			Finished = true;
		}
	}

	public void FadeOut()
	{
		// A destroyed Unity object compares false, so a late call after the dialog is gone returns
		// here.
		if (!this) return;

		Sound.PostEvent("vs_whoosh_out");

		if (troopPanel != null)
		{
			TweenParms parms = new TweenParms();
			parms.Prop("alpha", 0f);
			HOTween.To(troopPanel, 1f, parms);
		}

		GameObjectUtils.SetActiveIfExists(TroopGrid, false);
		UIPanel panel = GetComponent<UIPanel>();
		if (panel)
		{
			TweenParms panelParms = new TweenParms();
			panelParms.Prop("alpha", 0f);
			panelParms.OnComplete(() =>
			{
				// The object may be destroyed before the one-second fade ends, so it is checked
				// again before calling Destroy.
				if (this)
				{
					Destroy(gameObject);
				}
			});
			HOTween.To(panel, 1f, panelParms);
		}
	}

	void Set(BattleWorldSetup setup)
	{
		if (setup == null)
		{
			SetUpUnknownContent();
			return;
		}

		PVPWorldSetup pvp = setup as PVPWorldSetup;
		// Rewards are hidden only for a PVP setup flagged as war; every other setup shows them.
		SetEverythingActive(true, pvp == null || !pvp.IsWar);

		WorldPlayerInfo defender = setup.Defender;
		if (defender != null)
		{
			if (Name)
			{
				Name.text = defender.Name;
			}

			string allianceName = defender.Alliance == null ? string.Empty : defender.Alliance.Name;

			// With no alliance name in a campaign battle, the title of the player node's group
			// template stands in for it.
			if (string.IsNullOrEmpty(allianceName) && setup is CampaignWorldSetup)
			{
				PlayerCampaignNode playerNode = (setup as CampaignWorldSetup).PlayerNode;
				if (playerNode != null && playerNode.Group != null)
				{
					allianceName = CampaignUtils.GetTitle(playerNode.Group.GroupTemplate);
				}
			}

			if (Alliance) Alliance.text = allianceName;
			// The alliance panel shows only when some name was found, either the alliance name or
			// the campaign title.
			GameObjectUtils.SetActiveIfExists(AlliancePanel, !string.IsNullOrEmpty(allianceName));

			if (Role)
			{
				// Campaign battles hide the role line; any other battle gets faction, role and an
				// optional defender HP bonus.
				if (!(setup is CampaignWorldSetup))
				{
					string perkAddendum = string.Empty;
					if (defender.Perks != null)
					{
						float bonusHp = defender.Perks.GetModifierValue(PerkModifierType.DefensiveHpMultiplier);
						// The bonus text is added, after a space, only when the
						// DefensiveHpMultiplier perk value is non-zero.
						if (bonusHp != 0f)
						{
							perkAddendum = " " + Lang.Tran("defender-bonus-amount", "bonusPercent", StringUtils.Percent(bonusHp), "Defender +[bonusPercent]% HP");
						}
					}

					Dictionary<string, string> parms = new Dictionary<string, string>();
					if (defender.Faction != null && defender.Faction.Faction != null)
					{
						parms["faction"] = Lang.Tran(defender.Faction.Faction.name);
					}
					if (defender.Profile != null)
					{
						parms["role"] = defender.Profile.AllianceMembership == null ? string.Empty : AllianceUtils.GetLocalisedRoleSingular(defender.Profile.AllianceMembership.Role.id);
					}

					Role.text = Lang.Tran("pre-battle-role-header", parms, "Intercepting [faction] [role]") + perkAddendum;
				}
				else
				{
					Role.gameObject.SetActive(false);
				}
			}
		}

		// The avatar shows only when the avatar widget, defender, profile, info and flag all
		// exist; otherwise the noAvatar placeholder shows.
		bool hasAvatar = avatar != null && defender != null && defender.Profile != null && defender.Profile.Info != null && defender.Profile.Info.Flag != null;

		GameObjectUtils.SetActiveIfExists(avatar, hasAvatar);
		GameObjectUtils.SetActiveIfExists(noAvatar, !hasAvatar);
		if (hasAvatar)
		{
			avatar.Setup(defender.Profile);
		}

		if (rewardArea != null)
		{
			rewardArea.SetUpToWin(setup);
		}

		if (eventRewardArea)
		{
			eventRewardArea.SetupEventsRewards(setup);
		}

		WorldPlayerInfo attacker = setup.Attacker;
		// The troop grid is filled only when the attacker has an active shuttle; otherwise it
		// keeps whatever it held.
		if (attacker != null && attacker.Profile != null && attacker.Profile.Troops != null)
		{
			TroopShuttle shuttle = attacker.Profile.Squads.GetActiveShuttle();
			if (shuttle != null)
			{
				SetupTroops(shuttle.GetTroops());
			}
		}
	}

	void SetUpUnknownContent()
	{
		SetEverythingActive(false, false);
	}

	void SetEverythingActive(bool setActive, bool showRewards)
	{
		if (Name != null)
		{
			Name.gameObject.SetActive(setActive);
		}

		if (Alliance != null)
		{
			Alliance.gameObject.SetActive(setActive);
		}

		if (AlliancePanel != null)
		{
			AlliancePanel.SetActive(setActive);
		}

		if (Role != null)
		{
			Role.gameObject.SetActive(setActive);
		}

		if (avatar != null)
		{
			avatar.gameObject.SetActive(setActive);
		}

		if (rewardArea != null)
		{
			rewardArea.gameObject.SetActive(showRewards);
		}

		if (playerBar != null)
		{
			playerBar.gameObject.SetActive(setActive);
		}
	}

	protected override void TransitionDialogIn()
	{
		PlaySoundEvent("vs_whoosh_in");
	}

	private static PreBattleScreen instance;
	private static GameObject prefab;
	public static PreBattleScreen Show(BattleWorldSetup setup)
	{
		if (instance != null)
		{
			instance.Set(setup);
			return instance;
		}

		// If PreloadPrefab was never called, the prefab loads here; when loading fails, Show
		// returns null.
		if (prefab == null)
		{
			PreloadPrefab();
		}
		if (prefab != null)
		{
			PreBattleScreen result = RootUI.AddDialogPrefab<PreBattleScreen>(prefab);
			result.Set(setup);
			return result;
		}
		return null;
	}

	/// <summary>
	/// Load the pre battle screen into memory before the game needs to show it - i.e. when the battle instance is being created.
	/// This should solve lag issues when the pre battle screen is first shown
	/// </summary>
	public static void PreloadPrefab()
	{
		// The selector picks the pre-battle prefab from the game config; the "as" cast gives null
		// when the asset is not a GameObject.
		prefab = ResourceLoader.Instance.LoadWithFallback((GameConfig config) =>
		{
			return config.uiConfig.preBattle;
		}) as GameObject;
	}

	private void SetupTroops(List<TroopTemplate> troops)
	{
		// Without a grid or a row prefab, both are hidden rather than filled.
		if (TroopGrid == null || TroopPrefab == null)
		{
			GameObjectUtils.SetActiveIfExists(TroopGrid, false);
			GameObjectUtils.SetActiveIfExists(TroopPrefab, false);
			return;
		}
		TroopGrid.Populate(
			TroopPrefab,
			troops,
			(troopItem, troop) =>
			{
				if (troopItem != null)
				{
					troopItem.Setup(troop);
				}
			}
		);
	}

	void OnDestroy()
	{
		// Clearing the static reference makes the next Show create a fresh dialog instead of
		// reusing a destroyed one.
		instance = null;
	}
}
