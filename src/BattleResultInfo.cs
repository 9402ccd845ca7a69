/*
 * Base for battle-result panel parts: on Awake it finds the BattleDirector in the primary world
 * and passes it to the director overload, which subclasses fill in.
 */
using UnityEngine;

public abstract class BattleResultInfo : MonoBehaviour
{
    protected virtual void Awake()
    {
        Setup(TileWorld.Primary);
    }

    public virtual void Setup(TileWorld world)
    {
        if (world == null)
        {
            return;
        }
        BattleDirector battleDirector = world.FindComponent<BattleDirector>();

        if (battleDirector != null)
        {
            Setup(battleDirector);
        }
    }

    public virtual void Setup(BattleDirector director)
    {
    }
}
