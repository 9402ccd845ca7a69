/*
 * Summarises one player's standing in a war: a per-node progress list, win, loss, point, morale
 * and strike counters, name, role and an optional flag. Each value maps to keys 1 through 10 in
 * declaration order. Write omits every value at its default, so a freshly constructed instance
 * writes only the empty progress array.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class WarPlayerProgressTO : ProtoItem {

		[DefaultValue("")]
		public string clide = string.Empty;

		public WarNodeProgressTO[] progress = new WarNodeProgressTO[0];

		[DefaultValue(0)]
		public int wins;

		[DefaultValue(0)]
		public int losses;

		[DefaultValue(0)]
		public int points;

		[DefaultValue(0)]
		public int morale;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string role = string.Empty;

		[DefaultValue(null)]
		public PersonalFlag flag;

		[DefaultValue(0)]
		public int strikes;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: clide = _input.ReadString(); break;
			// The node progress list nests WarNodeProgressTO records, and each of those writes its
			// own node id and state unconditionally.
			case 2: progress = (WarNodeProgressTO[])_input.ReadObjects(typeof(WarNodeProgressTO)); break;
			case 3: wins = _input.ReadInt(); break;
			case 4: losses = _input.ReadInt(); break;
			case 5: points = _input.ReadInt(); break;
			case 6: morale = _input.ReadInt(); break;
			case 7: name = _input.ReadString(); break;
			case 8: role = _input.ReadString(); break;
			// flag stays null when key 9 is absent, and the null check in Write then keeps it out
			// of the output.
			case 9: flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag)); break;
			case 10: strikes = _input.ReadInt(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(!string.IsNullOrEmpty(this.clide)) { _output.Write(1, this.clide); }
			if(this.progress != null) { _output.Write(2, this.progress); }
			if(this.wins != 0) { _output.Write(3, this.wins); }
			if(this.losses != 0) { _output.Write(4, this.losses); }
			if(this.points != 0) { _output.Write(5, this.points); }
			if(this.morale != 0) { _output.Write(6, this.morale); }
			if(!string.IsNullOrEmpty(this.name)) { _output.Write(7, this.name); }
			if(!string.IsNullOrEmpty(this.role)) { _output.Write(8, this.role); }
			if (this.flag != null) { _output.Write(9, this.flag); }
			if(this.strikes != 0) { _output.Write(10, this.strikes); }
		}
	}
}
