/*
 * Data row pairing an alliance, score and position (default -1) with a points-event tier and its
 * index.
 */
using com.torvinex.wolf.model;
using UnityEngine;
using com.torvinex.wolf.liveconfig;

public class AllianceOrHeader
{
    public int position = -1;
    public Alliance alliance;
    public int score;
    public PointsEventLeaderboardTier leaderboardTier;
    public int tierIndex;
}
