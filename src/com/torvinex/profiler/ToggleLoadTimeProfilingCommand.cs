/*
 * Command that flips the persisted deep-profiling flag and replies "Enabled" or "Disabled", read
 * back after the write so the reply matches the stored state.
 */
using System;

namespace com.torvinex.profiler
{
    public class ToggleLoadTimeProfilingCommand : com.torvinex.apelink.ApeLinkCommandNoInput<string>
    {
        public override string GetID()
        {
            return "LoadTimes/Toggle";
        }

        protected override void Execute(Action<string> onResponse)
        {
            LoadTimeProfiler.DeepProfilingEnabled = !LoadTimeProfiler.DeepProfilingEnabled;
            onResponse(LoadTimeProfiler.DeepProfilingEnabled ? "Enabled" : "Disabled");
        }
    }
}
