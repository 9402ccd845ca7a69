/*
 * Groups one side of a war: its nodes, each member's progress, optional alliance data, a score and
 * a forfeit flag. Key 1 is not read and is passed to Skip.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class WarProgressItemTO : ProtoItem {

		public WarNodeTO[] nodes = new WarNodeTO[0];

		public WarPlayerProgressTO[] playerProgress = new WarPlayerProgressTO[0];

		[DefaultValue(null)]
		public AllianceTO alliance;

		/// <summary>
		/// points has no DefaultValue attribute, and Write emits it unconditionally, so a score of
		/// 0 is still present in the output.
		/// </summary>
		public int points;

		[DefaultValue(0L)]
		public long lastScoreChangeTS;

		[DefaultValue(false)]
		public bool forfeited;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 2: nodes = (WarNodeTO[])_input.ReadObjects(typeof(WarNodeTO)); break;
			case 3: playerProgress = (WarPlayerProgressTO[])_input.ReadObjects(typeof(WarPlayerProgressTO)); break;
			case 4: alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO)); break;
			case 5: points = _input.ReadInt(); break;
			case 6: lastScoreChangeTS = _input.ReadLong(); break;
			case 7: forfeited = _input.ReadBool(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(this.nodes != null) { _output.Write(2, this.nodes); }
			if(this.playerProgress != null) { _output.Write(3, this.playerProgress); }
			if (this.alliance != null) { _output.Write(4, this.alliance); }
			_output.Write(5, this.points);
			if(this.lastScoreChangeTS != 0L) { _output.Write(6, this.lastScoreChangeTS); }
			// forfeited is written only when true. A false value is omitted and reads back as
			// false from the field default.
			if(this.forfeited) { _output.Write(7, this.forfeited); }
		}
	}
}
