/*
 * Login request message, read and written field by field with numbered tags through raksha's
 * ProtoInput and ProtoOutput. Tags 1 to 9 hold the lookup type, the key and the string details,
 * and tag 10 holds the createIfNotExist flag; tag 3 is not used.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.rpc.userservice {
	public class ReqLogin : ProtoItem {
		[DefaultValue(LookupKeyType.UnknownLookupKey)]
		public LookupKeyType type;
		public string key = string.Empty;
		[DefaultValue(false)]
		public bool createIfNotExist = false;
		[DefaultValue("")]
		public string code = string.Empty;
		[DefaultValue("")]
		public string cinta = string.Empty;
		[DefaultValue("")]
		public string deviceModel = string.Empty;
		[DefaultValue("")]
		public string deviceName = string.Empty;
		[DefaultValue("")]
		public string os = string.Empty;
		[DefaultValue("")]
		public string name = string.Empty;

		public ReqLogin() {
		}

		/// <summary>
		/// Called once per decoded field; unknown tags are skipped, so messages with extra fields
		/// still decode.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.type = (LookupKeyType)_input.ReadUint();
					break;
            	case 2:
					this.key = _input.ReadString();
					break;
            	case 4:
					this.code = _input.ReadString();
					break;
            	case 5:
					this.cinta = _input.ReadString();
					break;
            	case 6:
					this.deviceModel = _input.ReadString();
					break;
            	case 7:
					this.deviceName = _input.ReadString();
					break;
            	case 8:
					this.os = _input.ReadString();
					break;
            	case 9:
					this.name = _input.ReadString();
					break;
            	case 10:
					this.createIfNotExist = _input.ReadBool();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// Fields at their default are left out so that a reader keeps its own defaults: a zero
			// type, empty strings and false are not written.
			if ((int)type != 0) {
				_output.Write(1U, (uint)type);
			}
			// key is the only field written unconditionally, even when it is empty.
			_output.Write(2U, key);
			if (!string.IsNullOrEmpty(code)) {
				_output.Write(4U, code);
			}
			if (!string.IsNullOrEmpty(cinta)) {
				_output.Write(5U, cinta);
			}
			if (!string.IsNullOrEmpty(deviceModel)) {
				_output.Write(6U, deviceModel);
			}
			if (!string.IsNullOrEmpty(deviceName)) {
				_output.Write(7U, deviceName);
			}
			if (!string.IsNullOrEmpty(os)) {
				_output.Write(8U, os);
			}
			if (!string.IsNullOrEmpty(name)) {
				_output.Write(9U, name);
			}
			// Only true is written; reading a message without tag 10 leaves the flag false.
			if (createIfNotExist) {
				_output.Write(10U, createIfNotExist);
			}
		}
	}
}
