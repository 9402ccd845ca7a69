/*
 * Names the troop occupying a single workshop slot. An empty troopId is left out of the output and
 * reads back as the empty-string initializer.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class WorkshopSlotTO : ProtoItem {

		[DefaultValue("")]
		public string troopId = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: troopId = _input.ReadString(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(!string.IsNullOrEmpty(this.troopId)) { _output.Write(1, this.troopId); }
		}
	}
}
