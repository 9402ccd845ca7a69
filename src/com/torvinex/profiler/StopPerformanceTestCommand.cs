/*
 * Command "StopPerformanceTest" calls SAAppPerformanceTester.Stop and then reports true, even when
 * no test was running.
 */
using System;
using UnityEngine;
using com.torvinex.apelink;

namespace com.torvinex.profiler {
	public class StopPerformanceTestCommand : ApeLinkCommandNoInput<bool> {

		public override string GetID () {
			return "StopPerformanceTest";
		}

		protected override void Execute (Action<bool> callback) {
			com.torvinex.profiler.SAAppPerformanceTester.Stop();
			callback(true);
		}

	}
}
