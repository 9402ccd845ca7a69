/*
 * Shared flow for starting a contest on the server and handling the reply. Subclasses build the
 * request in Execute and read the status and contest out of their own response field.
 * StartContestCoroutine shows a quick-load transition, waits for the result of Execute(result) and
 * releases the transition. It then shows the offline dialog, or updates the contest state and
 * reacts to the status: success is reported to analytics, an already-started contest is logged,
 * and any other status shows a failure dialog.
 */
using System;
using System.Collections;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {
    public abstract class StartContestCommand : WolfServiceCommand {
        private const float DEFAULT_DURATION = 30;

        /// <summary>
        /// Set by each subclass's static StartCoroutine before the coroutine runs.
        /// </summary>
        protected ContestTemplate contest;

        protected StartContestCommand() {
        }

        protected abstract StartStatus getStatus(WolfServiceResp resp);
        protected abstract ContestTO getContest(WolfServiceResp resp);

        internal override bool isRPC {
            get { return true; }
        }

        protected IEnumerator StartContestCoroutine() {
            var transition = Transition.Show(TransitionType.QuickLoad);

            var result = new WolfServiceResult();
            yield return Session.Instance.StartCoroutine(Execute(result));

            // Released on both the offline and the online outcome, before any dialog is shown.
            transition.Release();

            if (result.Offline) {
                OfflineUtils.ShowOfflineDialog();
            } else if (result.Response != null) {
                var resp = result.Response;
                ContestTO contestTO = getContest(resp);
                var status = this.getStatus(resp);                
                // Overriding profile's contest even if the command failed, for which
                // the backend may have set an alias for the command
                // Update the state to refreshing for this contest (we want to get a logged in contest)
                if (contest != null) {
                    // Runs for every status, failures included, as long as a template was set.
                    Session.Instance.Contests.UpdateState(contestTO, ContestStateUpdatePeriod.Live);
                }

                if (status == StartStatus.Ok) {
                    Analytics.TrackEvent("contest.declare", new System.Collections.Generic.Dictionary<string, string> {
                        { "pv_contest", contest.id },
                        { "pv_contest_type", contest.type.ToString() }
                    });
                } else if (status == StartStatus.AlreadyStarted) {
                    Logger.InfoCh("contests", "Contest already started (by someone else?): " + this.contest);
                } else {
                    // The key is the lowercased status name appended to start-contest-fail-; when
                    // that key has no translation, the generic start-contest-fail text is shown.
                    string langkey = "start-contest-fail-" + status.ToString().ToLower();
                    Logger.WarnCh("contests", "Contest start failed langkey = " + langkey);
                    BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
                        Title = Lang.Tran("start-contest-fail-title", "Tournament"),
                        Headline = Lang.Tran("start-contest-fail-headline", "Sorry!"),
                        Body = !Lang.HasTran(langkey) ? Lang.Tran("start-contest-fail", "Failed") : Lang.Tran(langkey)
                    });
                }
            }
        }
    }
}
