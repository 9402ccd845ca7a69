using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Room of the spaceship that troop identities are assigned to.
	/// </summary>
	public class SpaceshipRoom : RakshaItem {
		public string id = string.Empty;

		public SpaceshipRoom() : base() {
		}

		public SpaceshipRoom(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
		}
	}
}
