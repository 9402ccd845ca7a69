/*
 * Sends a live PvP battle's starting setup and its player inputs to the outgoing queue while the
 * battle runs. SetWorld must run first: it hooks the battle director's stage event and reads the
 * battle id and type from a PVP setup. When the battle reaches Started, the attacker's setup is
 * enqueued. After each batch of inputs is applied during a running battle, that batch is enqueued
 * without its end and camera inputs. Any other setup leaves the battle id null, and nothing is
 * sent.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using comms;
using System.Linq;

public class AuditInputRecorder : BaseInputRecorder
{

    public AuditInputRecorder()
    {
    }


    BattleDirector director;
    string battleId;
    BattleType battleType;

    public override void SetWorld(TileWorld world)
    {
        base.SetWorld(world);
        this.director = world.FindComponent<BattleDirector>();
        director.StageChanged += HandleStageChanged;

        // Non-PVP setups leave battleId null, which turns off both enqueue calls below.
        if (this.Setup is PVPWorldSetup)
        {
            this.battleId = ((PVPWorldSetup)this.Setup).battleId;
            this.battleType = ((PVPWorldSetup)this.Setup).battleType;
        }
    }

    void HandleStageChanged(BattleDirectorStage stage)
    {
        // A restoring director or a setup with previous progress is skipped, so a resumed battle
        // does not record a second start.
        if (stage == BattleDirectorStage.Started && !director.IsRestoring && World.BattleSetup != null && World.BattleSetup.PreviousProgress == null)
        {
            var replay = new BattleReplayTO();
            World.AttackerState.PopulateToSetupTo(replay);
            if (battleId != null)
            {
                RecordOngoingBattleStart.CreateAndEnqueue(battleId, battleType, replay);
            }
        }
    }

    private static bool ShouldSendInput(PlayerInputTO input)
    {
        switch (input.type)
        {
            case PlayerInputTO.Type.Ended:
            case PlayerInputTO.Type.Camera:
                // These can be determined deterministically so no point in sending them to the server
                return false;
        }
        return true;
    }
    public override void InputsPreApply(IEnumerable<PlayerInputTO> inputs)
    {
    }

    public override void InputsPostApply(IEnumerable<PlayerInputTO> inputs)
    {
        if (this.battleId != null)
        {
            if (inputs != null)
            {
                if (!this.director.IsRestoring)
                {
                    if (director.Stage != BattleDirectorStage.Finished && director.Stage != BattleDirectorStage.NotStarted)
                    {

                        inputs = inputs.Where(ShouldSendInput);

                        if (inputs.Any())
                        {
                            RecordOngoingBattleInput.CreateAndEnqueue(this.battleId, this.battleType, inputs);
                        }
                    }
                }
            }
        }
    }
}
