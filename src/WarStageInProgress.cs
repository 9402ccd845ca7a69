/*
 * Runs the live fighting stage of an alliance war contest. Each member moves along their
 * alliance's node list, and only the node whose index equals their win count can be attacked; a
 * win moves them on by one node. After a battle on a contest node, the member's progress is
 * updated locally, an analytics event is sent and listeners are notified. Entering the stage, live
 * or on sync, queues a one-time dialog that prefers the stage's notification prefab and falls back
 * to the main dialog.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class WarStageInProgress : WarContestStage
{
    public WarStageInProgress()
        : base()
    {
    }

    public override bool CanGoToWarMap()
    {
        return true;
    }

    public override void OnBattleFinished(TileWorld world)
    {
        PVPWorldSetup pvpSetup = world.Setup as PVPWorldSetup;
        // Battles without a PVP setup or a contest node id are not war battles and leave progress
        // untouched.
        if(pvpSetup == null || string.IsNullOrEmpty(pvpSetup.ContestNodeId))
        {
            return; // Not a PVP battle with our node -- ignore
        }
        Logger.DebugCh("contests", "OnBattleFinished during war in progress stage " + pvpSetup.ContestNodeId);

        if(WarProgresses==null)
        {
            return;
        }

        WarNodeTO node = FindNode(pvpSetup.ContestNodeId);
        UserProfile profile = Session.Instance.Profile;

        BattleDirector director = world.FindComponent<BattleDirector>();
        // The attack check runs before wins is incremented, so it still sees the node just fought
        // as the player's current node.
        if (director!=null && node!=null && CanPlayerAttackNode(profile, node.nodeId))
        {
            WarPlayerProgressTO playerProgress = FindPlayerProgress(profile);
            if(playerProgress!=null)
            {
                // A win adds one to wins and to morale, which moves the player to the next node; a
                // loss adds only to losses. Strikes are not changed here.
                if (director.AttackerWon)
                {
                    playerProgress.wins += 1;
                    ++playerProgress.morale;
                }
                else
                {
                    playerProgress.losses += 1;
                }
                Dictionary<string, string> newData = new Dictionary<string, string>();
                // The battle id is sent as the analytics transaction id.
                newData["transaction_id"] = pvpSetup.battleId;
                SendAnalytic("contest.state.change", newData);
                AnnounceChanged();
            } // else player didn't sign up yet
        }
        // else nothing to do
    }

    /// <summary>
    /// Returns true if the player can send an attack to this node
    /// </summary>
    public override bool CanPlayerAttackNode(PlayerProfile profile, string nodeId)
    {
        if(profile.Alliance==null)
        {
            return false;
        }
        WarProgressItemTO progress = GetProgressOfAlliance(profile.Alliance.Id);
        if(progress==null)
        {
            return false;
        }
        int indexOfNode = Array.FindIndex(progress.nodes, n=>n.nodeId==nodeId);
        if(indexOfNode<0)
        {
            return false;
        }
        WarPlayerProgressTO playerProgress = FindPlayerProgress(profile);
        AllianceWarConfig config = ContestTemplate.contestConfig as AllianceWarConfig;
        // A player whose strikes are at or above the configured maximum can attack no node.
        if(playerProgress!=null && playerProgress.strikes >= config.maxStrikes)
        {
            return false;
        }
        // With two wins only nodes[2] qualifies. A player without a progress record, meaning not
        // signed up, gets false, and so does an expired contest.
        return playerProgress != null && indexOfNode == playerProgress.wins && !IsExpired();
    }

    /// <summary>
    /// Returns null if no nodes left to battle
    /// </summary>
    public WarNodeTO GetPlayerNodeToAttack()
    {
        // Checks run in this order: config, expiry, alliance, progress, strikes, node range. Each
        // failing branch logs the reason and returns null.
        AllianceWarConfig config = ContestTemplate.contestConfig as AllianceWarConfig;
        WarNodeTO node = null;
        if(config==null)
        {
            Logger.ErrorCh("contests", ErrorCodes.InvalidContestConfig, "Invalid config for war " + ContestTemplate.id);
        }
        else if(IsExpired())
        {
            Logger.InfoCh("contests", "Contest expired" + ContestTemplate.id);
        }
        else if(profile.Alliance!=null)
        {
            WarProgressItemTO progress = GetProgressOfAlliance(profile.Alliance.Id);
            WarPlayerProgressTO playerProgress = FindPlayerProgress(profile);
            if(playerProgress!=null && progress!=null)
            {
                if(playerProgress.strikes<config.maxStrikes)
                {
                    // For example, 3 wins in a five-node list picks nodes[3]. Wins equal to the
                    // node count mean every node has been beaten, so the result is null with a
                    // warning.
                    int index = playerProgress.wins; // wins match node index, by design
                    if(index>=0 && index<progress.nodes.Length)
                    {
                        node = progress.nodes[index];
                    }
                    else
                    {
                        Logger.WarnCh("contests", "Player " + profile.Clide + " has gone too far in this war " + this.Id + " " + ContestTemplate.id + " " + playerProgress.wins + " / " + progress.nodes.Length);
                    }
                }
                else
                {
                    Logger.InfoCh("contests", "Player " + profile.Clide + " out of strikes for war " + this.Id + " " + ContestTemplate.id);
                }
            }
            else
            {
                Logger.WarnCh("contests", "Player " + profile.Clide + " has missing progress in this war " + this.Id + " " + ContestTemplate.id);
            }
        }
        else
        {
            Logger.WarnCh("contests", "Player " + profile.Clide + " not in an alliance for war " + this.Id + " " + ContestTemplate.id);
        }
        return node;
    }

    protected override void StateEnteredLive(ContestTO state = null)
    {
        base.StateEnteredLive(state);
        SendAnalytic("contest.start");
        // The dialog is queued only if the stage is not already over; a null state sends the
        // analytic but shows nothing.
        if(state!=null && !IsStageExpired(state))
        {
            Session.Instance.Queues.QueueCanvas(ShowDialog, null, SessionCallbackQueues.CanvasPriority.Standard);
        }
    }

    public override void StateEnteredPreSync(ContestTO pastState)
    {
        base.StateEnteredPreSync(pastState);
        SendAnalytic("contest.start");
        if(!IsStageExpired(pastState))
        {
            Session.Instance.Queues.QueueCanvas(ShowDialog, null, SessionCallbackQueues.CanvasPriority.Standard);
        }
    }

    void ShowDialog(CanvasHud hud) // If your not in an alliance you shnt get this dialog
    {
        // Shown at most once: the seen flag of either this stage or the war contest suppresses it,
        // and so does having no alliance. The flag is set before the dialog opens.
        if(!this.UserHaveSeen && !contests.War.UserHaveSeen && Session.Instance.MyAlliance != null)
        {
            this.UserHaveSeen = true;
            if(!ShowNotificationDialog())
            {
                ShowMainDialog();
            }
        }
    }

    /// <summary>
    /// Returns true only when the notification prefab loads and carries an
    /// AnnounceWarStartedDialog, which is then set up; any other outcome lets the caller show the
    /// main dialog.
    /// </summary>
    bool ShowNotificationDialog()
    {
        bool shownDialog = false;
        AllianceWarConfig config = this.WarConfig;
        if(this.StageTemplate!=null && this.StageTemplate.notificationDialog != null)
        {
            GameObject prefab = ResourceLoader.Instance.Load(this.StageTemplate.notificationDialog) as GameObject;
            if(prefab)
            {
                GameObject dialogInScene = RootUI.Instance.AddDialog(prefab);
                AnnounceWarStartedDialog dialogUi =  dialogInScene.GetComponent<AnnounceWarStartedDialog>();
                if(dialogUi)
                {
                    dialogUi.Setup();
                    shownDialog = true;
                }
            }
        }
        return shownDialog;
    }

    protected override bool ShowNotEnrolledDialog()
    {
        // The not-enrolled dialog applies when the player has no progress record in this war.
        return FindPlayerProgress(this.profile) == null;
    }

    private bool HaveStrikesRemaining()
    {
        WarPlayerProgressTO playerProgress = FindPlayerProgress(this.profile);
        AllianceWarConfig warConfig = ContestTemplate.contestConfig as AllianceWarConfig;
        return playerProgress!=null && warConfig!=null && playerProgress.strikes<warConfig.maxStrikes;
    }

    // Variant where you targetting the next nodeId.
    public void StartBattle()
    {
        WarNodeTO node = GetPlayerNodeToAttack();
        if(node!=null)
        {
            AttackWarNodeCommand.StartCoroutine(node);
        }
    }

    public void VisitNextBattleNode()
    {
        WarNodeTO node = GetPlayerNodeToAttack();
        if(node!=null)
        {
            string clide = node.clide;
            // Goes ahead when either the rival id or the node id is present, passing a callback
            // that returns to the raid screen.
            if(!string.IsNullOrEmpty(clide) || !string.IsNullOrEmpty(node.nodeId))
            {
                ScoutWarRivalCommand.StartVisitCoroutine(clide, node.nodeId, ()=>
                    {
                        Session.Instance.Scenes.GoToRaidScreenFromBattle();
                    }, true);
            }
        }
    }
}
