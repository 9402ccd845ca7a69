/*
 * Serves the canvas layout config's approach path and places the transform at the world origin.
 */
using System;
[Serializable]
public class ApproachPathProvider : PathDescription.PathProvider {
    public override com.torvinex.wolf.config.TimedPath GetPath ()
    {
        var canvasLayoutConfig = GetCanvasLayoutConfig();

        // Creates an empty path on first use and keeps it on the config, so later calls return the
        // same instance.
        if (canvasLayoutConfig.approachToHoldingPoint == null)
        {
            canvasLayoutConfig.approachToHoldingPoint = new com.torvinex.wolf.config.TimedPath();
        }

        return canvasLayoutConfig.approachToHoldingPoint;
    }

    public override void FixPosition (UnityEngine.Transform transform)
    {
        transform.position = UnityEngine.Vector3.zero;
    }
}
