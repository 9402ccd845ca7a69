/*
 * Tracks an alliance war as one progress entry per alliance, each holding that alliance's ordered
 * nodes and its members' progress. Full server states replace the WarProgresses array, and
 * per-player updates swap one member entry and raise ProgressUpdated. Local strike and win calls
 * patch the session player's entry directly, with no server call. A member's wins count doubles as
 * the index of the node they are on, so node occupancy, finish checks and point projections all
 * compare wins with node positions. Node points scale with the strikes left under the configured
 * strike cap.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class WarContestStage : ContestStageBase {
    /// <summary>
    /// all alliances in this contest
    /// </summary>
    protected WarProgressItemTO[] WarProgresses;

    /// <summary>
    /// an event that is fired when any alliance's progress is updated
    /// </summary>
    public event System.Action ProgressUpdated;

    protected WarContestStage() : base() {
    }
    
    /// <summary>
    /// Null when there is no template or its config is not an alliance war config.
    /// </summary>
    public AllianceWarConfig WarConfig {
        get {
            return ContestTemplate == null ? null : ContestTemplate.contestConfig as AllianceWarConfig;
        }
    }

    public override ContestType ContestType {
        get {
            return ContestType.War;
        }
    }

    /// <summary>
    /// This is being called when we are entering the live period of this contest
    /// </summary>
    public override void TransitionLiveFrom(ContestStageBase previousStage, ContestTO state = null) {
        // A state without warProgress keeps the previously held alliances.
        if ((state != null) && (state.warProgress != null)) {
            WarProgresses = state.warProgress.warProgressItems;
        }

        base.TransitionLiveFrom(previousStage, state);
    }

    /// <summary>
    /// Got new update, load it up into this contest state
    /// </summary>
    /// <param name="state"></param>
    public override void UpdateState(ContestTO state) {
        if ((state != null) && (state.warProgress != null)) {
            WarProgresses = state.warProgress.warProgressItems;
        }

        base.UpdateState(state);
    }

    public IEnumerable<AllianceTO> GetAllianceTOs() {
        if (WarProgresses != null) {
            // Returns null rather than an empty sequence when nothing is loaded. The lazy Select
            // stays bound to the array held at call time, so a later replacement of WarProgresses
            // is not seen.
            return WarProgresses.Select(wp => wp.alliance);
        }
        return null;
    }

    public WarProgressItemTO GetProgressOfAlliance(string allianceId) {
        // Returns the first alliance entry whose id matches, or null.
        return  WarProgresses == null ? null : ArrayUtils.Find(WarProgresses, m => (m.alliance.id == allianceId));
    }

    public WarProgressItemTO GetProgressOfPlayerAlliance() {
        return (profile == null || profile.Alliance == null) ? null : GetProgressOfAlliance(profile.Alliance.Id);
    }

    public int GetAlliancePoints(string allianceId) {
        var allianceProgress = GetProgressOfAlliance(allianceId);
        return (allianceProgress == null) ? 0 : allianceProgress.points;
    }

    public Alliance GetRivalAlliance() {
        // The rival is the first entry whose alliance id differs from the player's, so with more
        // than two entries only one of them is returned.
        if (profile.Alliance == null || WarProgresses == null) {
            return null;
        }

        string myallianceid = profile.Alliance.Id;
        var rivalProgress = ArrayUtils.Find(WarProgresses, p => (p.alliance.id != myallianceid));
        return rivalProgress == null ? null : Session.Instance.Alliances.PopulateFromTO(rivalProgress.alliance, true);
    }

    public Alliance GetWinningAlliance() {
        if ((WarProgresses != null) && (WarProgresses.Length > 0)) {
            // Sorts a copy so the order of WarProgresses is left untouched. Highest points come
            // first, and ties go to the earlier lastScoreChangeTS. Example: A and B both have 100
            // points, A at ts 50 and B at ts 40, so B wins.
            var sortedList = new List<WarProgressItemTO>(WarProgresses);
            sortedList.Sort((x, y) => {
                if (x.points != y.points) {
                    return y.points - x.points;
                }
                return (int) (x.lastScoreChangeTS - y.lastScoreChangeTS);
            });
            var winningAllianceProgress = sortedList[0];
            // A leader below the template's minScoreRequired means there is no winner, and null is
            // returned.
            if (winningAllianceProgress.points < (int) ContestTemplate.minScoreRequired) {
                winningAllianceProgress = null;
            }
            return winningAllianceProgress == null
                ? null
                : Session.Instance.Alliances.PopulateFromTO(winningAllianceProgress.alliance, true);
        }
        return null;
    }

    public WarNodeTO FindNode(string nodeId) {
        if (WarProgresses == null) {
            return null;
        }
        foreach (var p in WarProgresses) {
            // Searches every alliance's node list and returns the first node with that id.
            WarNodeTO nodeforPlayer = ArrayUtils.Find(p.nodes, n => (n.nodeId == nodeId));
            if (nodeforPlayer != null) {
                return nodeforPlayer;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the node's position inside the node list of the first alliance that has it, or -1
    /// when no alliance has it.
    /// </summary>
    public int FindNodeIndex(string nodeId) {
        if (WarProgresses == null) {
            return -1;
        }
        foreach (var p in WarProgresses) {
            int nodeIndex = System.Array.FindIndex(p.nodes, n => (n.nodeId == nodeId));
            if (nodeIndex != -1) {
                return nodeIndex;
            }
        }
        return -1;
    }

    /**
     * Number of nodes (to go through) in the war contest for the current player's alliance (in a cycle)
     */
    public int GetNumberOfNodes() {
        // Uses Session.Instance.MyAlliance, and gives 0 when there is no alliance, no entry for
        // it, or no node list.
        int nrNodes = 0;
        if (Session.Instance.MyAlliance != null) {
            WarProgressItemTO warProgress = GetProgressOfAlliance(Session.Instance.MyAlliance.Id);
            if (warProgress != null && warProgress.nodes != null) {
                nrNodes = warProgress.nodes.Length;
            }
        }
        return nrNodes;
    }

    public int GetPlayerCountAtNode(WarNodeTO node) {
        if (WarProgresses == null) {
            return 0;
        }

        int nrPlayers = 0;

        foreach (WarProgressItemTO progress in WarProgresses) {
            // A member stands on the node whose index equals their wins. Example: for the node at
            // index 2, members with 2 wins are counted. Only the first alliance containing the
            // node is examined, because of the break below.
            int nodeindex = System.Array.FindIndex(progress.nodes, n => n.nodeId == node.nodeId);
            if (nodeindex >= 0) {
                // found the progress and node
                foreach (WarPlayerProgressTO player in progress.playerProgress) {
                    if (player.wins == nodeindex) {
                        nrPlayers++;
                    }
                }
                break;
            }
        }

        return nrPlayers;
    }

    public List<string> GetPlayerNamesAtNode(WarNodeTO node) {
        List<string> names = new List<string>();

        if (WarProgresses == null) {
            return names;
        }

        foreach (WarProgressItemTO progress in WarProgresses) {
            // Same wins-equals-index rule and first-alliance-only search as the count above,
            // collecting names instead.
            int nodeindex = System.Array.FindIndex(progress.nodes, n => n.nodeId == node.nodeId);
            if (nodeindex >= 0) {
                // found the progress and node
                foreach (WarPlayerProgressTO player in progress.playerProgress) {
                    if (player.wins == nodeindex) {
                        names.Add(player.name);
                    }
                }
                break;
            }
        }

        return names;
    }

    public List<WarPlayerProgressTO> GetPlayerProgressAtNode(WarNodeTO node) {
        List<WarPlayerProgressTO> playerProgress = new List<WarPlayerProgressTO>();

        // Unlike the two methods above, a null node gives an empty list instead of being
        // dereferenced.
        if (WarProgresses == null || node == null) {
            return playerProgress;
        }

        foreach (WarProgressItemTO progress in WarProgresses) {
            int nodeindex = System.Array.FindIndex(progress.nodes, n => n.nodeId == node.nodeId);
            if (nodeindex >= 0) {
                // found the progress and node
                foreach (WarPlayerProgressTO player in progress.playerProgress) {
                    if (player.wins == nodeindex) {
                        playerProgress.Add(player);
                    }
                }
                break;
            }
        }

        return playerProgress;
    }

    public WarPlayerProgressTO[] GetPlayersWhoFinished(WarProgressItemTO progress) {
        // A member has finished when their wins equal the node count, which means they are past
        // the last node.
        return System.Array.FindAll(progress.playerProgress, a => a.wins == progress.nodes.Length);
    }

    /// <summary>
    /// Counts with the same wins-equals-node-count rule as GetPlayersWhoFinished.
    /// </summary>
    public int GetPlayerCountWhoFinished(WarProgressItemTO progress) {
        int nrPlayers = 0;
        int nrNodes = progress.nodes.Length;
        foreach (WarPlayerProgressTO player in progress.playerProgress) {
            if (player.wins == nrNodes) {
                nrPlayers++;
            }
        }
        return nrPlayers;
    }

    public List<string> GetPlayerNamesWhoFinished(WarProgressItemTO progress) {
        List<string> names = new List<string>();
        int nrNodes = progress.nodes.Length;
        foreach (WarPlayerProgressTO player in progress.playerProgress) {
            if (player.wins == nrNodes) {
                names.Add(player.name);
            }
        }
        return names;
    }

    /// <summary>
    /// Uses the stage's own profile field.
    /// </summary>
    public WarPlayerProgressTO FindPlayerProgress() {
        return FindPlayerProgress(profile);
    }

    public WarPlayerProgressTO FindPlayerProgress(PlayerProfile profile) {
        // Null when the profile is not in an alliance; otherwise the search is limited to that
        // alliance.
        return !profile.InAlliance ? null : FindPlayerProgress(profile.Clide, profile.Alliance.Id);
    }

    public WarPlayerProgressTO FindPlayerProgress(string clide, string allianceId) {
        var allianceProgress = GetProgressOfAlliance(allianceId);
        if (allianceProgress == null) {
            return null;
        }
        return ArrayUtils.Find(allianceProgress.playerProgress, p => (p.clide == clide));
    }

    /// <summary>
    /// Searches members across every alliance and returns the first whose clide matches.
    /// </summary>
    public WarPlayerProgressTO FindPlayerProgress(string clide) {
        if (WarProgresses == null) {
            return null;
        }
        foreach (var allianceProgress in WarProgresses) {
            foreach (var playerProgress in allianceProgress.playerProgress) {
                if (playerProgress.clide == clide) {
                    return playerProgress;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false in this base class; the stages override these checks.
    /// </summary>
    public virtual bool CanPlayerAttackNode(PlayerProfile profile, string nodeId) {
        return false;
    }

    public virtual bool CanGoToWarMap() {
        return false;
    }

    public override void ShowLeaderboard() {
    }

    /// <summary>
    /// A local change only: morale drops by one and never goes below 0. The strike, however, is
    /// charged through SpendStrike to the session player's entry, not to the passed profile.
    /// </summary>
    public virtual void OnPlayerStartAttackNode(UserProfile profile, string nodeId) {
        if (profile.Alliance == null) {
            return;
        }

        var playerProgress = FindPlayerProgress(profile.Clide, profile.Alliance.Id);
        if (playerProgress != null) {
            playerProgress.morale = System.Math.Max((playerProgress.morale - 1), 0);
        }

        SpendStrike(nodeId);
    }

    public int GetPlayerMorale(PlayerProfile profile) {
        var playerProgress = FindPlayerProgress(profile);
        return playerProgress == null ? 0 : playerProgress.morale;
    }

    /// <summary>
    /// participantId is used as an alliance id here. The alliance total is replaced by pointsTotal,
    /// and the member's old entry is removed and the incoming one appended, so that member moves to
    /// the end of the array. An empty incoming name inherits the old one.
    /// </summary>
    public void UpdatePlayerProgress(WarPlayerProgressUpdateTO progress) {
        var allianceProgress = GetProgressOfAlliance(progress.participantId);
        if (allianceProgress != null) {
            allianceProgress.points = progress.pointsTotal;
            var existingProgress = ArrayUtils.Find(allianceProgress.playerProgress, p => (p.clide == progress.playerProgress.clide));
            if (existingProgress != null) {
                ArrayUtils.RemoveFromArray(ref allianceProgress.playerProgress, existingProgress);
                if (string.IsNullOrEmpty(progress.playerProgress.name) && !string.IsNullOrEmpty(existingProgress.name)) {
                    progress.playerProgress.name = existingProgress.name;
                }
            }
            ArrayUtils.AddToArray(ref allianceProgress.playerProgress, progress.playerProgress);
            Logger.InfoCh("contests", "WAR : UpdatePlayerProgress can not find player " + progress.playerProgress.name + " => " + progress.playerProgress.points);

            // Listeners are told only when the alliance was found.
            if (ProgressUpdated != null) {
                ProgressUpdated();
            }
        } else {
            Logger.WarnCh("contests", "WAR : UpdatePlayerProgress can not find alliance " + progress.participantId);
        }
    }

    public List<BattleReplayId> FindReplaysForNode(string nodeId) {
        var battleReplays = new List<BattleReplayId>();
        // Uses the first alliance whose node list contains the node. Only members who have a
        // recorded lastBattleId on that node produce a replay entry.
        var myAllianceProgress = ArrayUtils.Find(WarProgresses, (p) => {
            return ArrayUtils.Exists(p.nodes, (n) => { return n.nodeId == nodeId; });
        });

        if (myAllianceProgress != null) {
            foreach (var player in myAllianceProgress.playerProgress) {
                var p = ArrayUtils.Find(player.progress, n => n.nodeId == nodeId);
                if (p != null) {
                    if (!string.IsNullOrEmpty(p.lastBattleId)) {
                        battleReplays.Add(new BattleReplayId {
                            AttackClide = player.clide,
                            ReplayId = p.lastBattleId, 
                            battleType = BattleType.BTWar
                        });
                    }
                }
            }
        }
        return battleReplays;
    }

    public virtual bool CanSendChat() {
        // Also requires displayWarChat on top of the stage type and a non-empty Id.
        return ((this is WarStagePre) ||
                (this is WarStageInProgress) ||
                (this is WarStagePost)
               ) && !string.IsNullOrEmpty(Id) && displayWarChat;
    }

    public override void OnUserAllianceChange(Alliance alliance) {
        base.OnUserAllianceChange(alliance);
        // After the base handling, the whole war contest is cleared from the profile's contests.
        Logger.InfoCh("contests","Alliance changed reseting war");
        //resetAll the progress. Server will update us
        profile.Contests.ClearContest(ContestType);
    }

    public override void PopulateAnalyticFields(Dictionary<string, string> dict) {
        base.PopulateAnalyticFields(dict);

        if (dict != null) {
            var playerProgress = FindPlayerProgress(profile);
            if (playerProgress != null) {
                dict["pv_contest_sequence"] = playerProgress.wins.ToString(); // which fight are we in?
            }

            var nodes = GetNumberOfNodes();
            if (nodes > 0) {
                dict["pv_contest_total_nodes"] = nodes.ToString(); // total number of fights in this war
            }

            if (profile.Alliance != null) {
                var allianceProgress = GetProgressOfAlliance(profile.Alliance.Id);
                if (allianceProgress != null) {
                    dict["pv_contest_score"] = allianceProgress.points.ToString();
                    dict["pv_contest_total_player"] = allianceProgress.playerProgress.Length.ToString();
                    var rivalAlliance = GetRivalAlliance();
                    if (rivalAlliance != null) {
                        var rivalProgress = GetProgressOfAlliance(rivalAlliance.Id);
                        // Rank is set only when the two scores differ, so a tie leaves
                        // pv_contest_rank unset; with unequal scores, "1" means the player's
                        // alliance leads.
                        if ((rivalProgress != null) && (rivalProgress.points != allianceProgress.points)) {
                            dict["pv_contest_rank"] = (rivalProgress.points <= allianceProgress.points) ? "1" : "2";
                        }
                    }
                }
            }
        }
    }

    public int GetNumberOfPointsForPlayer(string clide) {
        var player = FindPlayerProgress(clide);
        return player != null ? player.points : 0;
    }

    public int GetPointsPerStrike(PlayerProfile profile, string nodeId) {
        // Reads profile.Alliance.Id directly and yields 0 when that alliance or the node has no
        // entry.
        var allianceProgress = GetProgressOfAlliance(profile.Alliance.Id);
        var pointsPerStrike = 0;
        if (allianceProgress != null) {
            var allianceProgressNode = ArrayUtils.Find(allianceProgress.nodes, n => n.nodeId == nodeId);
            pointsPerStrike = GetPointsPerStrike(allianceProgressNode);
        }
        return pointsPerStrike;
    }

    public int GetPointsPerStrike(WarNodeTO allianceProgressNode) {
        return allianceProgressNode == null ? 0 : allianceProgressNode.rewardPoints;
    }

    public int GetPossiblePointsRemainingForPlayer(string clide) {
        var player = FindPlayerProgress(clide);
        if (player != null) {
            int pointsTotal = player.points;
            var strikesForCurrentNode = player.strikes;
            // With no strikes spent, the player's current points are returned unchanged.
            if (strikesForCurrentNode > 0) {
                var numberCompletedNodes = player.wins;
                var allianceProgress = FindWarProgressOfPlayer(clide);
                if (allianceProgress != null) {
                    // The loop only reaches the current node, so only that node's reward is used.
                    // Example: cap 3, 1 strike spent, reward 10 gives 20 extra points.
                    for (var i = numberCompletedNodes; i < allianceProgress.nodes.Length; i++) { //calculate how much extra points the player could still get if he doesn't fail the next fight
                        if (i == numberCompletedNodes) {
                            pointsTotal += allianceProgress.nodes[i].rewardPoints * (GetStrikeCap() - strikesForCurrentNode);
                            break;
                        }
                    }
                }
            }
            return pointsTotal;
        }
        return 0;
    }

    private WarProgressItemTO FindWarProgressOfPlayer(string clide) {
        // Returns the alliance entry that holds a member with this clide, rather than the member
        // itself.
        foreach (var allianceProgress in WarProgresses) {
            foreach (var playerProgess in allianceProgress.playerProgress) {
                if (playerProgess.clide == clide) {
                    return allianceProgress;
                }
            }
        }
        return null;
    }

    public int GetNumberOfStrikesRemainingForPlayer(string clide) {
        var player = FindPlayerProgress(clide);
        // Strikes left are the cap minus strikes spent. Example: cap 3 with 1 spent leaves 2.
        // Gives 0 when the player is not found.
        return player == null ? 0 : GetStrikeCap() - player.strikes;
    }

    public int GetPointsPlayerEarnedForNode(string clide, string nodeId) {
        var node = FindNode(nodeId);
        var playerProgress = FindPlayerProgress(clide);
        // Looks up the player's progress on the node, then checks whether they are already past
        // it.
        var nodeProgress = ArrayUtils.Find(playerProgress.progress, (p) => {
            return p.nodeId == nodeId;
        });
        var nodeIndex = FindNodeIndex(nodeId);
        // The node counts as won when its index is below the player's wins. The index comes from
        // FindNodeIndex, so it is the position in the first alliance holding the node.
        var nodeWon = nodeIndex < playerProgress.wins;
        // Example: cap 3, 2 attempts (one strike plus the win) and reward 10 give 10 * (3 - 1) =
        // 20.
        return nodeWon
            ? node.rewardPoints * (GetStrikeCap() - (nodeProgress.attempts - 1))    //attempts equals number of times strike was pressed plus the successful win press
            : 0;
    }

    public int GetStrikeCap() {
        // Gives 0 when there is no template or its config is not an alliance war config;
        // maxStrikes is cast to int.
        if (ContestTemplate != null) {
            var warConfig = ContestTemplate.contestConfig as AllianceWarConfig;
            if (warConfig != null) {
                return (int) warConfig.maxStrikes;
            }
        }
        return 0;
    }

    /// <summary>
    /// This takes the current state and modifies it with the fact that we just "strike"
    /// at a node. The idea is to do an authoritative local change of the player's profile,
    /// but not to do any server interaction just now.
    /// </summary>
    /// <param name="contestNodeId"></param>
    public void SpendStrike(string contestNodeId) {
        // Does nothing without a session and profile, and always acts on the session player's
        // clide.
        if (Session.Exists && Session.HasProfile) {
            var myClide = Session.Instance.Profile.Clide;

            // find the progress of player
            var playerProgress = FindPlayerProgress(myClide);
            if (playerProgress == null) {
                return;
            }
            // The player-wide strike count grows here, and the node's attempt count grows below.
            playerProgress.strikes += 1;

            // find the progress on this node
            var nodeProgress = ArrayUtils.Find(playerProgress.progress, (p) => (p.nodeId == contestNodeId));
            if (nodeProgress == null) {
                // A node seen for the first time gets a NotStarted entry with 0 attempts, which
                // the increment below raises to 1.
                nodeProgress = new WarNodeProgressTO {
                    nodeId = contestNodeId,
                    state = WarNodeState.NotStarted,
                    attempts = 0
                };
                ArrayUtils.AddToArray(ref playerProgress.progress, nodeProgress);
            }
            nodeProgress.attempts++;
        }
    }

    public void ScorePointsForWinningNode(string contestNodeId) {
        if (Session.Exists && Session.HasProfile) {
            var myClide = Session.Instance.Profile.Clide;

            // find the progress of player
            var playerProgress = FindPlayerProgress(myClide);
            if (playerProgress != null) {
                // Points are added only when the node exists, but the attempt below is recorded
                // either way.
                var nodeToWin = FindNode(contestNodeId);
                if (nodeToWin != null) {
                    // Example: cap 3, 1 strike spent, reward 10 gives (3 - 1) * 10 = 20. The
                    // win press itself is not counted as a strike.
                    playerProgress.points += (GetStrikeCap() - playerProgress.strikes) * nodeToWin.rewardPoints;
                }

                // find the progress on this node
                var nodeProgress = ArrayUtils.Find(playerProgress.progress, (p) => (p.nodeId == contestNodeId));
                if (nodeProgress == null) {
                    // A new entry starts as Won; an existing entry keeps its current state and
                    // only gains an attempt.
                    nodeProgress = new WarNodeProgressTO {
                        nodeId = contestNodeId,
                        state = WarNodeState.Won,
                        attempts = 0
                    };
                    ArrayUtils.AddToArray(ref playerProgress.progress, nodeProgress);
                }
                nodeProgress.attempts++;
            }
        }
    }

    protected override bool Forfeit() {
        // Reads the forfeited flag on the player's alliance entry, and gives false when there is
        // no entry.
        var playerProgress = this.GetProgressOfPlayerAlliance();
        return playerProgress != null && playerProgress.forfeited;
    }
}
