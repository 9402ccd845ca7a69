/*
 * Registers six commands (three for load-time profiling, three for performance tests) through the
 * callback passed to Load, and supplies no views of its own.
 */
namespace com.torvinex.profiler
{
	using com.torvinex.apelink;
	using System.Collections.Generic;

	public class ApeLinkProfilerModule : IApeLinkModule
	{
		public void Load(System.Action<IApeLinkCommand> registerCommand)
		{
			registerCommand(new GetLoadTimeReportCommand());
			registerCommand(new ClearLoadTimeReportCommand());
			registerCommand(new ToggleLoadTimeProfilingCommand());

			// Start/stop performance test methods
			registerCommand(new ListTestConfigurationsCommand());
			registerCommand(new StartPerformanceTestCommand());
			registerCommand(new StopPerformanceTestCommand());
		}

		public	System.Collections.Generic.IEnumerable<ApeLinkViewDescriptor> GetViews()
		{
			// No view descriptors are offered; the result is null, not an empty sequence.
			return null;
		}
	}
}
