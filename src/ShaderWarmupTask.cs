/*
 * Shows a status line for one frame, warms up all shaders, then clears the text.
 */
using System.Collections;
using UnityEngine;

public class ShaderWarmupTask : LoadingTask
{
    protected override IEnumerable Load()
    {
        SetText(Lang.Tran("loading-warmupshaders", "Warming up Shaders"));

        yield return null;

        Shader.WarmupAllShaders();

        SetText(null);
    }
}
