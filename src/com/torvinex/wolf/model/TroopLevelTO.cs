/*
 * Holds one troop's saved progress record and converts it to and from a keyed binary stream
 * through the ProtoItem ReadKey and Write hooks. Reading assigns each recognised key to its field,
 * so keys missing from the stream leave the field initializers in place. Writing omits every field
 * that equals its declared default, so those fields read back to the same values.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class TroopLevelTO : ProtoItem {

		[DefaultValue(0L)]
		public long unlockedTime;

		public string troopId = string.Empty;

		[DefaultValue(0L)]
		public long upgradeStageStartTime;

		[DefaultValue(0)]
		public int spark;

		[DefaultValue(0)]
		public int xp;

		[DefaultValue(0)]
		public int assignedBuildingId;

		[DefaultValue("")]
		public string assignedMissionId = string.Empty;

		[DefaultValue(0)]
		public int sparkChunkCount;

		[DefaultValue(1)]
		public int techniqueLevel = 1;

		[DefaultValue(0)]
		public int techniqueXp;

		[DefaultValue(0)]
		public int techniqueStep;

		[DefaultValue(0L)]
		public long lastUsedTime;

		/// <summary>
		/// Dispatches on the field key. Keys 1, 2 and 5, and any key above 15, are passed to Skip
		/// instead of being assigned.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 3: troopId = _input.ReadString(); break;
			case 4: unlockedTime = _input.ReadLong(); break;
			case 6: upgradeStageStartTime = _input.ReadLong(); break;
			case 7: spark = _input.ReadInt(); break;
			case 8: xp = _input.ReadInt(); break;
			case 9: assignedBuildingId = _input.ReadInt(); break;
			case 10: assignedMissionId = _input.ReadString(); break;
			case 11: sparkChunkCount = _input.ReadInt(); break;
			case 12: techniqueLevel = _input.ReadInt(); break;
			case 13: techniqueXp = _input.ReadInt(); break;
			case 14: techniqueStep = _input.ReadInt(); break;
			case 15: lastUsedTime = _input.ReadLong(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// troopId is the only field written without a check, so even an empty id produces key
			// 3.
			_output.Write(3, this.troopId);
			if(this.unlockedTime != 0L) { _output.Write(4, this.unlockedTime); }
			if(this.upgradeStageStartTime != 0L) { _output.Write(6, this.upgradeStageStartTime); }
			if(this.spark != 0) { _output.Write(7, this.spark); }
			if(this.xp != 0) { _output.Write(8, this.xp); }
			if(this.assignedBuildingId != 0) { _output.Write(9, this.assignedBuildingId); }
			if(!string.IsNullOrEmpty(this.assignedMissionId)) { _output.Write(10, this.assignedMissionId); }
			if(this.sparkChunkCount != 0) { _output.Write(11, this.sparkChunkCount); }
			// techniqueLevel defaults to 1, not 0, so the omission test compares against 1. A
			// level of 1 is left out and the reader gets 1 back from the initializer, while a
			// level of 0 is written explicitly.
			if(this.techniqueLevel != 1) { _output.Write(12, this.techniqueLevel); }
			if(this.techniqueXp != 0) { _output.Write(13, this.techniqueXp); }
			if(this.techniqueStep != 0) { _output.Write(14, this.techniqueStep); }
			if(this.lastUsedTime != 0L) { _output.Write(15, this.lastUsedTime); }
		}
	}
}
