/*
 * Plays back a recorded battle. Determinism logs are recorded only in headless sessions. Before
 * the view loads the side bar is removed. After loading, the HUD for a normal or attacked-user
 * replay is shown and the camera is placed at the first recorded camera input. When the session
 * ends, the replay's destruction and debug log are compared with the original result and a
 * detailed report is logged on mismatch. Then either the setup's end override runs or the default
 * end-of-session navigation does.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;

public class ReplayWorldSession : WorldSessionTyped<ReplayWorldSetup>
{
    public ReplayWorldSession() : base()
    {

    }

    public override bool RecordDeterminismLogs
    {
        get { return Session.IsHeadless; }
    }
    
    override public IEnumerator OnBeforeWorldViewLoaded()
    {
        SideBar.Remove();
        return base.OnBeforeWorldViewLoaded();
    }
    
    public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
    {
        if (TypedSetup.IsUserAttackedReplay)
        {
            worldView.HudUi = ReplayHud.ShowAttackedReplay();
        }
        else
        {
            worldView.HudUi = ReplayHud.Show();
        }

        InitialPositionCamera();
        yield break;
    }

    private void InitialPositionCamera()
    {
        PlayerInputTO cameraInput = null;
        // Only the first camera input is used; if the replay has none, the camera is left where it
        // is.
        foreach (var input in TypedSetup.resultTo.replay.inputs)
        {
            if (input.type == PlayerInputTO.Type.Camera)
            {
                cameraInput = input;
                break;
            }
        }

        if (cameraInput != null)
        {
            var camera = WorldView.Current.Camera;
            camera.SoftPanToPosition(cameraInput.camera.x, cameraInput.camera.y);
            camera.AnimateCameraHeight(cameraInput.camera.fov, 0f);
        }
    }
    
    public override void OnEndOfSession()
    {
        BattleDirector battleDirector = World.FindComponent<BattleDirector>();
        BattleResultTO battleResult = TypedSetup.resultTo;
        if (battleResult != null && battleDirector != null)
        {
            // Only a finished battle that the user did not retreat from is compared; other endings
            // skip the check.
            if (battleDirector.Stage == BattleDirectorStage.Finished && !battleDirector.UserRetreated)
            {
                int destructionPercent = battleDirector.GetDestructionDonePercent();
                string debugLog = World.WorldSession.GetDebugLog();
                // A mismatch is reported when destruction differs, or when both logs are non-empty
                // and still differ after '#' interaction lines are stripped. For example, 62
                // percent in the replay against 60 in the original is reported even if the logs
                // agree.
                if (destructionPercent != battleResult.destruction || (!string.IsNullOrEmpty(battleResult.debugInfo) && !string.IsNullOrEmpty(debugLog) && !StripNonDeterministicLog(battleResult.debugInfo).Equals(StripNonDeterministicLog(debugLog))))
                {
                    string outOfSyncError = "Battle replay out of sync: destruction in replay " + destructionPercent + " vs  " + battleResult.destruction + " from original.";
                    outOfSyncError += "\nbattleId " + battleResult.battleId;
                    if (!string.IsNullOrEmpty(battleResult.contestNodeId))
                    {
                        outOfSyncError += ", contestNodeId " + battleResult.contestNodeId;
                    }
                    if (!string.IsNullOrEmpty(battleResult.campaignId))
                    {
                        outOfSyncError += ", campaignId " + battleResult.campaignId;
                    }
                    outOfSyncError += "\nCanHaveUpgradingState " + TypedSetup.CanHaveUpgradingState;
                    outOfSyncError += "\nREPLAY REPORT:\n" + debugLog;
                    outOfSyncError += "\nSOURCE REPORT:\n" + battleResult.debugInfo;
                    if (battleResult.defenderPerkIds != null && battleResult.defenderPerkIds.Length > 0)
                    {
                        outOfSyncError += "\ndefenderPerkIds " + string.Join(", ", battleResult.defenderPerkIds.ToArray<string>());
                    }
                    if (battleResult.attackerPerkIds != null && battleResult.attackerPerkIds.Length > 0)
                    {
                        outOfSyncError += "\nattackerPerkIds " + string.Join(", ", battleResult.attackerPerkIds.ToArray<string>());
                    }
                    // Reported through Logger.Error with the NotError code, carrying both logs and
                    // any perk ids for comparison.
                    Logger.Error(ErrorCodes.NotError, outOfSyncError);
                }
                else if (string.IsNullOrEmpty(battleResult.debugInfo))
                {
                    Logger.InfoCh(LogChannels.TileWorld, "There was no debug info in source, so we are not too sure if replay exactly matched.");
                }
                else
                {
                    Logger.InfoCh(LogChannels.TileWorld, "Replay matched up to source! WELL DONE!");
                }
            }
        }

        // An override replaces the base navigation entirely rather than running before it.
        if (TypedSetup.EndedReplayOverride != null)
        {
            TypedSetup.EndedReplayOverride();
        }
        else
        {
            base.OnEndOfSession();
        }
    }
}
