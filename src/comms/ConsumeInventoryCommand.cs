/*
 * Consumes an inventory reward for a profile, either queued on the network through
 * CreateAndEnqueue or run at once through CreateAndExecute. CreateAndExecute marks the command as
 * RPC, can hold a quick-load transition, and starts the inherited Execute(WolfServiceResult) as a
 * coroutine on the session. The transition lock is released in HandleResponse or HandleMocked.
 * Execute builds the consume request, takes the reward out of the inventory locally and sends any
 * resulting data along with the request.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using UnityEngine;

namespace comms {
    public class ConsumeInventoryCommand : WolfServiceCommand {
        private UserProfile profile;
        private BaseReward reward;
        private Transition.Lock transitionLock;
        /// <summary>
        /// Exposed through isRPC; only CreateAndExecute sets it to true.
        /// </summary>
        private bool _isRPC = false;

        public ConsumeInventoryCommand() {
        }

        internal override bool isRPC
        {
            get
            {
                return _isRPC;
            }
        }

        protected override void Execute(WolfServiceReq req) {
            req.consumeInventory = new ReqConsumeInventory {
                reward = reward
            };                
            req.type = ReqRepType.ConsumeInventory;
            // The reward is consumed locally while the request is being built, and data is
            // attached only when consume returns a value.
            var results = this.profile.Inventory.consume(reward);
            if (results.HasValue)
            {
                req.consumeInventory.data = results.Value.PopulateToTO();
            }

            Resource resource;
            ResourceTemplate template;
            // Only currency rewards from chests count toward the resource template's chest stat,
            // and only when the template defines one.
            if (reward is CurrencyReward && reward.sourceType == RewardSourceType.Chest)
            {
                resource = ((CurrencyReward) reward).resource;
                template = ConfigUtils.GetResourceTemplateByType(resource.type);
                if (template != null && template.chestStatId != null)
                {
                    profile.Stats.AddStat(template.chestStatId.id, resource.amount);
                }
            }
        }

        public static ConsumeInventoryCommand CreateAndEnqueue(UserProfile profile, BaseReward reward) {
            ConsumeInventoryCommand command = new ConsumeInventoryCommand {
                profile = profile,
                reward = reward,
            };
            Session.Instance.Network.Enqueue(command);
            return command;
        }

        public static void CreateAndExecute(UserProfile profile, BaseReward reward, bool withTransition=true)
        {
            Transition.Lock lockItem = null;
            if (withTransition)
            {
                lockItem = Transition.Show(TransitionType.QuickLoad);
            }
            ConsumeInventoryCommand command = new ConsumeInventoryCommand
                                                        {
                                                            profile = profile,
                                                            reward = reward,
                                                            transitionLock = lockItem,
                                                            _isRPC = true
                                                        };
            // A fresh result object is passed in, and the command is not placed on the network
            // queue.
            WolfServiceResult wolfResult = new WolfServiceResult();
            Session.Instance.StartCoroutine(command.Execute(wolfResult));
        }

	    internal override void HandleResponse(WolfServiceResp resp)
	    {
		    // The lock is null on the queued path and when no transition was requested.
		    if (transitionLock != null)
		    {
		        transitionLock.Release();
		    }
		    base.HandleResponse(resp);
	    }

        /// <summary>
        /// In the mocked path, the reward is consumed locally and the lock is released as well.
        /// </summary>
        internal override void HandleMocked()
        {
            this.profile.Inventory.consume(reward);
            if (transitionLock != null)
            {
                transitionLock.Release();
            }
        }

    }
}
