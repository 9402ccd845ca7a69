/*
 * Holds an int count of seconds with the same environment, buildEnv, platform and envGroup tags as
 * the other environment records. The wire layout matches EnvironmentInt key for key. Write drops
 * empty strings, zero and UnknownPlatform, and ReadKey ignores keys it does not know.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EnvironmentSeconds : raksha.RakshaItem {
		
		[DefaultValue("")]
		public string environment = string.Empty;
		
		[DefaultValue(0)]
		public int value = 0;
		
		[DefaultValue("")]
		public string buildEnv = string.Empty;
		
		[DefaultValue(DevicePlatform.UnknownPlatform)]
		public DevicePlatform platform = DevicePlatform.UnknownPlatform;
		
		[DefaultValue("")]
		public string envGroup = string.Empty;
		
		public EnvironmentSeconds() {}
		public EnvironmentSeconds(RakshaRoot root) : base(root) {}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: environment = _input.ReadString(); break;
				// The value is a plain int read with ReadIntZ. Nothing in this type converts it to
				// a time span or bounds it, so a negative number passes through unchanged.
				case 2: value = _input.ReadIntZ(); break;
				case 3: buildEnv = _input.ReadString(); break;
				case 4: platform = (DevicePlatform)_input.ReadUint(); break;
				case 5: envGroup = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(environment)) _output.Write(1, environment);
			if (value != 0) _output.WriteZ(2, value);
			if (!string.IsNullOrEmpty(buildEnv)) _output.Write(3, buildEnv);
			if (platform != DevicePlatform.UnknownPlatform) _output.Write(4, (uint)platform);
			if (!string.IsNullOrEmpty(envGroup)) _output.Write(5, envGroup);
		}
		
	}
	
}
