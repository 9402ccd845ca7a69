/*
 * Holds the client's view of one alliance project: its config template, total donated, per-player
 * donations and completion flag. Server snapshots and donation notifications overwrite these
 * values, while AddMyDonation applies the local player's donation at once and decides completion
 * itself. Each change raises Updated; when a donation crosses the required amount, Completed is
 * raised after it. TryAutoComplete handles projects with no resource amount by sending a zero
 * donation once the requirement predicate passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

/// <summary>
/// Client side state representation for an AllianceProjectStatusTO
/// </summary>
public class AllianceProjectStatus
{
	public event Action Updated;
	public event Action Completed;
	/// <summary>
	/// Set before the zero donation is sent, so each instance tries auto-completion at most once,
	/// even if the request fails.
	/// </summary>
	private bool triedAutoComplete = false;

	public AllianceProjectStatus(string templateId)
	{
		this.Template = Config.Shared.GetAllianceProjectById(templateId);
		this.Predicate = BasePredicate.Create(this.Template == null ? null : this.Template.requirement);
	}

	public bool Complete { get; private set; }
	public List<AllianceProjectDonationTO> Donations { get; private set; }
	public AllianceProjectTemplate Template { get; private set; }
	public int TotalDonated { get; private set; }
	public BasePredicate Predicate { get; private set; }

	/// <summary>
	/// Fraction of the required amount donated: 250 of 1000 gives 0.25. It is not clamped, so 1050
	/// of 1000 gives 1.05. With no requirement it reads 0, and a zero amount reads 1.
	/// </summary>
	public float Progress
	{
		get
		{
			if (this.Template.resourceRequired == null)
			{
				return 0.0f;
			}

			var amount = this.Template.resourceRequired.amount;
			if (amount == 0)
			{
				return 1.0f;
			}

			return (float)this.TotalDonated / (float)amount;
		}
	}

	public List<AllianceProjectDonationTO> GetSortedDonations()
	{
		var sortedList = new List<AllianceProjectDonationTO>();
		if (Donations != null && Donations.Count > 0)
		{
			sortedList.AddRange(this.Donations);
			sortedList.Sort(delegate(AllianceProjectDonationTO a, AllianceProjectDonationTO b)
			{
				// Larger donations come first, and equal amounts put the earlier
				// lastDonationTimestamp first. Returns an empty list when there are no donations.
				int result = b.donated - a.donated;
				if (result == 0)
				{
					result = Math.Sign(a.lastDonationTimestamp - b.lastDonationTimestamp);
				}
				return result;
			});
		}
		return sortedList;
	}

	public void PopulateFromTO(AllianceProjectStatusTO to)
	{
		this.TotalDonated = to.totalDonated;
		// Copied into a new list, so entries added later do not change the snapshot's array.
		this.Donations = to.donations.ToList();
		this.Complete = to.completed;
		if (Updated != null)
		{
			Updated();
		}
	}

	public void UpdateDonation(AllianceProjectDonationNotifcationTO donation)
	{
		this.TotalDonated = donation.totalDonated;
		if (this.Donations != null)
		{
			AllianceProjectDonationTO donationTO = this.Donations.Find(d => d.clide == donation.clide);
			if (donationTO != null)
			{
				// The notification carries the player's absolute amount, so it replaces the old
				// amount rather than adding to it. New entries get no timestamp. While Donations
				// is null, only the total changes.
				donationTO.donated = donation.playerDonated;
			}
			else
			{
				this.Donations.Add(new AllianceProjectDonationTO()
				{
					clide = donation.clide,
					donated = donation.playerDonated
				});
			}
		}
		if (Updated != null)
		{
			Updated();
		}
	}

	public AllianceProjectDonationTO AddMyDonation(int donationAmount)
	{
		int limit = (this.Template.resourceRequired == null) ? 0 : this.Template.resourceRequired.amount;
		// Checked before adding, so only the donation that crosses the limit completes the
		// project. With limit 1000 and 900 donated, 150 more gives 1050 and completes it. Once the
		// total is at 1000, couldDonate stays false.
		bool couldDonate = this.TotalDonated < limit || (limit == 0 && !this.Complete);
		this.TotalDonated += donationAmount;
		// With no resource requirement the limit is 0, so the first donation while incomplete
		// completes the project here.
		bool nowComplete = this.TotalDonated >= limit;

		var myClide = Session.Instance.Profile.Clide;
		AllianceProjectDonationTO source = null;
		if (this.Donations != null)
		{
			source = this.Donations.Find(d => d.clide == myClide);
		}
		else
		{
			this.Donations = new List<AllianceProjectDonationTO>();
		}
		if (source == null)
		{
			this.Donations.Add(source = new AllianceProjectDonationTO() { clide = myClide });
		}
		source.donated += donationAmount;
		source.lastDonationTimestamp = ServerTime.Instance.GetCurrentTimeLong();
		// The cooldown start is recorded only when the feature flag resolves true (default false).
		// IsReadyForDonation reads it.
		if (ConfigUtils.Resolve(Config.Shared.feature.allianceProjectContributionsCooldown, 
				def: false))
		{
			source.cooldownTimestamp = source.lastDonationTimestamp;
		}
		if (couldDonate && nowComplete)
		{
			this.Complete = true;
		}

		if (Updated != null)
		{
			Updated();
		}

		if (couldDonate == true && nowComplete == true)
		{
			if (Completed != null)
				Completed();
		}

		return source; // return the players updated donation
	}

	public bool EvaluatePredicate()
	{
		var result = Requirements.Eval(this.Predicate);
		return result.Passed;
	}

	public void TryAutoComplete()
	{
		if (Complete || triedAutoComplete)
		{
			return;
		}
		
		// With limit 0 and Complete false, AddMyDonation(0) both may donate and reaches the limit,
		// so it marks the project complete.
		if (this.Template.resourceRequired == null || this.Template.resourceRequired.amount == 0)
		{
			if (EvaluatePredicate())
			{
				triedAutoComplete = true;

				// Mocked comms apply the zero donation at once. Otherwise it is applied only when
				// the request succeeds, and a failure shows the offline message.
				if (DeviceSettings.MockedComms)
				{
					AddMyDonation(0);
				}
				else
				{
					comms.ContributeToAllianceProjectCommand.Request(
						this.Template,
						0,
						ServerTime.Instance.GetCurrentTimeLong(),
						(resp) =>
						{
							if (this != null)
							{
								AddMyDonation(0);
							}
						},
						() =>
						{
							OfflineUtils.ShowDonationOfflineFail();
						}
					);
				}
			}
		}
	}
}
