/*
 * Shows the resources raided in a battle plus the honour change for the viewer's side, activating
 * one symbol per resource.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class ResourcesStolen : BaseBattleLogInfo
{
	public ResourceAmountSymbol[] Symbols;

	public override void Populate(BattleResultTO resultTo, bool isAttack)
    {
		var resources = new List<Resource>(ConfigUtils.GetRaidedResources(resultTo));

        // Honour is added only for the viewer's side and only when non-zero: the defender's change
        // on the defence log and the attacker's on the attack log.
        if (!isAttack && resultTo.defenderHonourChange != 0)
        {
            resources.Add(ConfigUtils.CreateResource(ResourceType.Honour, resultTo.defenderHonourChange));
        }
        else if(isAttack && resultTo.attackerHonourChange != 0)
        {
            resources.Add(ConfigUtils.CreateResource(ResourceType.Honour, resultTo.attackerHonourChange));
        } 

        // Symbols beyond the resource count are handled by ContentActivate.
        ContentFiller.ContentActivate(Symbols, resources, (ui, resource) => ui.SetCost(resource, false)); 	
	}




}
