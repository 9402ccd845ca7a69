using System.Collections;

using com.torvinex.profiler;

/// <summary>
/// The game's performance test, run by the debug bridge's StartPerformanceTest: measures the frame
/// rate of what is on screen.
/// </summary>
public class WolfPerformanceTester : SAAppPerformanceTester
{
    protected override IEnumerator StartTestSequence( )
    {
        yield return MeasureFps ( "Screen" );
    }
}
