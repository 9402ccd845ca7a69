/*
 * Lists the troops deployed in a battle's replay. Each deploy-troop input is mapped to its troop
 * config, unknown ids are dropped, and the grid gets one portrait per deployment, so a troop
 * deployed twice shows twice. When the attacker's faction is known, the deployed label is
 * translated again with that faction's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class TroopsDeployed : BaseBattleLogInfo
{
	public PortraitPanelSymbol TroopDeployedPrefab;
	public SAUIGrid Grid;
    public UILabel DeployedLabel;
    public LocaliseLabel LocaliseLabel;

	private List<PortraitPanelSymbol> TroopSymbols = new List<PortraitPanelSymbol>();

    public override void Populate(BattleResultTO result, bool isAttack)
    {
        // Without replay inputs the panel is left as it was.
        if (result.replay != null && result.replay.inputs != null)
        {
            var troops = result.replay.inputs.Where(i => i.type == PlayerInputTO.Type.DeployTroop).Select(i =>
                {
                    string troopId = i.deployTroop.troopId;
                    return Config.Shared.GetTroopById(troopId);
                }).Where(troop => troop != null);

            // The query is lazy and is evaluated as ContentFill enumerates it.
            ContentFiller.ContentFill(Grid, TroopDeployedPrefab, TroopSymbols, troops, (ui, troop) => ui.SetTemplate(troop));

            if (this.DeployedLabel != null && this.LocaliseLabel != null && !string.IsNullOrEmpty(result.attackerFaction))
            {
                var faction = Config.Shared.GetFactionConfigById(result.attackerFaction);
                if (faction != null)
                {
                    var arguments = new Dictionary<string, string>()
                    {
                        {"UserFaction", Lang.Tran(faction.name)},
                    };

                    // Uses the key from the LocaliseLabel component, filling its UserFaction
                    // argument with the translated faction name.
                    this.DeployedLabel.text = SALang.Tran(LocaliseLabel.Key, arguments);
                }
            }
        }
    }

}
