/*
 * Checks the troop count of one side of the primary tile world against an inclusive quantity
 * range; a missing world, owner or range gives false.
 */
using System;

using com.torvinex.wolf.config;

public class WorldTroopPredicate : Predicate<WorldTroopRequirement> {
    public WorldTroopPredicate(WorldTroopRequirement requirement) :
        base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context) {
        if (TileWorld.Primary != null) {
            // Only True picks the offensive owner; False and DontCare both pick the defensive
            // owner.
            EntityOwner owner = template.ownerIsAttacker == BooleanOrDontCare.True ?
                                TileWorld.Primary.OffensiveOwner :
                                TileWorld.Primary.DefensiveOwner;

            if (owner != null) {
                int troopCount = owner.TroopCount;

                return template.quantityRequired != null && 
                       template.quantityRequired.InRangeInclusive(troopCount);
            }
        }

        return false;
    }
}
