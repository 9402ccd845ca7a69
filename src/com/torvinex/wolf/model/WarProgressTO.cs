/*
 * Holds the war progress items for a contest together with the associated contest id. The items
 * array is written whenever it is non-null, and the contest id only when it is non-empty.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class WarProgressTO : ProtoItem {

		public WarProgressItemTO[] warProgressItems = new WarProgressItemTO[0];

		[DefaultValue("")]
		public string associatedContestId = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			// Reading key 1 assigns a new array, so a repeated key 1 replaces the earlier items
			// instead of adding to them.
			case 1: warProgressItems = (WarProgressItemTO[])_input.ReadObjects(typeof(WarProgressItemTO)); break;
			case 2: associatedContestId = _input.ReadString(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(this.warProgressItems != null) { _output.Write(1, this.warProgressItems); }
			if(!string.IsNullOrEmpty(this.associatedContestId)) { _output.Write(2, this.associatedContestId); }
		}
	}
}
