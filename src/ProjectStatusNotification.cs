/*
 * Applies an alliance project status from a server notification to the player's alliance.
 * PopulateFromTo stores the status and resolves its template from config; OnAdded updates loaded
 * project state, replaces perks on live updates and reports completion to analytics.
 * PopulateFromTo must run before OnAdded and SetupToast, which read those fields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class ProjectStatusNotification : NotificationBase {
	private AllianceProjectStatusTO status;
	private AllianceProjectTemplate  template;

	public ProjectStatusNotification() {
	}

	public override void PopulateFromTo(NotificationTO notificationTo) {
		base.PopulateFromTo(notificationTo);
		this.status   = notificationTo.projectStatus;
		// The template may be null for an unknown id; later steps check it.
		this.template = Config.Shared.GetAllianceProjectById(status.projectTemplateId);
	}

	public override void OnAdded(NotificationPeriod period) {
		base.OnAdded(period);

		Alliance alliance = Session.Instance.MyAlliance;
		if (alliance == null) {
			return;
		}

		AllianceProjects projects = alliance.Projects;

		// Project state is updated only once the alliance's project list has loaded; otherwise the
		// status is not applied here.
		if (projects.Loaded == true) {
			projects.UpdateFromTO(status, period);
		}

		// Perks are replaced only for live notifications with at least one perk id; a null or
		// empty list keeps the current perks.
		if (period == NotificationPeriod.Live
			&& status.currentPerkIds != null
			&& status.currentPerkIds.Length > 0) {
			alliance.Perks.Clear();
			alliance.Perks.Add(status.currentPerkIds);

			Logger.InfoCh("alliance", "Alliance perk ids updated: ", String.Join(", ", status.currentPerkIds));
		}

		// Completion is tracked for any non-historic period, but only when the template is known,
		// lists required resources and the status is completed.
		if (period != NotificationPeriod.Historic && template != null && status.completed && template.resourceRequired != null) {
			Session.Instance.Queues.QueueNonBattle(() => {
				return;
			}, null, SessionCallbackQueues.NonBattlePriority.Standard);

			String trackingName = "alliance.project.complete";
			Dictionary<String, String> extraInfo = new Dictionary<String, String>();
			extraInfo.Add("ig_item", template.id);
			extraInfo.Add("ig_item_group", "project");
			// Progress is always reported as 100 because this branch only runs for completed
			// projects.
			extraInfo.Add("ig_progress", "100");
			Analytics.TrackEvent(trackingName, extraInfo);
		}
	}

	protected override void SetupToast(Toast toast) {
		// Without labels or a known template the toast keeps its existing text; otherwise
		// [ProjectName] in the subtitle becomes the translated project name.
		if (toast.Labels && template != null) {
			Dictionary<String, String> replacements = new Dictionary<String, String>{
				{"ProjectName", Lang.Tran(template.name)}
			};

			toast.Labels.SetText(Lang.Tran("project-status-notification-title", replacements, "Congratulations!"), 0);
			toast.Labels.SetText2(Lang.Tran("project-status-notification-subtitle", replacements, "[ProjectName] complete!"));
		}
	}
}
