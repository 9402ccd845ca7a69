using UnityEngine;


/// <summary>
/// Base case for a special behaviour
/// </summary>
public class CanvasSetPiece {

    /// <summary>
    /// Returns whether the set piece began; the base never starts.
    /// </summary>
    public virtual bool Start(System.Collections.Generic.List<CanvasTroopNav> troops)
    {
        return false;
    }

    public virtual void End()
    {
    }

    /// <summary>
    /// Returns true once finished, after which the caller calls End.
    /// </summary>
    public virtual bool Update(float timeDelta)
    {
        return false;
    }
}
