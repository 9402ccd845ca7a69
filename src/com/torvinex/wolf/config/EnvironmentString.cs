/*
 * Holds a string value with the same environment, buildEnv, platform and envGroup tags as the
 * other environment records. Every string field is skipped in Write when null or empty, and
 * platform is skipped when it is UnknownPlatform, so a missing key always reads back as the
 * initializer.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EnvironmentString : raksha.RakshaItem {
		
		[DefaultValue("")]
		public string environment = string.Empty;
		
		[DefaultValue("")]
		public string value = string.Empty;
		
		[DefaultValue("")]
		public string buildEnv = string.Empty;
		
		[DefaultValue(DevicePlatform.UnknownPlatform)]
		public DevicePlatform platform = DevicePlatform.UnknownPlatform;
		
		[DefaultValue("")]
		public string envGroup = string.Empty;
		
		public EnvironmentString() {}
		public EnvironmentString(RakshaRoot root) : base(root) {}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: environment = _input.ReadString(); break;
				case 2: value = _input.ReadString(); break;
				case 3: buildEnv = _input.ReadString(); break;
				case 4: platform = (DevicePlatform)_input.ReadUint(); break;
				case 5: envGroup = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(environment)) _output.Write(1, environment);
			// Because of the IsNullOrEmpty test, a null value and an empty value both go unwritten
			// and both read back as string.Empty.
			if (!string.IsNullOrEmpty(value)) _output.Write(2, value);
			if (!string.IsNullOrEmpty(buildEnv)) _output.Write(3, buildEnv);
			// The platform is sent as a uint; the matching ReadUint in ReadKey casts it back.
			if (platform != DevicePlatform.UnknownPlatform) _output.Write(4, (uint)platform);
			if (!string.IsNullOrEmpty(envGroup)) _output.Write(5, envGroup);
		}
		
	}
	
}
