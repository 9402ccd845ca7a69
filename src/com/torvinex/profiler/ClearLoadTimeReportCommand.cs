/*
 * Command that empties the load-time table; timers running at that moment are dropped too, so
 * their later End calls do nothing.
 */
namespace com.torvinex.profiler
{
    public class ClearLoadTimeReportCommand : com.torvinex.apelink.ApeLinkCommandNoInputOutput
    {
        public override string GetID()
        {
            return "LoadTimes/ClearReport";
        }

        protected override void Execute()
        {
            LoadTimeProfiler.ClearRecords();
        }
    }
}
