using System;

/// <summary>
/// Saves and restores the world's random generator so that work done while paused does not change
/// the deterministic sequence used by replays.
/// </summary>
public class WorldDeterminism : TileWorldComponent
{
    private int[] savedRandState;
    private int savedRandCount;
    private bool savedRandAllowed;

    // Flag that indicates if determinism is currently paused
    public bool Paused { get; private set; }

    /**
     * Store the current seed state
     * Unlock interactions to allow replays to occur
     *
     */
    public void PauseAndSaveDeterminism ()
    {
        // Pausing twice would overwrite the saved state with the state reached while paused, so a
        // second call does nothing.
        if (Paused) {
            return;
        }
        Paused = true;
        TileRandom random = World.Random;
        savedRandState = random.State;
        savedRandCount = random.Count;
        savedRandAllowed = random.Allowed;

        // Random draws are allowed while paused; the earlier Allowed flag is put back on resume.
        random.Allowed = true;

        Logger.DebugCh (LogChannels.TileWorld, "PauseAndSaveDeterminism");

        World.WorldSession.RecordInteractionLog ("WDS");

        TileLogger.Log (delegate() {
            return "PauseAndSaveDeterminism " + savedRandState [0];
        });

    }

    /**
     *  Restore determinism after replays have completed and the world is back to it's pre-Pause state
     */
    public void ResumeDeterminism ()
    {
        // Resume without a pause does nothing, so the state is restored from a saved copy only
        // once.
        if (Paused) {
            TileLogger.Log (delegate() {
                return "ResumeDeterminism " + savedRandState [0];
            });

            Logger.DebugCh (LogChannels.TileWorld, "ResumeDeterminism");

            Paused = false;
            TileRandom random = World.Random;
            random.State = savedRandState;
            // The draw count is restored as well as the state, so debug counts match a run made
            // without the pause.
            random.SetDebugCount (savedRandCount);
            random.Allowed = savedRandAllowed;

            // The WDS/WDR markers in the interaction log bracket the paused stretch.
            World.WorldSession.RecordInteractionLog ("WDR");


        }
    }
}
