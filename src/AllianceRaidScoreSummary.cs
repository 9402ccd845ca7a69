/*
 * Fills two score panels, one for the player's alliance and one for the rival, from a war contest
 * stage, and redraws both whenever the stage raises Changed or ProgressUpdated. Setup moves the
 * subscription from the old stage to the new one before drawing, and OnDestroy unsubscribes so a
 * destroyed panel is not called back. With useFaction off, each alliance goes to the panel for its
 * side. With it on, each alliance goes to whichever panel's configured faction matches its own.
 */
using System;
using com.torvinex.wolf.model;
using UnityEngine;

public class AllianceRaidScoreSummary : MonoBehaviour
{
    [SerializeField]
    AllianceScoreSummary myAllianceSummary = null;

    [SerializeField]
    AllianceScoreSummary rivalAllianceSummary = null;

    WarContestStage stage;

    [SerializeField] bool useFaction = false;

    /// <summary>
    /// Unsubscribing before replacing the stage stops the old stage from still calling Repopulate.
    /// Calling Setup twice with the same stage leaves one subscription, not two.
    /// </summary>
    public void Setup(WarContestStage newStage)
    {
        DisconnectStageEvents();
        stage = newStage;
        ConnectStageEvents();
        Repopulate();
    }

    void ConnectStageEvents()
    {
        if (stage != null)
        {
            stage.Changed += Repopulate;
            stage.ProgressUpdated += Repopulate;
        }
    }

    void DisconnectStageEvents()
    {
        if (stage != null)
        {
            stage.Changed -= Repopulate;
            stage.ProgressUpdated -= Repopulate;
        }
    }

    void OnDestroy()
    {
        DisconnectStageEvents();
    }

    /// <summary>
    /// Reads both alliances' progress from the stage set by Setup, so Setup must have run with a
    /// stage before any redraw.
    /// </summary>
    void Repopulate()
    {
        var myAlliance = Session.Instance.MyAlliance;
        var ourProgress = stage.GetProgressOfAlliance(myAlliance.Id);

        var rivalAlliance = stage.GetRivalAlliance();
        var theirProgress = stage.GetProgressOfAlliance(rivalAlliance.Id);

        if (!useFaction)
        {
            myAllianceSummary.Setup(myAlliance, ourProgress);
            rivalAllianceSummary.Setup(rivalAlliance, theirProgress);
        }
        else
        {
            ProcessAlliance(myAlliance, ourProgress);
            ProcessAlliance(rivalAlliance, theirProgress);
        }
    }

    /// <summary>
    /// The first panel whose faction matches is used. If both panels hold the same faction, both
    /// alliances draw into myAllianceSummary and the second call overwrites the first. An alliance
    /// that matches neither panel is not shown at all.
    /// </summary>
    void ProcessAlliance(Alliance alliance, WarProgressItemTO progress)
    {
        var faction = FactionUtils.ResolveFaction(alliance.GetFactionConfig());
        AllianceScoreSummary sum = null;
        if (myAllianceSummary.MatchesFaction(faction))
        {
            sum = myAllianceSummary;
        }
        else if (rivalAllianceSummary.MatchesFaction(faction))
        {
            sum = rivalAllianceSummary;
        }

        if (sum != null)
        {
            sum.Setup(alliance, progress);
        }
    }

    [Serializable]
    public class AllianceScoreSummary
    {
        [SerializeField]
        UILabel name;

        [SerializeField]
        EmblemSymbol icon;

        [SerializeField]
        UILabel score;

        [SerializeField] FactionUtils.Factions faction;

        public void Setup(Alliance alliance, WarProgressItemTO ourProgress)
        {
            PopulateUtil.Populate(name, alliance.Name);
            // The emblem is optional; name and score are still filled without it.
            if (icon)
            {
                icon.Setup(alliance);
            }
            PopulateUtil.Populate(score, StringUtils.AddCommasToNumber(ourProgress.points));
        }

        public bool MatchesFaction(FactionUtils.Factions theirFaction)
        {
            return faction == theirFaction;
        }
    }
}
