/*
 * Holds one boolean value tagged with an environment, a build environment, a device platform and
 * an environment group, read and written by key. Every field is optional on the wire. Write leaves
 * out empty strings, a false value and DevicePlatform.UnknownPlatform, and ReadKey touches only
 * the fields whose key appears.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EnvironmentBool : raksha.RakshaItem {
		
		[DefaultValue("")]
		public string environment = string.Empty;
		
		[DefaultValue(false)]
		public bool value = false;
		
		[DefaultValue("")]
		public string buildEnv = string.Empty;
		
		[DefaultValue(DevicePlatform.UnknownPlatform)]
		public DevicePlatform platform = DevicePlatform.UnknownPlatform;
		
		[DefaultValue("")]
		public string envGroup = string.Empty;
		
		public EnvironmentBool() {}
		public EnvironmentBool(RakshaRoot root) : base(root) {}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: environment = _input.ReadString(); break;
				case 2: value = _input.ReadBool(); break;
				case 3: buildEnv = _input.ReadString(); break;
				// The platform travels as an unsigned int and is cast back to DevicePlatform. A C#
				// enum cast does not check that the number is a defined member.
				case 4: platform = (DevicePlatform)_input.ReadUint(); break;
				case 5: envGroup = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(environment)) _output.Write(1, environment);
			// A false value is never written, so a stored false and a missing key both read back
			// as false from the initializer.
			if (value) _output.Write(2, value);
			if (!string.IsNullOrEmpty(buildEnv)) _output.Write(3, buildEnv);
			if (platform != DevicePlatform.UnknownPlatform) _output.Write(4, (uint)platform);
			if (!string.IsNullOrEmpty(envGroup)) _output.Write(5, envGroup);
		}
		
	}
	
}
