/*
 * Reads a trigger variable by key from the primary tile world and passes when it lies in the
 * requirement's range with both ends included, e.g. 5 in 2..5 passes; no world or no range fails.
 */
using System;

using com.torvinex.wolf.config;

public class WorldVariablePredicate : Predicate<WorldVariableRequirement> {
    public WorldVariablePredicate(WorldVariableRequirement requirement) :
        base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context) {
        TileWorld tileWorld = TileWorld.Primary;
        FloatRange range = template.range;

        if (tileWorld == null || range == null) {
            return false;
        }

        float value = tileWorld.Triggers.GetVariable(template.key);

        return value >= range.min && value <= range.max;
    }
}
