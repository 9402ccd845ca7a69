/*
 * Lists the profile's recent defences in a pooled table, newest first, and hides the holder when
 * there is nothing to show.
 */
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleResultInfoRecentDefences : BattleResultInfo
{
    [SerializeField] private GameObject RecentDefencesHolder;
    [SerializeField] private SAPooledUITable RecentDefencesGrid;
    [SerializeField] private BattleLogItem RecentDefenceItem;
    [SerializeField] private int MaxRecentDefencesToShow;


    public override void Setup(BattleDirector director)
    {
        if (RecentDefencesGrid != null && RecentDefenceItem != null)
        {
            var recentDefences = Session.Instance.Profile.Records.RecentDefences;
            var recentDefencesToShow = new System.Collections.Generic.List<BattleResultTO>();
            // The walk goes backwards from the second-to-last record: with 10 records and
            // MaxRecentDefencesToShow 3, lastIndex is 9, firstIndex 6, and records 8, 7 and 6 are
            // shown. With no records the loop does not run and the holder is hidden.
            int lastIndex = recentDefences.Count - 1;
            int firstIndex = Mathf.Max(lastIndex - MaxRecentDefencesToShow, 0);
            for (int i = lastIndex - 1; i >= firstIndex; --i)
            {
                recentDefencesToShow.Add(recentDefences[i]);
            }

            GameObjectUtils.SetActiveIfExists(RecentDefencesHolder, recentDefencesToShow.Count > 0);
            if (recentDefencesToShow.Count > 0)
            {
                RecentDefencesGrid.Populate<BattleLogItem, BattleResultTO>(RecentDefenceItem, recentDefencesToShow, (item, defence) =>
                {
                    item.Populate(defence, false);
                });
            }
        }
    }
}
