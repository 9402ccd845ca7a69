/*
 * Describes one war node and the player data attached to it as a flat set of keyed fields. Reading
 * and writing use the same key numbers, with gaps at 6, 8 and 9 that the reader sends to Skip.
 * Every field except the perk id list is omitted when it holds its default.
 */
using System;
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class WarNodeTO : ProtoItem {

		[DefaultValue("")]
		public string nodeId = string.Empty;

		[DefaultValue("")]
		public string playerName = string.Empty;

		[DefaultValue("")]
		public string clide = string.Empty;

		[DefaultValue(0L)]
		public long snapshotTimestamp;

		[DefaultValue(0)]
		public int rewardPoints;

		[DefaultValue(0)]
		public int castleLevel;

		public String[] defenderPerkIds = new String[0];

		[DefaultValue("")]
		public string participantId = string.Empty;

		[DefaultValue("")]
		public string role = string.Empty;

		/// <summary>
		/// castleLevel arrives under key 12 even though it is declared before the perk ids. The key
		/// numbers, not the order of the fields, define the wire layout.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: nodeId = _input.ReadString(); break;
			case 2: playerName = _input.ReadString(); break;
			case 3: clide = _input.ReadString(); break;
			case 4: snapshotTimestamp = _input.ReadLong(); break;
			case 5: rewardPoints = _input.ReadInt(); break;
			// The perk id list is read as one string array, which replaces the empty initial
			// array.
			case 7: defenderPerkIds = _input.ReadStrings(); break;
			case 10: participantId = _input.ReadString(); break;
			case 11: role = _input.ReadString(); break;
			case 12: castleLevel = _input.ReadInt(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(!string.IsNullOrEmpty(this.nodeId)) { _output.Write(1, this.nodeId); }
			if(!string.IsNullOrEmpty(this.playerName)) { _output.Write(2, this.playerName); }
			if(!string.IsNullOrEmpty(this.clide)) { _output.Write(3, this.clide); }
			if(this.snapshotTimestamp != 0L) { _output.Write(4, this.snapshotTimestamp); }
			if(this.rewardPoints != 0) { _output.Write(5, this.rewardPoints); }
			// defenderPerkIds is written with no null or empty check, so key 7 is passed to the
			// writer even for an empty array.
			_output.Write(7, this.defenderPerkIds);
			if(!string.IsNullOrEmpty(this.participantId)) { _output.Write(10, this.participantId); }
			if(!string.IsNullOrEmpty(this.role)) { _output.Write(11, this.role); }
			if(this.castleLevel != 0) { _output.Write(12, this.castleLevel); }
		}
	}
}
