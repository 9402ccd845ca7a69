using System.Collections;
using UnityEngine;
using comms;

/*
 * The regular polling requests are sent as 1 command in comms.PollCommand.
 * These used to be separate requests - like 'what master data version do I have?' and
 * 'is the master data I currently have valid?'
 *
 * The poll is only issued from the coroutine below, one at a time, when the network is idle
 * and the player is not travelling or in battle.
 */

public class Poller : MonoBehaviour
{
    /// <summary>
    /// Assigned only through Create; while it is null the wait loop is skipped and the task ends at
    /// the profile check.
    /// </summary>
    private Session session;
    private IEnumerator pollingTask;

    void Start()
    {
        StartPoll();
    }

    public void StartPoll()
    {
        // Guard keeps at most one polling coroutine running, so repeated StartPoll calls do not
        // stack polls.
        if(pollingTask == null)
        {
            pollingTask = PollingTask();
            StartCoroutine(pollingTask);
        }
    }

    public void StopPoll()
    {
        if(pollingTask != null)
        {
            StopCoroutine(pollingTask);
            pollingTask = null;
        }
    }

    private IEnumerator PollingTask()
    {
        // Interval is read in milliseconds and floored at 2000, so the poll never runs more often
        // than every 2 seconds; e.g. a config value of 500 gives 2.0 secs, 5000 gives 5.0 secs.
        float pollInterval = Mathf.Max(Config.Shared.globals.networkPollInterval, 2000) / 1000.0f;
        Logger.InfoCh("comms", "Polling task every " + pollInterval + "secs.");

        while(true)
        {
            yield return new WaitForSeconds(pollInterval);

            // Dont poll if outside network rules
            while(session && (session.Network.IsOnline() == false || session.Scenes.TravellingOrTransitioning || session.Scenes.AtBattle()
                || session.Network.Status == comms.WolfNetwork.WolfNetworkStatus.Sending
                || session.Network.MillisecondsSinceLastResponse() < 1000))
            {
                yield return null;
            }

            // Ends the task for good if the session or profile is gone; StopPoll then StartPoll is
            // needed to resume.
            if(session == null || session.Profile == null)
            {
                yield break;
            }

            session.Profile.OnPrePollNotification();

            WolfServiceResult result = new WolfServiceResult();
            // Waiting for the command keeps polls strictly sequential: the next interval starts
            // only after this poll completes.
            yield return StartCoroutine(new PollCommand().Execute(result));
        }
    }

    void OnDisable()
    {
        Logger.WarnCh("comms", "Polling task stoped due to OnDisable.");
    }

    public static Poller Create(Session session)
    {
        GameObject pollerObj = new GameObject("Poller");
        pollerObj.transform.parent = session.transform;
        Poller poller = pollerObj.AddComponent<Poller>();
        poller.session = session;
        return poller;
    }
}
