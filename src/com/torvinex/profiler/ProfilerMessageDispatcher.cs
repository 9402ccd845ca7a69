/*
 * Wraps a type name and optional payload in a ProfilerMessage, serializes it to JSON, and emits
 * that text as an empty Profiler sample's name.
 */
using System;
using UnityEngine;
using com.torvinex.apelink;
using JsonFx.Json;

namespace com.torvinex.profiler {
	[Serializable]
	public class ProfilerMessage {
		public string Type;
		public object Payload;
	}

	public static class ProfilerMessageDispatcher {

		public static void Dispatch(string type, object data = null) {
			ProfilerMessage message = new ProfilerMessage () {
				Type = type,
				Payload = data,
			};
			Profiler.BeginSample (JsonWriter.Serialize(message));
			Profiler.EndSample ();
		}

	}
}
