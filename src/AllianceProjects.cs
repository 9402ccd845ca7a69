/*
 * Keeps one AllianceProjectStatus per project template for an alliance, created on demand and
 * wired so its changes raise ProjectsUpdated once the first PopulateFromTO sets Loaded. Snapshots
 * flow through UpdateFromTO, which at sync also swaps a completed project's perks for those of the
 * previous level and adds its fame. The query methods walk the config templates by upgrade path to
 * find current and next levels, creating missing states as they go, and check whether a donation
 * is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class AllianceProjects : AllianceComponent
{
	public readonly List<AllianceProjectStatus> States = new List<AllianceProjectStatus>();
	public event Action ProjectsUpdated;

	public AllianceProjects(Alliance alliance)
		: base(alliance)
	{
	}

	public bool Loaded { get; private set; }

	public void PopulateFromTO(AllianceProjectStatusTO[] states)
	{
		foreach (var to in states)
		{
			this.UpdateFromTO(to);
		}
		Loaded = true;
		FireProjectsUpdated();
	}

	/// <summary>
	/// Linear search by template id. A new state is subscribed here, once, so both its Updated and
	/// its Completed reach ProjectsUpdated.
	/// </summary>
	public AllianceProjectStatus FindOrCreateStateByTemplateId(string templateId)
	{
		var state = this.States.Find(s => s.Template.id == templateId);
		if (state == null)
		{
			state = new AllianceProjectStatus(templateId);
			this.States.Add(state);
			state.Updated += this.FireProjectsUpdated;
			state.Completed += this.FireProjectsUpdated;
		}
		return state;
	}

	/// <summary>
	/// Silent until Loaded. During the first PopulateFromTO the per-project events are dropped, and
	/// a single event is raised at the end.
	/// </summary>
	void FireProjectsUpdated()
	{
		if (Loaded && ProjectsUpdated != null)
		{
			ProjectsUpdated();
		}
	}

	public void UpdateFromTO(AllianceProjectStatusTO statusTo, NotificationPeriod period = NotificationPeriod.AtSync)
	{
		var state = this.FindOrCreateStateByTemplateId(statusTo.projectTemplateId);
		state.PopulateFromTO(statusTo);

		// Only sync-time completions change perks and fame. Completing level 3 removes the perks
		// of the level 2 template on the same upgradePath, if one exists, then adds level 3's
		// perks and fame points. Every other case logs a warning.
		if (state.Complete && period == NotificationPeriod.AtSync && state.Template != null)
		{
			var path = state.Template.upgradePath;
			var priorLevel = state.Template.level - 1;
			var priorLevelState = Config.Shared.allianceProjects.FirstOrDefault(template => template.upgradePath == path && template.level == priorLevel);
			if (priorLevelState != null)
			{
				this.Alliance.Perks.Remove(priorLevelState.perks);
			}
			this.Alliance.Perks.Add(state.Template.perks);
			this.Alliance.IncreaseFame((int)state.Template.famePoints);
		}
		else
		{
			Logger.Warn("alliance", "No complete live upgrade");
		}

		// The unknown state already ran PopulateFromTO above, so its Updated has fired before it
		// is removed.
		if (state.Template == null)
		{
			Logger.WarnCh("alliance", "Ignoring unknown project ", statusTo.projectTemplateId);
			States.Remove(state);
		}
	}

	void FindPreviousProject()
	{
	}

	public struct ProjectStatusPair
	{
		public AllianceProjectStatus Current;
		public AllianceProjectStatus Next;
	}

	/// <summary>
	/// For each upgradePath, levels are scanned from the highest down, and the first level that has
	/// a state decides the pair. A complete level becomes Current, with the next level as Next. An
	/// incomplete level becomes Next, with the previous level as Current. Example: levels 1 to 3,
	/// with level 1 complete and level 2 incomplete, give the pair (1, 2).
	/// </summary>
	public List<ProjectStatusPair> GetProjectStatusPairs()
	{
		return 
			Config.Shared.allianceProjects
				.GroupBy(ap => ap.upgradePath)
				.Select(group => 
				{
					ProjectStatusPair result;
					result = new ProjectStatusPair();

					var sortedTemplates = group.ToList();
					sortedTemplates.Sort((a, b) => b.level - a.level);
					foreach(var template in sortedTemplates)
					{
						var state = this.States.Find(s => s.Template.id == template.id);
						if (state != null)
						{
							if (state.Complete)
							{
								result.Current = state;

								var next = ConfigUtils.GetNextLevel(template);
								if (next != null)
								{
									result.Next = this.FindOrCreateStateByTemplateId(next.id);
								}
							}
							else
							{
								result.Next = state;

								var prev = ConfigUtils.GetPreviousLevel(template);
								if (prev != null)
								{
									result.Current = this.FindOrCreateStateByTemplateId(prev.id);

									if (!result.Current.Complete)
									{
										Logger.WarnCh("alliance", "Project " + prev.id + " should have been complete as " + state.Template.id + " is the current state!");
									}
								}
							}
							break;
						}
					}
					
					if (result.Current == null && result.Next == null)
					{
						// this shouldn't happen but still catch for completion on the lowest level project - which does not have a donation requirement
						result.Next = this.FindOrCreateStateByTemplateId(sortedTemplates.Last().id);
					}

					return result;
				})
				.ToList();
	}

	/// <summary>
	/// Returns the highest level among existing states on the path, complete or not, or null when
	/// there is none.
	/// </summary>
	public AllianceProjectStatus GetCurrentStatusByUpgradePath(string pathId)
	{
		AllianceProjectStatus result = null;
		foreach (var state in this.States)
		{
			if (state.Template.upgradePath_id == pathId)
			{
				if (result == null
					|| state.Template.level > result.Template.level)
				{
					result = state;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Picks the next level after a complete current one; at the top level it stays on the
	/// completed one. Example: level 2 complete with a level 3 in config gives level 3. With no
	/// state it picks the lowest level. A path absent from config returns the lookup result
	/// unchanged.
	/// </summary>
	public AllianceProjectStatus FindOrCreateCurrentStatusByUpgradePath(string pathId)
	{
		var currentStatus = this.GetCurrentStatusByUpgradePath(pathId);

		if (Config.Shared.allianceProjects.Where(p => p.upgradePath_id == pathId).Any())
		{
			AllianceProjectTemplate template;
			if (currentStatus != null)
			{
				template = currentStatus.Template;
				if (currentStatus.Complete)
				{
					var next = Config.Shared.allianceProjects
						.Where(p => p.upgradePath_id == pathId)
						.FirstOrDefault(p => p.level == template.level + 1);

					if (next != null)
					{
						template = next;
					}
				}
			}
			else
			{
				template = (Config.Shared.allianceProjects
					.Where(p => p.upgradePath_id == pathId)).OrderBy(p => p.level).First();
			}
			currentStatus = this.FindOrCreateStateByTemplateId(template.id);
		}
		return currentStatus;
	}

	public bool IsComplete(AllianceProjectTemplate candidateTemplate)
	{
		var status = this.States.Find(s => s.Template.id == candidateTemplate.id);
		return status != null && status.Complete;
	}

	/// <summary>
	/// Returns the first incomplete state sharing the candidate's upgradePath, in States order.
	/// </summary>
	public AllianceProjectStatus GetInProgressProjectStatus(AllianceProjectTemplate candidateTemplate)
	{
		var status = this.States.Find(x => (x.Template.upgradePath == candidateTemplate.upgradePath
			&& !x.Complete));
		return status;
	}

	/// <summary>
	/// Returns false with no in-progress project or a failing requirement, and true if the player
	/// has not donated. Otherwise it is true only once more than the candidate's cooldownSeconds
	/// have passed since the player's cooldownTimestamp: 600 s elapsed against a 300 s cooldown
	/// passes.
	/// </summary>
	public bool IsReadyForDonation(AllianceProjectTemplate candidateTemplate)
	{
		var status = GetInProgressProjectStatus(candidateTemplate);
		if (status == null)
		{
			return false;
		}

		var template = status.Template;
		if (template.requirement != null)
		{
			if (!Requirements.Eval(template.requirement))
				return false;
		}

		var contributions = status.GetSortedDonations();

		var clide = Session.Instance.Profile.Clide;
		var myContribution = contributions.FirstOrDefault(x => x.clide == clide);
		if (myContribution == null)
		{
			return true;
		}

		var timeDiff = ServerTime.Instance.GetCurrentTime() - DateUtils.UnixTimeStampToDateTime(myContribution.cooldownTimestamp);
		bool inCooldown = timeDiff.TotalSeconds > candidateTemplate.cooldownSeconds;
		return inCooldown;
	}
}
