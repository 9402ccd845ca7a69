/*
 * Shows a profile as a list of label and value rows. Show checks a feature flag and loads the
 * configured prefab, then Populate builds the rows in a fixed order and hands them to the pooled
 * table, which fills one PlayerProfileItem per row. The local user's profile gets time played, win
 * streak and visible stats, while another player's gets time since last login.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerProfileDialog : BaseDialog {


	[SerializeField]
	private PlayerProfileItem ItemPrefab;
	[SerializeField]
	private SAPooledUITable Grid;
	[SerializeField]
	private UILabel Header;
	[SerializeField]
	private EmblemSymbol Avatar;
	private bool canShowAvatar;


	/// <summary>
	/// A null profile closes the dialog at once. Only a UserProfile counts as the local user, and
	/// that also decides whether the avatar button works.
	/// </summary>
	private void Populate(PlayerProfile prof) {
		if(prof == null) {
			Close();
			return;
		}
		UserProfile userProfile = prof as UserProfile;
		canShowAvatar = userProfile != null;
		if (Header)
			Header.text = prof.Name;
		if(Avatar && prof.Info != null)
			Avatar.Setup(prof.Info.Flag);


		List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();


		if (prof.Alliance != null) {
			items.Add(new KeyValuePair<string, string>(Lang.Tran("alliance", "Alliance"), prof.Alliance.Name));
		}

		if (prof.Info != null) {
			items.Add(new KeyValuePair<string, string>(Lang.Tran("player-level", "Player Level"), StringUtils.AddCommasToNumber(prof.Info.GetLevel())));
		}

		if(userProfile == null) {//Only applies to others players profiles. Not the local users.
			// A stored time of 0 or a difference that is not positive drops the row, so an unset
			// time or one ahead of server time shows nothing.
			if(prof.LastLoginTime != 0) {
				DateTime lastP = DateUtils.UnixTimeStampToDateTime(prof.LastLoginTime);
				TimeSpan diff = ServerTime.Instance.GetCurrentTime() - lastP;
				if(diff > TimeSpan.Zero) {
					items.Add(new KeyValuePair<string, string>(Lang.Tran("player-last-login", "Last Played"), DateUtils.CreateFriendlyTimeSpanString(diff, string.Empty)));
				}
			}
		} else {
			if(prof.RegistrationTime != 0) {
				DateTime time = DateUtils.UnixTimeStampToDateTime(prof.RegistrationTime);
				TimeSpan totalElapsed = ServerTime.Instance.GetCurrentTime() - time;
				if(totalElapsed > TimeSpan.Zero) {
					items.Add(new KeyValuePair<string, string>(Lang.Tran("player-for-time", "Played For"), DateUtils.CreateFriendlyTimeSpanString(totalElapsed, string.Empty)));
				}
			}
		}

		if (prof.Resources != null) {
			items.Add(new KeyValuePair<string, string>(Lang.Tran("player-current-xp", "Current XP"), StringUtils.AddCommasToNumber(prof.Resources.Get(ResourceType.PlayerXp))));
		}

		if (userProfile != null) {
			if (userProfile.Records != null) {
				items.Add(new KeyValuePair<string, string>(Lang.Tran("current-battle-streak","Current Win Streak"), StringUtils.AddCommasToNumber(userProfile.Records.BattleStreak)));
			}
		}

		if (prof.Troops != null) {
			List<TroopTemplate> troopsAvailable = prof.Troops.GetTroopsAvailable();
			int troopCount = 0;
			// Only templates above level 0 count; levels 0, 1 and 4 give a count of 2.
			foreach (TroopTemplate temp in troopsAvailable) {
				if (temp != null && temp.level> 0) 
					troopCount++;
			}
			items.Add(new KeyValuePair<string, string>(Lang.Tran("troops-unlocked", "Troops Unlocked"), string.Empty + troopCount));
		}

		if(userProfile != null) {
			PlayerStats stats = userProfile.Stats;
			if(stats != null) {
				PlayerStat[] playerStats = Config.Shared.playerStats;
				// Only stats flagged visibleToPlayer become rows, in config order, each labelled
				// by the key "player-stat-" plus its id.
				foreach(PlayerStat pstat in playerStats) {
					if(pstat.visibleToPlayer) {
						long statValue = stats.GetStat(pstat);
						items.Add(new KeyValuePair<string, string>(Lang.Tran("player-stat-" + pstat.id), StringUtils.AddCommasToNumber(statValue)));
					}
				}
			}
		}

		Grid.Populate(ItemPrefab, items, (ui, item) => {
			ui.Populate(item.Key, item.Value);
		});
	}

	/// <summary>
	/// Works only for the local user; this dialog closes before the avatar creator opens.
	/// </summary>
	public void AvatarClicked() {
		if(canShowAvatar) {
			this.Close();
			AvatarDialog.ShowAvatarOrLegacyFlagCreator();
		}
	}

	/// <summary>
	/// Returns null when the feature is off, no asset is configured or the prefab fails to load,
	/// and callers use that null to fall back.
	/// </summary>
	public static PlayerProfileDialog Show(PlayerProfile profile) {
		if(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.PlayerProfileScreen)) {
			UnityAsset asset = Config.Shared.uiConfig.playerProfileDialog;
			if(asset != null) {
				GameObject prefab = ResourceLoader.Instance.Load(asset) as GameObject;
				if(prefab != null) {
					PlayerProfileDialog dialog = RootUI.AddDialogPrefab<PlayerProfileDialog>(prefab);
					if(dialog != null) {
						dialog.Populate(profile);
					}
					return dialog;
				}
			}
		}
		return null;
	}
}
