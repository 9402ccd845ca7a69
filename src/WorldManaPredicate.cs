/*
 * Checks the attacker's mana in the primary tile world against an inclusive range, failing when
 * there is no world, attacker state or range.
 */
using System;

using com.torvinex.wolf.config;

public class WorldManaPredicate : Predicate<ManaRequirement> {
    public WorldManaPredicate(ManaRequirement requirement) :
        base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context) {
        if (TileWorld.Primary != null && TileWorld.Primary.AttackerState != null) {
            WorldAttackerState attackerState = TileWorld.Primary.AttackerState;
            int value;

            // A live mana display's shown value is preferred over the raw mana, so the check
            // matches what the player sees.
            if (attackerState.ManaDisplay != null && attackerState.ManaDisplay.IsAlive()) {
                value = attackerState.ManaDisplay.GetDisplayedMana();
            }
            else {
                value = attackerState.Mana;
            }

            return template.manaRange != null && template.manaRange.InRangeInclusive(value);
        }

        return false;
    }
}
