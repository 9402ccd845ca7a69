/*
 * Shows one alliance's profile in a tabbed dialog with an info tab and a member list tab. Show
 * loads the prefab and sets ShowingAlliance and startingTab; Start then reads them, falls back to
 * the player's own alliance, and closes the dialog if there is still none. Each tab change refills
 * its tab, and member loading is asynchronous, with callbacks that check the dialog still exists.
 * The join, leave and report actions open confirmation or report dialogs, and they send the join
 * or leave command only once the player confirms.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;

public class AllianceProfileDialog : BaseDialog
{
	public enum AllianceProfileTab
	{
		Info,
		Members
	}

	/// <summary>
	/// Set only by Show; a dialog created any other way opens on Info, the enum's default.
	/// </summary>
	private AllianceProfileTab startingTab;

	[SerializeField]
	private SATabbedUI tabs;

	[SerializeField]
	private BooleanSwitcher ownAllianceSwitch;

	[SerializeField]
	private UILabel mottoLabel;

	[SerializeField]
	private UILabel memberCountLabel;

	[SerializeField]
	private UILabel openCloseLabel;

	[SerializeField]
	private UILabel warsWonLabel;

	[SerializeField]
	private UILabel warStreakLabel;

	[SerializeField]
	private UILabel warBestStreakLabel;

	[SerializeField]
	private EmblemSymbol flag;

	[SerializeField]
	private SAPooledUITable table;

	[SerializeField]
	private LeaderboardItem memberItemPrefab;

	[SerializeField]
	private GameObject offlineMembersList;

	[SerializeField]
	private GameObject loadingMembersList;

	[SerializeField]
	private ButtonSymbol joinButton;

	[SerializeField]
	private LabelSymbol reportButton;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private ResourceAmountSymbol allianceHonor;

	[SerializeField]
	private FactionSpecificComponent faction;

	[SerializeField]
	private UISprite leagueSprite;

	public Alliance ShowingAlliance
	{
		get;
		private set;
	}

	/// <summary>
	/// Fields set by Show right after instantiation are already in place here, because Unity runs
	/// Start later, not during instantiation.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		if (ShowingAlliance == null)
		{
			Session.Instance.InitUserProfile();
			ShowingAlliance = Session.Instance.MyAlliance;
		}
		if (ShowingAlliance == null)
		{
			Close();
			return;
		}

		// The league icon stays visible only when the alliance has info and a league config; in
		// every other case it is hidden, so no stale icon is shown.
		if(leagueSprite != null) {
			bool show = false; 
			if(ShowingAlliance != null && ShowingAlliance.Info != null) {
				LeagueLevelConfig leagueConfig = ShowingAlliance.Info.GetLeagueLevelConfig();
				if(leagueConfig != null) {
					ResourceLoader.Instance.LoadInto(leagueSprite, leagueConfig.icon, true);
					show = true;
				}
			}
			if(!show) {
				leagueSprite.gameObject.SetActive(false);
			}
		}
		if ((bool)Dialog)
		{
			Dialog.Title = ShowingAlliance.Name;
		}
		if (nameLabel != null)
		{
			nameLabel.text = ShowingAlliance.Name;
		}
		// The handler is subscribed before the starting tab is chosen, so any TabChanged raised by
		// SetActiveTab already reaches HandleTabChanged.
		if (tabs != null)
		{
			tabs.TabChanged += HandleTabChanged;
			tabs.SetActiveTab((int)startingTab);
		}
		if (joinButton != null)
		{
			joinButton.Enabled = AllianceUtils.AreAlliancesUnlocked();
		}
		if (allianceHonor != null)
		{
			allianceHonor.gameObject.SetActive(false);
			ShowingAlliance.Members.Load(delegate
			{
				// The load completes later, and the dialog may have been destroyed by then;
				// Unity's bool conversion is false for a destroyed object.
				if ((bool)this)
				{
					allianceHonor.gameObject.SetActive(true);
					allianceHonor.Set(ResourceType.Honour, ShowingAlliance.Members.GetTotalHonor());
				}
			}, null, 600);
		}
		if (faction != null)
		{
			faction.SetForFaction(FactionUtils.ResolveFaction(ShowingAlliance.GetFactionConfig()));
		}
		// The report button is hidden when the shown alliance is the player's own.
		GameObjectUtils.SetActiveIfExists(reportButton, ShowingAlliance != Session.Instance.MyAlliance);
	}

	private void HandleTabChanged(int index)
	{
		// Tab 0 matches AllianceProfileTab.Info; every other index is treated as the Members tab.
		if (index == 0)
		{
			PopulateInfo();
		}
		else
		{
			PopulateMembers();
		}
	}

	private void PopulateInfo()
	{
		Alliance myAlliance = Session.Instance.MyAlliance;
		// Ownership is decided by comparing Ids, so a separately built Alliance object for the
		// player's own alliance still counts as their own.
		bool ownAlliance = myAlliance != null && ShowingAlliance.Id == myAlliance.Id;
		AllianceInfo info = ShowingAlliance.Info;
		if ((bool)mottoLabel)
		{
			// The motto is typed by players, so it is shown as written and not looked up as a
			// translation key.
			mottoLabel.localisationExempt = true;
			mottoLabel.text = ((!string.IsNullOrEmpty(info.Motto)) ? (info.Motto ?? "") : Lang.Tran("alliance-no-description", "There is no alliance description"));
		}
		PopulateUtil.Populate(openCloseLabel, info.GetOpenCloseString());

		PopulateUtil.Populate(reportButton.GetLabel(1), ShowingAlliance.Name);
		UpdateMemberCount();
		PopulateUtil.Populate(warsWonLabel, info.WarsWon);
		PopulateUtil.Populate(warStreakLabel, info.WarStreak);
		PopulateUtil.Populate(warBestStreakLabel, info.WarBestStreak);
		if ((bool)flag)
		{
			flag.Setup(ShowingAlliance);
		}
		ownAllianceSwitch.SetSwitch(ownAlliance);
	}

	private void PopulateMembers()
	{
		UpdateMemberCount();
		GameObjectUtils.SetActiveIfExists(offlineMembersList, false);
		GameObjectUtils.SetActiveIfExists(loadingMembersList, true);
		// The last argument is -1 when ShowingAlliance is the same object as the session's
		// MyAlliance, and 10 for any other alliance.
		ShowingAlliance.Members.Load(onMembersLoaded, onMembersLoadOffline, (!(ShowingAlliance != Session.Instance.MyAlliance)) ? (-1) : 10);
	}

	private void onMembersLoaded()
	{
		// Unity's bool conversion is false once the dialog is destroyed, which guards this late
		// load callback.
		if (!this)
		{
			return;
		}

		GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
		SortMembersByScore();
		UpdateMemberCount();
	}

	private void UpdateMemberCount()
	{
		// Before the members load, Members.Count is 0, so the count from AllianceInfo is used
		// instead. For example, with no members loaded, Info.MemberCount 23 and a maximum of 30,
		// the default text reads "Alliance Members: 23/30". If both counts are 0, the label is
		// cleared.
		int count = ((ShowingAlliance.Members.Count <= 0) ? ShowingAlliance.Info.MemberCount : ShowingAlliance.Members.Count);
		if (count > 0)
		{
			PopulateUtil.Populate(memberCountLabel, Lang.Tran("alliance-members-count-total", new Dictionary<string, string> { { "count", count.ToString() }, { "total", ShowingAlliance.Members.GetMaxMemberCount().ToString() } }, "Alliance Members: [count]/[total]"));
		}
		else
		{
			PopulateUtil.Populate(memberCountLabel, string.Empty);
		}
	}

	private GameObject PopulateTableCell(SAPooledUITable table, AllianceMember member, int cellIndex)
	{
		// Rows are taken from the table's pool instead of being instantiated each time.
		LeaderboardItem leaderboardItem = table.GetPooledInstance(memberItemPrefab);
		leaderboardItem.Populate(member, cellIndex);
		return leaderboardItem.gameObject;
	}

	private void onMembersLoadOffline()
	{
		if (!this)
		{
			return;
		}
		GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
		GameObjectUtils.SetActiveIfExists(offlineMembersList, true);
	}

	/// <summary>
	/// Players of a different faction are stopped with a message before any confirmation is shown.
	/// Otherwise, a player already in an alliance is asked to confirm leaving it, a player joining
	/// an Open alliance is asked a plain confirmation, and any other alliance type is joined
	/// straight away without a dialog.
	/// </summary>
	public void JoinClicked()
	{
		FactionConfig viewingFaction = ShowingAlliance.GetFactionConfig();
		if (viewingFaction != null)
		{
			FactionConfig myFaction = Session.Instance.Profile.GetFactionConfig();
			if (myFaction != null && myFaction.id != viewingFaction.id)
			{
				string body = Lang.Tran("join-alliance-wrong-faction", new Dictionary<string, string>
				{
					{
						"myFaction",
						Lang.Tran(myFaction.name)
					},
					{
						"otherFaction",
						Lang.Tran(viewingFaction.name)
					}
				}, " You can not join a [otherFaction] alliance. You must join a [myFaction] alliance.");
				BasicDialog.Show(body);
				return;
			}
		}
		Dictionary<string, string> values = new Dictionary<string, string>
		{
			{
				"alliance",
				ShowingAlliance.Name
			}
		};
		BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-1");
		dialogData.Title = Lang.Tran("joinalliance-title", "New Kingdom!");
		dialogData.Headline = Lang.Tran("joinalliance-title-headline", "Are you sure?");
		// The button labels are translated before currentAlliance is added to values, so they only
		// see the alliance name. A null action on "No" just closes the prompt.
		dialogData.Buttons = new Dictionary<string, System.Action>
		{
			{
				Lang.Tran("joinalliance-confirm-yes", values, "Yes"),
				JoinConfirmed
			},
			{
				Lang.Tran("joinalliance-confirm-no", values, "No"),
				null
			}
		};
		if (Session.Instance.MyAlliance != null)
		{
			values["currentAlliance"] = Session.Instance.MyAlliance.Name;
			dialogData.Body = Lang.Tran("joinalliance-existing-confirm", values, "Do you really want to leave [currentAlliance] to join [alliance]?");
			BasicDialog.Show(dialogData);
		}
		else if (ShowingAlliance.Info.Type == com.torvinex.wolf.model.AllianceTO.AllianceType.Open)
		{
			dialogData.Body = Lang.Tran("joinalliance-confirm", values, "Do you really want to join [alliance]?");
			BasicDialog.Show(dialogData);
		}
		else
		{
			JoinConfirmed();
		}
	}

	private void JoinConfirmed()
	{
		// All dialogs are closed before the request is started, including this one and the
		// confirmation.
		RootUI.Instance.CloseAllDialogs();
		comms.RequestJoinAllianceCommand.StartCoroutine(ShowingAlliance);
	}

	public void SortMembersByScore()
	{
		List<AllianceMember> list = new List<AllianceMember>(ShowingAlliance.Members.AllMembers);
		// Members are sorted by Honor from highest to lowest, and ties are ordered by Clide in
		// ordinal ascending order. For example, honours 80 "b", 50 "c" and 80 "a" sort to 80 "a",
		// 80 "b", then 50 "c".
		list.Sort((AllianceMember a, AllianceMember b) => (b.Honor != a.Honor) ? (b.Honor - a.Honor) : string.Compare(a.Clide, b.Clide, System.StringComparison.Ordinal));
		table.Populate(PopulateTableCell, list);
	}

	public void LeaveClicked()
	{
		// Leaving is only offered when the player is in an alliance. The body text names
		// ShowingAlliance.
		if (!(Session.Instance.MyAlliance == null))
		{
			BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-1");
			dialogData.Title = Lang.Tran("leavealliance-confirm-title", "Leave Alliance");
			dialogData.Headline = Lang.Tran("leavealliance-confirm-headline", "Are you sure?");
			dialogData.Buttons = new Dictionary<string, System.Action>
			{
				{
					Lang.Tran("leavealliance-confirm-yes", "Yes"),
					LeaveConfirmed
				},
				{
					Lang.Tran("leavealliance-confirm-no", "No"),
					null
				}
			};
			dialogData.Body = Lang.Tran("leavealliance-confirm", new Dictionary<string, string>
			{
				{
					"alliance",
					ShowingAlliance.Name
				}
			}, "Do you really want to leave [alliance]?");
			BasicDialog.Show(dialogData);
		}
	}

	private void LeaveConfirmed()
	{
		RootUI.Instance.CloseAllDialogs();
		comms.LeaveAllianceCommand.StartDepartureSequence();
	}

	public void VisitClicked()
	{
	}

	public void ReportClicked()
	{
		// Reporting is skipped silently when ReportDialog.Supported() is false.
		if (ReportDialog.Supported())
		{
			ReportDialog.Show(ReportDialog.ReportType.Alliance, ShowingAlliance.Id, null);
		}
	}

	public static AllianceProfileDialog Show(Alliance alliance)
	{
		// Returns null when the prefab can't be loaded; the caller also gets null back if the
		// dialog can't be added.
		Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.allianceProfileDialog);
		if (prefab != null)
		{
			AllianceProfileDialog allianceProfileDialog = RootUI.AddDialogPrefab<AllianceProfileDialog>(prefab);
			if (allianceProfileDialog != null)
			{
				allianceProfileDialog.ShowingAlliance = alliance;
				allianceProfileDialog.startingTab = AllianceProfileTab.Info;
			}
			return allianceProfileDialog;
		}
		return null;
	}
}
