/*
 * Each frame it shows today's and tomorrow's honour adjustments and platinum winnings for elite
 * mode, along with the time left and the state of the contextual button. While a round is in
 * progress, today's stage comes from the live stage. Otherwise it is the first in-progress stage
 * of an available contest. Tomorrow is the next stage in the template, but only when that stage is
 * also an in-progress stage.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;

public class EliteModeRewardsTab : MonoBehaviour
{
	[SerializeField] private UILabel todayHonorLbl;
	[SerializeField] private UILabel todayTimeLeftLbl;
	[SerializeField] private UILabel tomorrowHonorLbl;
	[SerializeField] private ButtonSymbol CtaButton;
	[SerializeField] private UILabel todayResourceWin;
	[SerializeField] private UILabel tomorrowResourceWin;

	private void Start()
	{
		Update();
	}

	private void Update()
	{
		if (Session.Exists)
		{
			ContestTemplate template = null;
			ContestStage todayStage = null;
			EliteModeStage eliteModeStage = Session.Instance.Contests.EliteMode;

			// The time left is shown only during an in-progress round; otherwise the label is
			// blanked.
			if (eliteModeStage is EliteModeInProgress)
			{
				TimeSpan time = eliteModeStage.GetTimeToExpire();

				if (time.TotalSeconds > 0)
				{
					PopulateUtil.Populate(todayTimeLeftLbl, Lang.Tran("elite-time-remain", "time", DateUtils.CreateFriendlyTimeSpanString(eliteModeStage.GetTimeToExpire(), string.Empty), "[time] REMAINS"));
				}
				else
				{
					PopulateUtil.Populate(todayTimeLeftLbl, string.Empty);
				}

				template = eliteModeStage.ContestTemplate;
				todayStage = eliteModeStage.StageTemplate;
			}
			else
			{
				PopulateUtil.Populate(todayTimeLeftLbl, string.Empty);
				// Outside a running round, today previews the first in-progress stage of an
				// available contest, if there is one.
				template = Session.Instance.Contests.EliteMode.FindAvailableContest();

				if (template != null)
				{
					todayStage = ArrayUtils.Find(template.stages, s => s.type == ContestStageType.ContestStageInProgress);
				}
			}

			ContestStage tomorrowStage = null;

			if (todayStage != null)
			{
				// Tomorrow is the stage right after today in the template; e.g. with stages
				// [InProgress, InProgress, Post], today at 0 gives stage 1, while today at 1 gives
				// none because stage 2 is not in progress.
				int nextIndex = ArrayUtils.IndexOf(template.stages, todayStage) + 1;

				if (nextIndex < template.stages.Length)
				{
					tomorrowStage = template.stages[nextIndex];

					if (tomorrowStage.type != ContestStageType.ContestStageInProgress)
					{
						tomorrowStage = null;
					}
				}
			}

			// A missing stage shows 0 honour.
			PopulateUtil.Populate(todayHonorLbl, todayStage == null ? "0" : StringUtils.AddCommasToNumber(todayStage.postHonourAdjust));
			PopulateUtil.Populate(tomorrowHonorLbl, tomorrowStage == null ? "0" : StringUtils.AddCommasToNumber(tomorrowStage.postHonourAdjust));

			populateWinnings(todayResourceWin, todayStage);
			populateWinnings(tomorrowResourceWin, tomorrowStage);

			if (CtaButton)
			{
				CtaButton.SetText(eliteModeStage.GetContextualButtonText(), 0);
				CtaButton.Enabled = eliteModeStage.ContextualButtonEnabled();
			}
		}
	}

	public void CtaButtonClicked()
	{
		Session.Instance.Contests.EliteMode.ContextualButtonClicked();
	}

	private void populateWinnings(UILabel resourceWin, ContestStage stage)
	{
		// Only the stage's first platinum currency reward is shown; a stage without one blanks the
		// label.
		var winning = stage == null ? null : ArrayUtils.Find(stage.stageSuccessfulRewards, reward => reward is CurrencyReward && ((CurrencyReward)reward).resource.type == ResourceType.Platinum);

		if (winning != null)
		{
			var parms = new System.Collections.Generic.Dictionary<string, string>();
			var currencyReward = winning as CurrencyReward;
			parms.Add("Amount", currencyReward.resource.amount.ToString());
			// The reward's own message key is translated with its amount as the Amount parameter.
			PopulateUtil.Populate(resourceWin, Lang.Tran(winning.message, parms, "[Amount]x Rings"));
		}
		else
		{
			PopulateUtil.Populate(resourceWin, string.Empty);
		}
	}
}
