/*
 * Gathers bundles, points events and debug messages with a version and a publish time, and maps
 * them to keys 1 to 5 for reading and writing. GetVersion and SetVersion expose only the version
 * string, while publishTimestamp is read and written like any other field.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Live operations data published apart from the game config: time-limited bundles, points events
	/// and debug messages. A newer publishTimestamp replaces an older config.
	/// </summary>
	public class LiveConfig : RakshaDatabase {
		[DefaultValue("")]
		public string version = string.Empty;
		[DefaultValue(0uL)]
		public ulong publishTimestamp;
		public TimeLimitedBundle[] timeLimitedBundles = new TimeLimitedBundle[0];
		public PointsEvent[] pointsEvents = new PointsEvent[0];
		public DebugMessage[] debugMessages = new DebugMessage[0];

		public LiveConfig() : base() {
		}

		public LiveConfig(RakshaRoot root) : base(root) {
		}

		public override string GetVersion() {
			return version;
		}

		public override void SetVersion(string ver) {
			version = ver;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: version = _input.ReadString(); break;
				case 2: publishTimestamp = _input.ReadUlong(); break;
				// Each array key replaces the whole array with what was read rather than merging
				// it with the current one.
				case 3: timeLimitedBundles = (TimeLimitedBundle[])_input.ReadObjects(typeof(TimeLimitedBundle)); break;
				case 4: pointsEvents = (PointsEvent[])_input.ReadObjects(typeof(PointsEvent)); break;
				case 5: debugMessages = (DebugMessage[])_input.ReadObjects(typeof(DebugMessage)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(version)) _output.Write(1, version);
			if (publishTimestamp != 0) _output.Write(2, publishTimestamp);
			// Arrays are written only when non-null, and the empty arrays from the initializers
			// still pass this check.
			if (timeLimitedBundles != null) _output.Write(3, timeLimitedBundles);
			if (pointsEvents != null) _output.Write(4, pointsEvents);
			if (debugMessages != null) _output.Write(5, debugMessages);
		}
	}
}
