/*
 * Request to change alliance settings: type, motd and moto under keys 1 to 3. Each field is
 * optional on the wire and is left out when it equals its default. A reader that sees no key for a
 * field keeps Open or an empty string.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpdateAllianceSettings : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue(com.torvinex.wolf.model.AllianceTO.AllianceType.Open)]
		public com.torvinex.wolf.model.AllianceTO.AllianceType type = com.torvinex.wolf.model.AllianceTO.AllianceType.Open;

		[global::System.ComponentModel.DefaultValue("")]
		public string motd = string.Empty;

		[global::System.ComponentModel.DefaultValue("")]
		public string moto = string.Empty;

		public ReqUpdateAllianceSettings() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					type = (com.torvinex.wolf.model.AllianceTO.AllianceType)_input.ReadUint();
					break;
				case 2:
					motd = _input.ReadString();
					break;
				case 3:
					moto = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			// Open is the default. For example, an Open alliance writes nothing under key 1, and
			// the field initializer restores it as Open on read.
			if(type != com.torvinex.wolf.model.AllianceTO.AllianceType.Open) {
				_output.Write(1, (uint)type);
			}
			if(!string.IsNullOrEmpty(motd)) {
				_output.Write(2, motd);
			}
			if(!string.IsNullOrEmpty(moto)) {
				_output.Write(3, moto);
			}
		}
	}
}
#pragma warning restore 109
