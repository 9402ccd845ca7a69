/*
 * Two commands that collect resources; each updates the local profile while building its request
 * and then reports an ig.collect analytics event. HarvestResourceCommand takes what one
 * harvestable entity has produced up to the current server time, marks the entity as harvested,
 * credits the profile and sends the amount with the building id. HarvestStonesCommand is enqueued
 * only when enough time has passed and storage has room, and it turns elapsed time into whole
 * stones. In both commands the local change happens in Execute, and the request carries the same
 * amount and time used for that change.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms {
    public class HarvestResourceCommand : WolfServiceCommand {

        /// <summary>
        /// The entity being harvested. Its amount and harvest time are read and changed when the
        /// command executes, not when it is enqueued.
        /// </summary>
        ResourceHarvestEntity harvestable;

        public HarvestResourceCommand() : base() { }

        public static void CreateAndEnqueue( ResourceHarvestEntity harvestable ) {
            // A null entity is ignored and nothing is queued.
            if (harvestable == null) {
                return;
            }
            var cmd = new HarvestResourceCommand();
            cmd.harvestable = harvestable;
            Session.Instance.Network.Enqueue(cmd);
        }

        protected override void Execute( WolfServiceReq req ) {
            // A single timestamp is used to compute the amount, to mark the entity's harvest and
            // to fill the request, so all three match.
            var now = ServerTime.Instance.GetCurrentTime();
            int harvestAmount = harvestable.GetResourceAmountForTime(now, true);
            var rt = harvestable.ResourceType;
            Logger.InfoCh("comms", "Harvest resource: " + harvestAmount + " " + rt + 
                " lastHarvestTime = " + DateUtils.DateTimeToUnixMSTimestamp(harvestable.lastHarvestTime) +
                " harvestAt: " + DateUtils.DateTimeToUnixMSTimestamp(now));

            harvestable.Harvest(now, harvestAmount);

            var profile = Session.Instance.Profile;
            if (profile != null) {
                // The stat is credited with the value that Add returns, while the request still
                // sends the full harvestAmount.
                int amountAdded = profile.Resources.Add(rt, harvestAmount);
                var resourceTemplateByType = ConfigUtils.GetResourceTemplateByType(rt);
                if (resourceTemplateByType != null && resourceTemplateByType.harvestedStatId != null) {
                    profile.Stats.AddStat(resourceTemplateByType.harvestedStatId.id, amountAdded);
                }
            } else {
                // Without a profile, the entity is still harvested and the request is still sent.
                Logger.ErrorCh("comms", ErrorCodes.HarvestResource, "Harvest resource command... entity owner's profile is null: " + harvestable);
            }

            var harvestedResObj = new Resource {
                type = rt, amount = harvestAmount
            };

            req.harvestResource = new ReqHarvestResource {
                buildingId = harvestable.Entity.Id,
                harvestTime = DateUtils.DateTimeToUnixMSTimestamp(now),
                harvested = harvestedResObj
            };

            string kGDEventNameCollect = "ig.collect"; //GAME_DNA docs for reference -"ig.<action_name>"

            const string kParamNameItem = "ig_item"; //specifies the thing being collected - Resource here
            const string kParamNameItemQuantity = "ig_item_quantity"; //specify how much
            const string kParamNameCurrencyType = "ig_item_currency_type"; //Specify resource type
            const string kParamNameItemGroup = "ig_item_group"; //category of item 

            //setup dictionary with parameters for event
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add(kParamNameItem, harvestable.Entity.Template.GetId());
            parameters.Add(kParamNameItemQuantity, harvestAmount.ToString());
            parameters.Add(kParamNameCurrencyType, rt.ToString());
            parameters.Add(kParamNameItemGroup, "resource");

            Analytics.TrackEvent(kGDEventNameCollect, parameters);
        }
    }

    class HarvestStonesCommand : WolfServiceCommand {

        /// <summary>
        /// Whole stones to grant, the stone-clock position after granting them, and the time the
        /// harvest was decided. TryCreateAndEnqueue sets all three.
        /// </summary>
        int numStones;
        long harvestToTime;
        long harvestingAtTime;

       public HarvestStonesCommand() : base()
       {
        }

        public static void TryCreateAndEnqueue() {
            var session = Session.Instance;
            // Returns early unless the session is online and ready, a profile exists, globals are
            // loaded and stone storage has room.
            if (!session.OnlineAndReady) {
                return;
            }

            var profile = session.Profile;
            if (profile == null || Config.Shared.globals == null) {
                return;
            }

            var storeSpace = profile.Resources.GetCap(ResourceType.Stones, true) - profile.Resources.Get(ResourceType.Stones);
            if (storeSpace <= 0) {
                //don't try and harvest more if we don't have space for more!
                return;
            }

            //stone recharge rate
            var now = ServerTime.Instance.GetCurrentTimeLong();
            long timeDelta = now - profile.profileExtraTo.stonesHarvestTime;
            var stoneRechargeMS = Config.Shared.globals.stoneRechargeTimeSeconds * 1000;
            // Example: with a 60 s recharge (60000 ms), 150000 ms elapsed and space for 5, two
            // stones are granted. harvestToTime moves 120000 ms past the last harvest, which keeps
            // the remaining 30000 ms counting toward the next stone.
            if (timeDelta >= stoneRechargeMS) {
                // Stones beyond the free space are not granted now. The clock advances only by
                // granted stones, so their time stays counted for a later harvest.
                int numStones = UnityEngine.Mathf.Min(storeSpace, (int)(timeDelta/stoneRechargeMS));

                session.Network.Enqueue(new HarvestStonesCommand() {
                    numStones = numStones,
                    //last time harvested + (time to gain stone * numstones)
                    //need this to know where to offset our harvest times
                    harvestToTime = profile.profileExtraTo.stonesHarvestTime + (numStones * stoneRechargeMS),
                    //time the harvest was made
                    harvestingAtTime = now
                });
            }

        }
  
        protected override void Execute( WolfServiceReq req ) {
            req.harvestStones = new ReqHarvestStones() {
                harvested = numStones,
                harvestToTime = harvestToTime,
                harvestingAtTime = harvestingAtTime,
            };  

            //update local model
            var profile = Session.Instance.Profile;
            // The local stone count and harvest clock are updated from the profile present when
            // the command executes.
            profile.Resources.Add(ResourceType.Stones, numStones);
            profile.profileExtraTo.stonesHarvestTime = harvestToTime;


            string kGDEventNameCollect = "ig.collect"; //GAME_DNA docs for reference -"ig.<action_name>"

            const string kParamNameItem = "ig_item"; //specifies the thing being collected - Resource here
            const string kParamNameItemQuantity = "ig_item_quantity"; //specify how much
            const string kParamNameCurrencyType = "ig_item_currency_type"; //Specify resource type
            const string kParamNameItemGroup = "ig_item_group"; //category of item 

            //setup dictionary with parameters for event
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            // The resource type itself is reported as the item, because there is no entity
            // template here.
            parameters.Add(kParamNameItem, ResourceType.Stones.ToString());
            parameters.Add(kParamNameItemQuantity, numStones.ToString());
            parameters.Add(kParamNameCurrencyType, ResourceType.Stones.ToString());
            parameters.Add(kParamNameItemGroup, "resource");

            Analytics.TrackEvent(kGDEventNameCollect, parameters);

        }
        
    }
}
