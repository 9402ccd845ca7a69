using System;
using UnityEngine;
using com.torvinex.apelink;

namespace com.torvinex.profiler {
	public class StartPerformanceTestCommand : ApeLinkCommand<StartPerformanceTestCommand.Input, bool> {

		public override string GetID () {
			return "StartPerformanceTest";
		}

		/**
		 * @param username: The developer's username
		 * @param environment: The resource environment where the client is connected to.
		 * 	If unspecified, the game client will open up a list to prompt for user input.
		 * @param configuration: The resource configuration for this client. If unspecified,
		 *  game client will open up a list to prompt for user input.
		 **/
		protected override void Execute (Input input, Action<bool> callback) {
			// If a test is already running, Run returns it and these fields are overwritten on it.
			// For a new tester they are set before its Start coroutine runs.
			var performance = com.torvinex.profiler.SAAppPerformanceTester.Run();
			performance.Username = input.Username;
			performance.Environment = input.Environment;
			performance.Configuration = input.Configuration;
			// Remote runs report only to the log and show no overlay.
			performance.SendEmailReport = false;
			performance.ShowGUI = false;
			// Reports success without waiting for the test to finish.
			callback(true);
		}

		[Serializable]
		public class Input {
			public String Username;
			public String Environment;
			public String Configuration;
		}

	}
}
