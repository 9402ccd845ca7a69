/*
 * Shows elite mode progress: honour against the required total, a progress bar from the global
 * threshold up to that total, the best streak, and the time left in the current round. Populate
 * runs once on Start, while Update refreshes only the time label every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EliteModeInProgressPanel : MonoBehaviour
{
	[SerializeField] private UILabel timeLeftLabel;
	[SerializeField] private UILabel honorProgressLabel;
	[SerializeField] private UILabel bestStreakLabel;
	[SerializeField] private UIProgressBar progressBar;

	private void Start()
	{		
		Populate();
	}

	private void Populate()
	{
		var profile = Session.Instance.Profile;
		EliteModeStage eliteModeStage = profile.Contests.EliteMode;
		
		int honor = profile.Resources.Get(ResourceType.Honour);
		uint minHonorProgress = Config.Globals.eliteModeHonourThreshold;
		int maxHonorProgress = eliteModeStage.GetRequiredHonor();
		
		PopulateUtil.Populate(honorProgressLabel, Lang.Tran("elite-progress", new Dictionary<string, string>() { {"current", StringUtils.AddCommasToNumber(honor)}, {"total", StringUtils.AddCommasToNumber(maxHonorProgress)}}, "[current] / [total]"));
	
		if (progressBar)
		{
			// Maps honour from the threshold (0) to the required total (1), clamped; e.g.
			// threshold 1000, required 3000 and honour 2000 give 0.5.
			progressBar.value = Mathf.Clamp((float) (honor - minHonorProgress) / (maxHonorProgress - minHonorProgress), 0, 1);
		}
        PopulateUtil.Populate(bestStreakLabel, 
            Lang.Tran("elite-streak", "streak", eliteModeStage.BestStreak.ToString(), "Service Record [streak]"));
		// Calls Update directly so the time label is filled before the first frame.
		Update();
	}

	private void Update()
	{
		if (Session.Exists)
		{
			EliteModeStage eliteModeStage = Session.Instance.Contests.EliteMode;
			TimeSpan time = eliteModeStage.GetTimeToExpire();
			
			// The label is blanked once the round has expired.
			if (time.TotalSeconds > 0)
			{
				PopulateUtil.Populate(timeLeftLabel, Lang.Tran("elite-timeofday",    new Dictionary<string, string>() { { "day", StringUtils.AddCommasToNumber(eliteModeStage.CurrentRound) }, { "time", DateUtils.CreateFriendlyTimeSpanString(time, string.Empty) }}, "[time] OF DAY [day] REMAINS"));	
			}
			else
			{
				PopulateUtil.Populate(timeLeftLabel, string.Empty);
			}
		}
	}

	public void BattleClicked()
	{
		Session.Instance.Contests.EliteMode.ContextualButtonClicked();
	}
}
