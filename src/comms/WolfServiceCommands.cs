/*
 * Client commands for the game service: each class fills one slot of the shared WolfServiceReq in
 * its Execute(WolfServiceReq) override and keeps its inputs in private fields set by static
 * factories. Most factories hand the command to Session.Instance.Network.Enqueue. Others start a
 * coroutine that runs the command's Execute(WolfServiceResult) overload, waits for the result,
 * then acts on the response. The reconcile commands change the local profile inside Execute, ahead
 * of any server reply, so the client shows the predicted state at once. The replay and
 * alliance-join flows also drive UI such as transitions, dialogs and toasts around the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    /// <summary>
    /// Takes no inputs and attaches an empty ReqPreSync, so the request only marks that a pre-sync
    /// is asked for.
    /// </summary>
    class PreSyncCommand : WolfServiceCommand
    {
        public PreSyncCommand() : base() {}

        protected override void Execute(WolfServiceReq req)
        {
            req.reqPreSync = new ReqPreSync();
        }
    }

    /// <summary>
    /// Applies the outcome of defences not yet reconciled to the local profile and reports their
    /// battle ids so the server can mark the same battles.
    /// </summary>
    public class ReconcileAttacksCommand : WolfServiceCommand
    {
        private UserProfile profile;

        public ReconcileAttacksCommand() : base(){}

        /// <summary>
        /// The profile must be set here, because Execute reads profile.Records and
        /// profile.Resources and the default constructor leaves it null.
        /// </summary>
        public static void CreateAndEnqueue(UserProfile profile)
        {
            ReconcileAttacksCommand cmd = new ReconcileAttacksCommand();
            cmd.profile = profile;
            Session.Instance.Network.Enqueue(cmd);
        }

        /// <summary>
        /// Execute both mutates the profile and builds the request, so the local changes happen
        /// when the command is turned into a request, not when it is enqueued.
        /// </summary>
        protected override void Execute(WolfServiceReq req)
        {
            // Apply the attack reconciliation to the client state straight away.
            var unreconciledBattles = profile.Records.RecentDefences.FindAll(to => !to.reconciled);
            // Only battles with reconciled == false are picked, and each is flagged true at the
            // end of its pass, so a battle already handled by an earlier run is not counted again.
            foreach(var battle in unreconciledBattles)
            {
                if(battle.raided != null)
                {
                    foreach(var resource in battle.raided.resources)
                    {
                        // Raided storage is clamped to what the player holds: with 500 held and
                        // storageAmount 800, 500 is spent and the resource ends at 0. With 0 held,
                        // or storageAmount 0, nothing is spent.
                        int currentResource = profile.Resources.Get(resource.type);
                        int incomingStorage = resource.storageAmount;

                        if(currentResource > 0 && incomingStorage > 0 )
                        {
                            int resourcesLost = Math.Min(currentResource, incomingStorage);
                            profile.Resources.Spend(resource.type, resourcesLost);
                        }
                    }
                }

                // Honour changes for every unreconciled defence, whether or not anything was
                // raided.
                profile.Resources.Add(ResourceType.Honour, battle.defenderHonourChange);

                // The "defence-won" stat grows by one per defence the attacker lost.
                if(!battle.attackerWon)
                {
                    profile.Stats.AddStat("defence-won", 1);
                }

                battle.reconciled = true;
            }

            // Built after the loop so its id list matches exactly the battles changed above. With
            // no unreconciled battles, the request is still attached with no ids added.
            req.reconcileAttacks = new ReqReconcileAttacks();
            ArrayUtils.AddToArray<string>(ref req.reconcileAttacks.battleIds, unreconciledBattles.Select(to => to.battleId).ToArray());
        }
    }

    /// <summary>
    /// Predicts the honour change after an elite-mode battle and tells the server which contest and
    /// stage to reconcile.
    /// </summary>
    class ReconcileEliteStageCommand : WolfServiceCommand
    {
        private EliteModeStage previousStage;
        private EliteModeStage currentStage;

        public ReconcileEliteStageCommand() : base() {}

        /// <summary>
        /// Both stages are required: Execute reads the type of currentStage and the templates of
        /// previousStage.
        /// </summary>
        public static void CreateAndEnqueue(EliteModeStage previousStage, EliteModeStage currentStage)
        {
            WolfNetwork network = Session.Instance.Network;
            ReconcileEliteStageCommand cmd = new ReconcileEliteStageCommand();
            cmd.previousStage = previousStage;
            cmd.currentStage = currentStage;
            network.Enqueue(cmd);
        }

        /// <summary>
        /// The profile comes from Session.Instance when the request is built, not from the
        /// factory's caller.
        /// </summary>
        protected override void Execute(WolfServiceReq req)
        {
            // Client predicts state immediately after battle.
            UserProfile profile = Session.Instance.Profile;

            // The type of currentStage picks the branch. In both branches honour changes by
            // postHonourAdjust from previousStage's template.
            if(currentStage is EliteModeInProgress)
            {
                // current stage is in progress - battle was lost.
                profile.Resources.Add(ResourceType.Honour, previousStage.StageTemplate.postHonourAdjust);
            }
            else
            {
                // current stage is completed - battle was won.
                profile.Resources.Add(ResourceType.Honour, previousStage.StageTemplate.postHonourAdjust);
            }


            // Contest and stage ids are taken from previousStage, the stage the battle was fought
            // on.
            req.reconcileEliteStage = new ReqReconcileEliteStage
            {
                contestId = previousStage.ContestTemplate.id,
                stageId = previousStage.StageTemplate.id,
            };
        }
    }

    /// <summary>
    /// Sends the inputs recorded so far for a battle still in progress, together with its id and
    /// type.
    /// </summary>
    class RecordOngoingBattleInput : WolfServiceCommand
    {
        private string battleId;
        private BattleType battleType;
        private IEnumerable<PlayerInputTO> playerInputs;

        public RecordOngoingBattleInput() : base(){}
        /// <summary>
        /// playerInputs is stored as given, so a lazy sequence or a list the caller still changes
        /// is read only later, in Execute.
        /// </summary>
        public static void CreateAndEnqueue(string battleId, BattleType battleType, IEnumerable<PlayerInputTO> playerInputs)
        {
            RecordOngoingBattleInput cmd = new RecordOngoingBattleInput();
            cmd.battleId = battleId;
            cmd.playerInputs = playerInputs;
            cmd.battleType = battleType;
            Session.Instance.Network.Enqueue(cmd);
        }

        protected override void Execute(WolfServiceReq baseReq)
        {
            // ToArray copies the sequence as it stands when Execute runs, so inputs added after
            // that are not in this request.
            ReqRecordOngoingBattleInput req = new ReqRecordOngoingBattleInput();
            req.battleId = battleId;
            // playerInputs is enumerated here, as the command is queued.
            ArrayUtils.AddToArray<PlayerInputTO>(ref req.inputs, playerInputs.ToArray());
            req.battleType = battleType;
            baseReq.recordOngoingBattleInput = req;
        }
    }

    /// <summary>
    /// Sends the start record of a battle in progress: its id, its type and the replay data that
    /// starts it.
    /// </summary>
    class RecordOngoingBattleStart : WolfServiceCommand
    {
        private string battleId;
        private BattleReplayTO battleReplayTo;
        private BattleType battleType;

        public RecordOngoingBattleStart() : base(){}
        public static void CreateAndEnqueue(string battleId, BattleType battleType, BattleReplayTO battleReplayTo)
        {
            RecordOngoingBattleStart cmd = new RecordOngoingBattleStart();
            cmd.battleId = battleId;
            cmd.battleType = battleType;
            cmd.battleReplayTo = battleReplayTo;
            Session.Instance.Network.Enqueue(cmd);
        }

        /// <summary>
        /// Fields are copied straight into the request, with no checks on null or empty values.
        /// </summary>
        protected override void Execute(WolfServiceReq req)
        {
            req.recordOngoingBattleStart = new ReqRecordOngoingBattleStart
            {
                battleId = this.battleId,
                battleType = this.battleType,
                battleReplay = this.battleReplayTo,
            };
        }
    }

    /// <summary>
    /// Redeems a promo code and hands the result to a callback instead of going through the enqueue
    /// path.
    /// </summary>
    class RedeemPromoCode : WolfServiceCommand
    {
        private string code;

        public RedeemPromoCode() : base()
        {
        }

        /// <summary>
        /// Runs the command at once through the base Execute with two callbacks and returns the
        /// command object to the caller.
        /// </summary>
        public static RedeemPromoCode Send(string code, Action<RespRedeemPromoCode.RedeemPromoCodeResult?> onResult)
        {
            RedeemPromoCode cmd = new RedeemPromoCode
            {
                code = code,
            };

            // A response without a redeemPromoCode part is reported as Unknown rather than null.
            cmd.Execute(respInner =>
            {
                RespRedeemPromoCode resp = respInner.redeemPromoCode;

                RespRedeemPromoCode.RedeemPromoCodeResult result =
                    (resp == null) ? RespRedeemPromoCode.RedeemPromoCodeResult.Unknown : resp.result;

                // The caller's callback runs before analytics, so a throwing callback would stop
                // the tracking event.
                onResult(result);

                // Analytics tracking
                string analyticsEventName = (result == RespRedeemPromoCode.RedeemPromoCodeResult.Ok) ? "promocode.success" : "promocode.fail";
                // Any result other than Ok, Unknown included, is tracked as "promocode.fail", and
                // the code itself is attached to the event.
                Analytics.TrackEvent(analyticsEventName, new Dictionary<string, string> { { "ig_item", code } } );
            },
            () =>
            {
                // The second callback reports null instead of a result, so a caller can tell it
                // apart from any server answer, Unknown included.
                onResult(null);
            });

            return cmd;
        }


        protected override void Execute(WolfServiceReq req)
        {
            req.redeemPromoCode = new ReqRedeemPromoCode();
            req.redeemPromoCode.code = code;
        }

    }

    /// <summary>
    /// Registers this device's push token and device type, with an optional callback once handling
    /// is done.
    /// </summary>
    class RegisterDeviceCommand : WolfServiceCommand
    {
        private string deviceToken;
        private Action onDone;

        public RegisterDeviceCommand() : base(){}

        /// <summary>
        /// onDone defaults to null, and both handlers check it before calling.
        /// </summary>
        public static void CreateAndEnqueue(string deviceToken, Action onDone = null)
        {
            WolfNetwork network = Session.Instance.Network;
            RegisterDeviceCommand cmd = new RegisterDeviceCommand();
            cmd.deviceToken = deviceToken;
            cmd.onDone = onDone;
            network.Enqueue(cmd);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.registerDevice = new ReqRegisterDevice
            {
                deviceToken = this.deviceToken,
                deviceType = AppConfig.DEVICE_TYPE,
            };
        }

        /// <summary>
        /// Base handling runs first, so onDone sees the state after the response has been
        /// processed.
        /// </summary>
        internal override void HandleResponse(WolfServiceResp resp)
        {
            base.HandleResponse(resp);
            if(onDone != null)
            {
                onDone();
            }
        }

        /// <summary>
        /// The mocked path calls onDone as well, so callers get the same completion signal with or
        /// without a real response.
        /// </summary>
        internal override void HandleMocked()
        {
            base.HandleMocked();
            if(onDone != null)
            {
                onDone();
            }
        }
    }

    /// <summary>
    /// Fetches a battle replay and either starts the replay world or falls back to a dialog or to
    /// the finish action.
    /// </summary>
    public class ReplayAttackCommand : WolfServiceCommand
    {
        private BattleReplayId replayId;
        private Action onFinishedReplay;
        private bool isUserBeingAttackedReplay;

        public ReplayAttackCommand() : base() {}

        /// <summary>
        /// Builds a replay of the player's last defence whose finish action returns home, runs the
        /// base-rebuilding actions and tells the primary tile world about the attack.
        /// </summary>
        public static Coroutine StartUserBeingAttacked(BattleResultTO lastDefence)
        {
            Action onFinishedReplay = () =>
            {
                Session.Instance.Scenes.GoToHomeWorld(() =>
                {
                    // The rebuilding actions run only if a Session still exists and the config
                    // defines them.
                    if(Session.Exists && Config.Shared.globals.baseRebuildingActions != null)
                    {
                        Session.Instance.Actions.Run(Config.Shared.globals.baseRebuildingActions);
                    }

                    // Notify the world that we're returning from a ReplayAttack
                    if(TileWorld.Primary != null)
                    {
                        TileWorld.Primary.NotifyBuildingsOfLastAttack(lastDefence.replay);
                    }
                });
            };

            // isUserBeingAttackedReplay = true makes every failure path run the finish action
            // instead of showing an error dialog.
            ReplayAttackCommand replayAttack = new ReplayAttackCommand
            {
                replayId = new BattleReplayId { AttackClide = lastDefence.attackerClide, ReplayId = lastDefence.battleId, battleType = lastDefence.type },
                onFinishedReplay = onFinishedReplay,
                isUserBeingAttackedReplay = true,
            };

            return Session.Instance.StartCoroutine(replayAttack.GetAndReplayCoroutine());
        }

        /// <summary>
        /// onFinishedReplay may be null here, which is why every call to it below is guarded.
        /// </summary>
        public static Coroutine StartCoroutine(BattleReplayId replayId, Action onFinishedReplay = null)
        {
            ReplayAttackCommand cmd = new ReplayAttackCommand
            {
                replayId = replayId,
                onFinishedReplay = onFinishedReplay,
            };

            return Session.Instance.StartCoroutine(cmd.GetAndReplayCoroutine());
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.replay = new ReqReplay
            {
                attackClide = this.replayId.AttackClide,
                replayId = this.replayId.ReplayId,
                battleType = this.replayId.battleType,
            };
        }

        /// <summary>
        /// Shows a transition, runs the request, waits on result.Finished one frame at a time, and
        /// releases the transition on every branch because nothing returns early.
        /// </summary>
        private IEnumerator GetAndReplayCoroutine()
        {
            Transition.Lock transition = Transition.Show(TransitionType.Default);

            // Execute the replay command through a command queue
            var result = new WolfServiceResult();
            // The request coroutine is started on the Session rather than yielded, so completion
            // is detected by polling Finished.
            Session.Instance.StartCoroutine(Execute(result));
            while(!result.Finished)
            {
                yield return null;
            }

            // When offline, a defence replay just finishes, while a chosen replay shows the
            // offline dialog.
            if(result.Offline)
            {
                if(isUserBeingAttackedReplay)
                {
                    if(onFinishedReplay != null)
                    {
                        onFinishedReplay();
                    }
                }
                else
                {
                    OfflineUtils.ShowOfflineDialog();
                }
            }
            else
            {
                // result.Response may be null even when not offline, so replay stays null and the
                // generic failure branch runs.
                RespReplay replay = null;
                if(result.Response != null)
                {
                    replay = result.Response.replay;
                }

                // All four parts are needed: the layout and battle result set up the world, and
                // the nested replay carries the versions checked next.
                if(replay != null && replay.battleResult != null && replay.villageLayout != null && replay.battleResult.replay != null)
                {
                    // A replay recorded under a different battle config version is refused, since
                    // the replay world is built from the current config.
                    if(replay.battleResult.replay.configVersion != Config.WorldConfig.battleConfigVersion)
                    {
                        Logger.Info("Replay: config version mismatch " + replay.battleResult.replay.configVersion + " vs " + Config.WorldConfig.battleConfigVersion);
                        if(isUserBeingAttackedReplay)
                        {
                            if(onFinishedReplay != null)
                            {
                                onFinishedReplay();
                            }
                        }
                        else
                        {
                            BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
                            {
                                Title = Lang.Tran("replayattack-fail-cms-title", "Replay"),
                                Headline = Lang.Tran("replayattack-fail-cms-headline", "Sorry!"),
                                Body = Lang.Tran("replayattack-fail-cms", "Replay is no longer available.")
                            });
                        }
                    }
                    else if(replay.battleResult.replay.engineVersion != Constants.BATTLE_ENGINE_VERSION)
                    {
                        // The engine version must also equal Constants.BATTLE_ENGINE_VERSION,
                        // otherwise the replay is refused the same way.
                        Logger.Info("Replay: config version mismatch " + replay.battleResult.replay.engineVersion + " vs " + Constants.BATTLE_ENGINE_VERSION);
                        if(isUserBeingAttackedReplay)
                        {
                            if(onFinishedReplay != null)
                            {
                                onFinishedReplay();
                            }
                        }
                        else
                        {
                            BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
                            {
                                Title = Lang.Tran("replayattack-fail-engine-title", "Replay"),
                                Headline = Lang.Tran("replayattack-fail-engine-headline", "Sorry!"),
                                Body = Lang.Tran("replayattack-fail-engine", "Replay is no longer available.")
                            });
                        }
                    }
                    else
                    {
                        // Both the normal end and a cancel run the same finish action, so a
                        // defence replay returns home either way.
                        ReplayWorldSetup replaySetup = new ReplayWorldSetup(replay.villageLayout, replay.battleResult, replay.troopLevels);
                        replaySetup.ReplayId = replayId;
                        replaySetup.EndedReplayOverride = onFinishedReplay;
                        replaySetup.CancelledReplayOverride = onFinishedReplay;
                        replaySetup.IsUserAttackedReplay = isUserBeingAttackedReplay;

                        Session.Instance.Scenes.GoToWorldSetup(replaySetup);
                    }
                }
                else
                {
                    // Missing response parts end up here: the defence path finishes quietly, any
                    // other path shows the generic failure dialog.
                    if(isUserBeingAttackedReplay)
                    {
                        if(onFinishedReplay != null)
                        {
                            onFinishedReplay();
                        }
                    }
                    else
                    {
                        BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
                        {
                            Title = Lang.Tran("replayattack-fail-title", "Replay"),
                            Headline = Lang.Tran("replayattack-fail-headline", "Sorry!"),
                            Body = Lang.Tran("replayattack-fail", "Sorry, there was a problem getting the replay")
                        });
                    }
                }
            }

            // Released only after every branch has run, so the transition stays up while dialogs
            // open or the world setup is requested.
            transition.Release();
        }
    }

    /// <summary>
    /// Reports either a player, with the notification that caused the report, or an offensive
    /// alliance name.
    /// </summary>
    public class ReportOffenceCommand : WolfServiceCommand
    {
        private ReqReportOffence reportOffence;

        public ReportOffenceCommand() : base() {}

        /// <summary>
        /// The whole ReqReportOffence is built here, so Execute only attaches it.
        /// </summary>
        public static void ReportPlayer(string clide, ReportReason reason, NotificationTO srcNotification)
        {
            ReportOffenceCommand cmd = new ReportOffenceCommand
            {
                reportOffence = new ReqReportOffence
                {
                    clide = clide,
                    reason = reason,
                    reportedMessage = srcNotification,
                }
            };
            Session.Instance.Network.Enqueue(cmd);
        }

        /// <summary>
        /// Only allianceId and a fixed reason are set, with no player id or message.
        /// </summary>
        public static void ReportAllianceName(string allianceId)
        {
            ReportOffenceCommand cmd = new ReportOffenceCommand
            {
                reportOffence = new ReqReportOffence
                {
                    allianceId = allianceId,
                    reason = ReportReason.OffensiveAllianceName,
                }
            };
            Session.Instance.Network.Enqueue(cmd);
        }

        protected override void Execute(WolfServiceReq req)
        {
            // The prebuilt request object is passed on as is, not copied.
            req.reportOffence = this.reportOffence;
        }
    }

    /// <summary>
    /// Asks to join an alliance, first collecting a message and leaving any current alliance if
    /// needed.
    /// </summary>
    public class RequestJoinAllianceCommand : WolfServiceCommand
    {
        private Alliance alliance;
        private string message;

        public RequestJoinAllianceCommand() : base()
        {

        }

        /// <summary>
        /// Only the alliance is set here, and message is filled later in the coroutine before
        /// Execute reads it.
        /// </summary>
        public static Coroutine StartCoroutine(Alliance alliance)
        {
            RequestJoinAllianceCommand cmd = new RequestJoinAllianceCommand
            {
                alliance = alliance,
            };

            return Session.Instance.StartCoroutine(cmd.RequestJoinCoroutine());
        }

        /// <summary>
        /// Overrides isRPC to return true for this command.
        /// </summary>
        internal override bool isRPC
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Execute reads message, so the request is run only after the dialog step has set it.
        /// </summary>
        private IEnumerator RequestJoinCoroutine()
        {
            Dictionary<string,string> langDict = new Dictionary<string,string>()
            {
                {"alliance", alliance.Name }
            };

            // Open alliances send an empty comment, since no dialog is shown for them.
            message = string.Empty;
            // Not open to everyone: the join request carries a message.
            if(alliance.Info.Type != com.torvinex.wolf.model.AllianceTO.AllianceType.Open)
            {
                var dialog = MessageEntryDialog.Show(
                    Lang.Tran("alliance-joinmsg-title", langDict, "Join"),
                    Lang.Tran("alliance-joinmsg-desc", langDict, "Give a message to [alliance]"),
                    Lang.Tran("alliance-joinmsg-send", langDict, "Send")
                );

                // MinLength 0 allows an empty message, and the upper limit comes from config.
                dialog.MinLength = 0;
                dialog.MaxLength = (int)Config.Globals.maxRequestMembershipCommentLength;
                while(!dialog.IsClosed)
                {
                    yield return null;
                }

                // The typed text is saved before the Submitted check, but a cancelled dialog ends
                // the coroutine without sending it.
                message = dialog.InputValue;

                if(!dialog.Submitted)
                {
                    yield break;
                }
            }

            // A player already in an alliance goes through the departure sequence first. If they
            // are still a member afterwards, for example because they backed out, the join request
            // is not sent.
            if(Session.Instance.MyAlliance != null)
            {
                yield return LeaveAllianceCommand.StartDepartureSequence();
                // User didnt leave the alliance yet. exit.
                if(Session.Instance.MyAlliance != null)
                {
                    yield break;
                }
            }

            // The quick-load transition covers only the network call and is released before any
            // result UI appears.
            Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
            WolfServiceResult result = new WolfServiceResult();
            yield return Session.Instance.StartCoroutine(Execute(result));
            transition.Release();

            // A null response is treated as offline and shows the offline dialog.
            if(result.Response != null)
            {
                var allianceResp = result.Response == null ? null : result.Response.requestMembership;

                // Ok queues the request dialog on the canvas queue and records a pending request
                // locally with status Requested, without waiting for any later server update.
                if(allianceResp != null && allianceResp.status == RespRequestMembership.RequestMembershipStatus.Ok)
                {
                    Session.Instance.Queues.QueueCanvas((hud) =>
                    {
                        AllianceRoleChangeDialog.ShowRequest(alliance.Name, alliance.Info.Flag);
                    }, null, SessionCallbackQueues.CanvasPriority.Standard);
                    Session.Instance.Profile.MembershipRequest = new AllianceMembershipRequestTO
                    {
                        allianceId = this.alliance.Id, 
                        allianceName = this.alliance.Name,
                        status = AllianceMembershipRequestTO.AllianceMembershipStatus.Requested,
                        clide = Session.Instance.Profile.Clide,
                    };
                }
                else if(allianceResp != null && allianceResp.status == RespRequestMembership.RequestMembershipStatus.Full)
                {
                    // Full and any other status both show a toast for 10 seconds, with different
                    // text.
                    AlertToast.AddToRootUI(Lang.Tran("alliance-join-full", langDict, "There was a problem requesting to join this kingdom. Kingdom is at max capacity"), 10f);
                }
                else
                {
                    AlertToast.AddToRootUI(Lang.Tran("alliance-join-fail", langDict, "There was a problem requesting to join this kingdom"), 10f);
                }
            }
            else
            {
                OfflineUtils.ShowOfflineDialog();
            }

            yield break;
        }
        /// <summary>
        /// allianceId and comment are read when the request is built, so both must be set before
        /// Execute is run.
        /// </summary>
        protected override void Execute(WolfServiceReq req)
        {
            req.requestMembership = new ReqRequestMembership
            {
                allianceId = alliance.Id,
                comment = message,
            };
        }
    }

}
