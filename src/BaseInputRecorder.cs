/*
 * Defines the world component that records player inputs before and after they are applied, with a
 * hook that fills a replay's setup from the attacker state.
 */
using com.torvinex.wolf.model;
using System.Collections.Generic;

public abstract class BaseInputRecorder : TileWorldComponent
{
    public abstract void InputsPreApply(IEnumerable<PlayerInputTO> inputs);
    public abstract void InputsPostApply(IEnumerable<PlayerInputTO> inputs);


    protected BaseInputRecorder()
    {

    }

    protected virtual void PopulateToTO(BattleReplayTO replay)
    {
        World.AttackerState.PopulateToSetupTo(replay);
    }
}
