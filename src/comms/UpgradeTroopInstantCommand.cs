/*
 * Upgrades a troop instantly. Execute records the troop id and XP, runs Apply on the TroopLevelTO,
 * and sends a troop.level.up analytics event. It then records the XP and troop id again. An
 * optional battle result adds battle fields to the event, and HandleMocked runs Apply alone.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

namespace comms
{
	class UpgradeTroopInstantCommand : WolfServiceCommand
    {
		private TroopLevelTO troopLevel;
		private BattleResultTO battleResult;

		public static void CreateAndEnqueue(TroopLevelTO troopLevel, BattleResultTO battle = null)
		{
            UpgradeTroopInstantCommand command = new UpgradeTroopInstantCommand { troopLevel = troopLevel, battleResult = battle };
			Session.Instance.Network.Enqueue(command);
		}

        protected override void Execute(WolfServiceReq req)
        {
            // troopId is read before Apply, so the event's ig_item names the troop as it was
            // before the upgrade, while troopIdAfter is read afterwards.
            string troopId = troopLevel.troopId;
            req.upgradeTroop = new ReqUpgradeTroop { troopIdBefore = troopLevel.troopId, xpBefore = troopLevel.xp };
            Apply();

            TroopTemplate template = TroopUtils.GetTemplate(troopLevel);
            // With no template, the event reports level 0 as the string "0".
            var level = (template == null) ? 0 : template.level;
            var dict = new Dictionary<string, string>()
            {
                { "ig_item", troopId },
                { "troop_level", "" + level },
                { "ig_item_currency_type", "troop_xp" },
                { "ig_item_group", "xp" }
            };

            if (battleResult != null)
            {
                dict["transaction_id"] = battleResult.battleId;
                dict["pv_battlezone"] = "" + battleResult.battleZoneId;
                // A bool turned into a string gives "True" when castleDestruction is 1 or more,
                // else "False".
                dict["pv_hq_destroy"] = "" + (battleResult.castleDestruction >= 1f);
            }

            Analytics.TrackEvent("troop.level.up", dict);

            req.upgradeTroop.xpAfter = troopLevel.xp;
            req.upgradeTroop.troopIdAfter = troopLevel.troopId;
        }

        internal override void HandleMocked() { Apply(); }

        void Apply()
        {
            Session.Instance.Profile.Troops.ApplyUpgradeTroop(troopLevel);
        }
    }
}
