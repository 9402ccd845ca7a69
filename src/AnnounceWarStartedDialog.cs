/*
 * Announces that the war has begun. Setup raises the static Display event, then fills the score
 * summary and countdown from the war stage when that stage is in progress. The continue button
 * stays hidden until a minimum time from GameFeatures has passed. Close is ignored until that
 * delay ends, so the dialog cannot be dismissed early.
 */
using UnityEngine;
using System.Collections;
using System;
using com.torvinex.wolf.model;

public class AnnounceWarStartedDialog : BaseDialog {

    [SerializeField]
    AllianceRaidScoreSummary scoreSummary = null;

    [SerializeField]
    Countdown countdown = null;

    [SerializeField]
    ButtonSymbol continueButton = null;
	
	bool closeAllowed = false;

    /// <summary>
    /// Raised at the start of every Setup, before the war is checked. The event is static, so its
    /// subscribers are shared by all instances and outlive any one dialog.
    /// </summary>
    public static event Action Display;

    public void Setup()
    {
		if (AnnounceWarStartedDialog.Display != null) {
			AnnounceWarStartedDialog.Display();
		}
		
        WarStageInProgress activeWar = Session.Instance.Contests.War as WarStageInProgress;
        if ((activeWar == null) || !activeWar.IsInProgress())
        {
            // if the war is not in progress
            Close();
        }
        else
        {
            if (scoreSummary)
            {
                scoreSummary.Setup(activeWar);
            }

            if(countdown)
            {
                countdown.SetTargetTime(activeWar.ExpireTime);
            }
        }

        GameObjectUtils.SetActiveIfExists(continueButton, false);

        // The delay coroutine starts whether or not a war is in progress.
        StartCoroutine(AllowCloseAfterDelay());
    }

    IEnumerator AllowCloseAfterDelay()
    {
        yield return new WaitForSeconds(GameFeatures.Instance.War_AnnounceDialogMinimumTime);

        if (continueButton != null)
        {
            continueButton.gameObject.SetActive(true);
            continueButton.ResetOnClick(sym => GoToMainWarDialog());
        }

		closeAllowed = true;
    }

    /// <summary>
    /// Runs only from the continue button, which appears after closeAllowed is set, so the Close
    /// call here succeeds.
    /// </summary>
    void GoToMainWarDialog() {
		var stage = Session.Instance.Contests.War;
		if(stage != null) {
			stage.ShowMainDialog();
		}
		Close();
    }

	public override void Close () 
    {
        // don't allow close normally
        if (closeAllowed)
        {
			base.Close ();
		}
	}
}
