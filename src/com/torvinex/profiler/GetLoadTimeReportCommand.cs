/*
 * Command that answers at once with the tab-separated load-time report, header row first and
 * totals last, passed straight to the response callback.
 */
using System;

namespace com.torvinex.profiler
{
    public class GetLoadTimeReportCommand : com.torvinex.apelink.ApeLinkCommandNoInput<string>
    {
        public override string GetID()
        {
            return "LoadTimes/GetReport";
        }

        protected override void Execute(Action<string> onResponse)
        {
            onResponse(LoadTimeProfiler.GetLoadTimesReport(true));
        }
    }
}
