/*
 * Bundles what one ability cast needs: producer, target, aim position, optional offset, modifier
 * and death animation parameter. World is resolved from whichever entity is present.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class CastData
{
    public TileEntity Producer;
    public TileEntity Target;
    public Vector3 TargetPosition;
    public CastModifier Modifier;
    public Vector3 TargetOffset;

    public string deathAnimationParameter;

    public CastData(TileEntity producer, TileEntity target, Vector3 position)
    {
        Producer = producer;
        Target = target;
        TargetPosition = position;
    }

    public CastData(TileEntity producer, TileEntity target, Vector3 position, Vector3 offset)
    {
        Producer = producer;
        Target = target;
        TargetPosition = position;
        TargetOffset = offset;
    }

    /// <summary>
    /// Aims the cast at the entity's own center.
    /// </summary>
    public static CastData CreateSelfCast(TileEntity self)
    {
        return new CastData(self, self, self.CenterPosition);
    }

    public CastData Clone()
    {
        // The clone copies the positions and entities, the Modifier reference and
        // deathAnimationParameter. TargetOffset is left at its default zero.
        var clone = new CastData(Producer, Target, TargetPosition);
        clone.Modifier = Modifier;
	    clone.deathAnimationParameter = deathAnimationParameter;
        return clone;
    }

    public TileWorld World
    {
        get
        {
            // Uses the producer's world when there is a producer, and otherwise the target's
            // world, so at least one of the two must be set.
            return Producer == null ? Target.World : Producer.World;
        }
    }
}
