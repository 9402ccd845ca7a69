/*
 * Shows only an alliance's member list, sorted by honour, in its own dialog. Show loads the
 * prefab, first from the shared config and then from the baked config, and sets ShowingAlliance.
 * Start falls back to the player's own alliance, closes the dialog if there is none, and starts
 * the member load. The load then ends in either the sorted table or the offline placeholder.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;


	public class AllianceProfileLeaderboardDialog : BaseDialog
	{
		[SerializeField]
		private SAPooledUITable table;

		[SerializeField]
		private LeaderboardItem memberItemPrefab;

		[SerializeField]
		private GameObject offlineMembersList;

		[SerializeField]
		private GameObject loadingMembersList;
		
		public Alliance ShowingAlliance
		{
			get;
			private set;
		}


		protected override void Start()
		{
			base.Start();
			// A null ShowingAlliance means Show was not used, so the player's own alliance is
			// shown instead.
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
			if ((bool)Dialog)
			{
				Dialog.Title = ShowingAlliance.Name;
			}
			PopulateMembers();
		}
		private void PopulateMembers()
		{
			GameObjectUtils.SetActiveIfExists(offlineMembersList, false);
			GameObjectUtils.SetActiveIfExists(loadingMembersList, true);
			// Passes -1 for the player's own alliance object and 10 for any other alliance, the
			// same values as the profile dialog's members tab.
			ShowingAlliance.Members.Load(onMembersLoaded, onMembersLoadOffline, (!(ShowingAlliance != Session.Instance.MyAlliance)) ? (-1) : 10);
		}
		private void onMembersLoaded()
		{
			// The load finishes asynchronously; a destroyed dialog converts to false and is left
			// alone.
			if (!this)
			{
				return;
			}

			GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
			SortMembersByScore();
		}

		private GameObject PopulateTableCell(SAPooledUITable table, AllianceMember member, int cellIndex)
		{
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
		public void SortMembersByScore()
		{
			List<AllianceMember> list = new List<AllianceMember>(ShowingAlliance.Members.AllMembers);
			// Highest Honor comes first, with equal honours ordered by Clide in ordinal order, so
			// the order stays the same between loads.
			list.Sort((AllianceMember a, AllianceMember b) => (b.Honor != a.Honor) ? (b.Honor - a.Honor) : string.Compare(a.Clide, b.Clide, System.StringComparison.Ordinal));
			table.Populate(PopulateTableCell, list);
		}
		public static AllianceProfileLeaderboardDialog Show(Alliance alliance)
		{
			// The baked config is tried only when the shared config yields no prefab.
			Object @object = ResourceLoader.Instance.Load(Config.Shared.uiConfig.allianceLeaderboardDialog);
			if (@object == null)
			{
				@object = ResourceLoader.Instance.Load(Config.SharedBaked.uiConfig.allianceLeaderboardDialog);
			}
			if (@object != null)
			{
				AllianceProfileLeaderboardDialog allianceProfileDialog = RootUI.AddDialogPrefab<AllianceProfileLeaderboardDialog>(@object);
				if (allianceProfileDialog != null)
				{
					allianceProfileDialog.ShowingAlliance = alliance;
				}
				return allianceProfileDialog;
			}
			return null;
		}
	}
