/*
 * Keeps one event's alliance contribution leaderboard and re-sorts it when scores or the roster
 * change. GetContributions either answers at once from the cached data, or adds its callbacks to
 * the private GetSuccess and GetOffline events and starts at most one
 * GetPointsEventContributionLeaderboard request. When that request finishes, the waiting callbacks
 * fire once and are cleared. The result gets zero-score rows for alliance members missing from it,
 * is sorted and is numbered. Roster changes and unknown contributors wipe the cache and raise
 * LeaderboardOutOfDate, while roster loads and score updates re-sort it and raise
 * LeaderboardUpdated.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using comms;
using com.torvinex.wolf.model;


public class UserEventContributions
{
	// =====================================================================
	// Constructor
	// =====================================================================

	PlayerProfile profile;
	string eventId;

	public UserEventContributions(PlayerProfile profile, string eventId)
	{
		this.profile = profile;
		this.eventId = eventId;

		// Handlers are attached only if the player is in an alliance when this object is built, so
		// an instance created outside an alliance never hears of roster or membership changes.
		if (profile.InAlliance)
		{
			profile.Alliance.Members.Changed += Profile_Alliance_Members_Changed;
			profile.AllianceMembershipChanged += Profile_AllianceMembershipChanged;
		}
	}

	// =====================================================================
	// Get data
	// =====================================================================

	// these are kept around until the first get data call succeeds
	// at that point they are replaced by nulls, and then refetched
	// if the data is wiped
	event Action GetOffline;
	event Action<LeaderboardDataTO> GetSuccess;

	public event Action<LeaderboardDataTO> LeaderboardUpdated;
	public event Action LeaderboardOutOfDate;

	private LeaderboardDataTO data = null;
	/// <summary>
	/// Non-null while a request is in flight, so repeated GetContributions calls share that one
	/// request instead of starting another.
	/// </summary>
	private GetPointsEventContributionLeaderboard command = null;

	private void Profile_Alliance_Members_Changed()
	{
		MarkLeaderboardOutOfDate();
	}

	private void Profile_AllianceMembershipChanged()
	{
		MarkLeaderboardOutOfDate();
	}

	public void GetContributions(Action<LeaderboardDataTO> onSuccess, Action onOffline)
	{
		// Outside an alliance neither callback is ever invoked, so callers must not wait for a
		// response.
		if (profile.InAlliance == false)
		{
			return;
		}

		// If we have cached data, we can just invoke the success callback right now.
		if (data != null)
		{
			if (onSuccess != null)
			{
				onSuccess(data);
			}
			return;
		}

		// Callers that arrive while a request is pending join the same events, so every waiting
		// caller gets the single result.
		if (onSuccess != null)
		{
			GetSuccess += onSuccess;
		}

		if (onOffline != null)
		{
			GetOffline += onOffline;
		}

		// this method will be called for each event card at first.
		// only load the roster the first time
		if (profile.Alliance.Members.Loaded == false)
		{
			// Leaderboard and roster may arrive in either order: if the roster loads after the
			// data, HandleMembersLoaded pads the cached rows.
			profile.Alliance.Members.Load(HandleMembersLoaded, null, -1);
		}

		if (command == null)
		{
			command = GetPointsEventContributionLeaderboard.Request(profile.Alliance.Id, eventId,
			(data) =>
			{
				// Clearing command lets a later call start a fresh request; clearing both events
				// afterwards stops callbacks from firing twice.
				command = null;
				this.data = data;
				PadAndSortData();

				if (GetSuccess != null)
				{
					GetSuccess(this.data);
				}

				GetSuccess = null;
				GetOffline = null;
			},
			() =>
			{
				command = null;

				if (GetOffline != null)
				{
					GetOffline();
				}

				GetSuccess = null;
				GetOffline = null;
			});
		}
	}

	private void HandleMembersLoaded()
	{
		// Without data there is nothing to pad yet; the success handler pads when the leaderboard
		// arrives.
		if (data != null)
		{
			PadAndSortData();
			TriggerLeaderboardUpdated();
		}
	}

	private void AddAllianceMemberToData(AllianceMember member)
	{
		ArrayUtils.AddToArray(ref data.items, new PlayerLeaderBoardItemTO()
		{
			score = 0,
			score2 = 0,
			position = -1,
			player = new PlayerTO()
			{
				profile = member.ToLightProfileTO()
			},
			clide = member.Clide,
			playerName = member.Name,
			alliance = member.Alliance.PopulateToTO(),
		});
	}

	private void PadAndSortData()
	{
		// With no alliance the rows are left unpadded, unsorted and with their delivered
		// positions.
		if (profile.Alliance != null)
		{
			// Clides already present; each missing member is added once with score 0 and position
			// -1, and gets a real position in the renumbering below.
			HashSet<string> clides = new HashSet<string>(data.items.Select((i) => i.clide));

			foreach (AllianceMember member in profile.Alliance.Members.AllMembers)
			{
				if (!clides.Contains(member.Clide))
				{
					clides.Add(member.Clide);
					AddAllianceMemberToData(member);
				}
			}

			// Descending by score, then by score2: a=(50,3) and b=(50,7) give 0, then 7-3=4, so b
			// comes first. Array.Sort is not stable, so full ties may swap.
			Array.Sort(data.items, (a, b) =>
			{
				var compareScore = b.score - a.score;
				return compareScore != 0 ? compareScore : b.score2 - a.score2;
			});

			for (int i = 0; i < data.items.Length; i++)
			{
				data.items[i].position = i + 1; // one based
			}
		}
	}

	private void MarkLeaderboardOutOfDate()
	{
		// Dropping data makes the next GetContributions refetch.
		data = null;

		if (LeaderboardOutOfDate != null)
		{
			LeaderboardOutOfDate();
		}
	}

	private void TriggerLeaderboardUpdated()
	{
		if (LeaderboardUpdated != null)
		{
			LeaderboardUpdated(data);
		}
	}

	public void ContributorUpdate(string contributorClide, int contributorScore)
	{
		if (data != null)
		{
			// The score is replaced, not added to. An unknown clide means the cache no longer
			// matches the roster, so it is wiped. With no cached data the update is ignored,
			// because the next fetch brings fresh scores.
			var item = Array.Find(data.items, i => i.clide == contributorClide);
			if (item != null)
			{
				item.score = contributorScore;
				PadAndSortData();
				TriggerLeaderboardUpdated();
			}
			else
			{
				MarkLeaderboardOutOfDate();
			}
		}
	}
}
