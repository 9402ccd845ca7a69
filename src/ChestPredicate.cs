/*
 * Passes while the session profile's inventory holds an owned chest matching the requirement's
 * client chest, and rechecks whenever that inventory changes.
 */
using com.torvinex.wolf.config;
using System;

public class ChestPredicate : Predicate<ChestRequirement>
{
    //--------------------------------------------------------------------------------------------------

    public ChestPredicate(ChestRequirement requirement) : base(requirement)
	{}

    //--------------------------------------------------------------------------------------------------
	
    public override bool Evaluate(RequirementContext context)
    {
        // The context is ignored; the lookup always uses the current session profile, and a null
        // result means the chest is not owned.
        com.torvinex.wolf.model.InventoryItemTO chest = Session.Instance.Profile.Inventory.FindOwnedChest(template.clientChest);
        
        return chest != null;
    }
    
    //--------------------------------------------------------------------------------------------------
    
    public override void AttachUserRecheck(Action recheck)
	{
        // The same recheck delegate must be passed to DetachUserRecheck to remove it.
        Session.Instance.Profile.Inventory.InventoryChanged += recheck;
    }

    //--------------------------------------------------------------------------------------------------
    
    public override void DetachUserRecheck(Action recheck)
    {
        Session.Instance.Profile.Inventory.InventoryChanged -= recheck;
    }

    //--------------------------------------------------------------------------------------------------
}
