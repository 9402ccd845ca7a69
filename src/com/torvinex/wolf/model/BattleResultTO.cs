/*
 * Carries the record of one battle between an attacker and a defender, and converts it to and from
 * a keyed binary stream through the raksha ProtoItem overrides. ReadKey assigns one field for each
 * numeric key it recognizes and skips the rest. Write emits the same key numbers for every field
 * that differs from its initializer value. The two methods must stay paired key for key: a field
 * written under one number but read under another would be skipped or assigned to the wrong field
 * on the next read.
 */
using System.ComponentModel;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class BattleResultTO : ProtoItem
	{
		/// <summary>
		/// Called with the numeric key of one stored field; the switch assigns the matching field
		/// and returns. Keys with no case, including the gaps at 10, 17 to 19, 26, 27 and 32, fall
		/// to Skip, so their value is passed over. If the same key arrives twice, the later read
		/// overwrites the earlier one.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				battleId = _input.ReadString();
				return;
			case 2:
				timestamp = _input.ReadUlong();
				return;
			case 3:
				defenderClide = _input.ReadString();
				return;
			case 4:
				defenderName = _input.ReadString();
				return;
			case 5:
				snapshotTimestamp = _input.ReadLong();
				return;
			case 6:
				// Nested objects are read by type and cast back, so the cast relies on ReadObject
				// returning an instance of the requested type.
				replay = (BattleReplayTO)_input.ReadObject(typeof(BattleReplayTO));
				return;
			case 7:
				attackerClide = _input.ReadString();
				return;
			case 8:
				attackerName = _input.ReadString();
				return;
			case 9:
				attackerWon = _input.ReadBool();
				return;
			case 11:
				raidable = (RaidableTO)_input.ReadObject(typeof(RaidableTO));
				return;
			case 12:
				reconciled = _input.ReadBool();
				return;
			case 13:
				defenderHonourChange = _input.ReadInt();
				return;
			case 14:
				destruction = _input.ReadInt();
				return;
			case 15:
				attackerHonourChange = _input.ReadInt();
				return;
			case 16:
				// The array read here replaces the field outright, so any elements the instance
				// held before reading are not merged with the new ones.
				troopsExperienceEarned = (TroopExperienceEarnedTO[])_input.ReadObjects(typeof(TroopExperienceEarnedTO));
				return;
			case 20:
				defenderPerkIds = _input.ReadStrings();
				return;
			case 21:
				attackerPerkIds = _input.ReadStrings();
				return;
			case 22:
				contestNodeId = _input.ReadString();
				return;
			case 23:
				attackerAlliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
				return;
			case 24:
				defenderAlliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
				return;
			case 25:
				campaignId = _input.ReadString();
				return;
			case 28:
				campaignGroupId = _input.ReadString();
				return;
			case 29:
				campaignNodeId = _input.ReadString();
				return;
			case 30:
				castleDestruction = _input.ReadFloat();
				return;
			case 31:
				battleStage = _input.ReadInt();
				return;
			case 33:
				debugInfo = _input.ReadString();
				return;
			case 34:
				finished = _input.ReadBool();
				return;
			case 35:
				// The stored unsigned number is cast straight to BattleType. C# does not check
				// enum casts, so a number with no named member is kept as an unnamed value rather
				// than rejected.
				type = (BattleType)_input.ReadUint();
				return;
			case 36:
				chestWon = _input.ReadString();
				return;
			case 37:
				battleZoneId = _input.ReadString();
				return;
			case 38:
				raided = (RaidedTO)_input.ReadObject(typeof(RaidedTO));
				return;
			case 39:
				attackerFaction = _input.ReadString();
				return;
			case 40:
				defenderFaction = _input.ReadString();
				return;
			case 41:
				troopLastUsedTimes = (TroopUseTimeTO[])_input.ReadObjects(typeof(TroopUseTimeTO));
				return;
			case 42:
				beforeEventPointsBalance = _input.ReadInt();
				return;
			case 43:
				afterEventPointsBalance = _input.ReadInt();
				return;
			case 44:
				deltaEventPoints = _input.ReadInt();
				return;
			case 45:
				attackerAvEContribution = _input.ReadInt();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public BattleResultTO()
		{
		}

		/// <summary>
		/// Writes each field under the same key ReadKey uses, skipping values equal to the field
		/// initializers: null or empty strings, zero numbers, false booleans, null objects and
		/// arrays, and the BTPvP type. Skipped fields come back as those initializer values when a
		/// freshly constructed instance is read. For example, a null battleId writes nothing under
		/// key 1 and is read back as an empty string.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.battleId))
			{
				_output.Write(1u, this.battleId);
			}
			if (this.timestamp != 0uL)
			{
				_output.Write(2u, this.timestamp);
			}
			if (!string.IsNullOrEmpty(this.defenderClide))
			{
				_output.Write(3u, this.defenderClide);
			}
			if (!string.IsNullOrEmpty(this.defenderName))
			{
				_output.Write(4u, this.defenderName);
			}
			if (this.snapshotTimestamp != 0L)
			{
				_output.Write(5u, this.snapshotTimestamp);
			}
			if (this.replay != null)
			{
				_output.Write(6u, this.replay);
			}
			if (!string.IsNullOrEmpty(this.attackerClide))
			{
				_output.Write(7u, this.attackerClide);
			}
			if (!string.IsNullOrEmpty(this.attackerName))
			{
				_output.Write(8u, this.attackerName);
			}
			// Booleans are written only when true; false is the initializer, and it is what a
			// reader keeps when key 9 is missing.
			if (this.attackerWon)
			{
				_output.Write(9u, this.attackerWon);
			}
			if (this.raidable != null)
			{
				_output.Write(11u, this.raidable);
			}
			if (this.reconciled)
			{
				_output.Write(12u, this.reconciled);
			}
			if (this.defenderHonourChange != 0)
			{
				_output.Write(13u, this.defenderHonourChange);
			}
			if (this.destruction != 0)
			{
				_output.Write(14u, this.destruction);
			}
			if (this.attackerHonourChange != 0)
			{
				_output.Write(15u, this.attackerHonourChange);
			}
			if (this.troopsExperienceEarned != null)
			{
				_output.Write(16u, this.troopsExperienceEarned);
			}
			// Both perk id arrays go to Write on every call, whatever they hold, while the other
			// arrays in this method are checked for null first.
			_output.Write(20u, this.defenderPerkIds);
			_output.Write(21u, this.attackerPerkIds);
			if (!string.IsNullOrEmpty(this.contestNodeId))
			{
				_output.Write(22u, this.contestNodeId);
			}
			if (this.attackerAlliance != null)
			{
				_output.Write(23u, this.attackerAlliance);
			}
			if (this.defenderAlliance != null)
			{
				_output.Write(24u, this.defenderAlliance);
			}
			if (!string.IsNullOrEmpty(this.campaignId))
			{
				_output.Write(25u, this.campaignId);
			}
			if (!string.IsNullOrEmpty(this.campaignGroupId))
			{
				_output.Write(28u, this.campaignGroupId);
			}
			if (!string.IsNullOrEmpty(this.campaignNodeId))
			{
				_output.Write(29u, this.campaignNodeId);
			}
			// Exact comparison with 0f means 0f and -0f are omitted, and any other value, however
			// small, is written.
			if (this.castleDestruction != 0f)
			{
				_output.Write(30u, this.castleDestruction);
			}
			if (this.battleStage != 0)
			{
				_output.Write(31u, this.battleStage);
			}
			if (!string.IsNullOrEmpty(this.debugInfo))
			{
				_output.Write(33u, this.debugInfo);
			}
			if (this.finished)
			{
				_output.Write(34u, this.finished);
			}
			// BTPvP is the field's initializer, so it is left out, and a reader that finds no key
			// 35 keeps BTPvP.
			if (this.type != BattleType.BTPvP)
			{
				_output.Write(35u, (uint)this.type);
			}
			if (!string.IsNullOrEmpty(this.chestWon))
			{
				_output.Write(36u, this.chestWon);
			}
			if (!string.IsNullOrEmpty(this.battleZoneId))
			{
				_output.Write(37u, this.battleZoneId);
			}
			if (this.raided != null)
			{
				_output.Write(38u, this.raided);
			}
			if (!string.IsNullOrEmpty(this.attackerFaction))
			{
				_output.Write(39u, this.attackerFaction);
			}
			if (!string.IsNullOrEmpty(this.defenderFaction))
			{
				_output.Write(40u, this.defenderFaction);
			}
			if (this.troopLastUsedTimes != null)
			{
				_output.Write(41u, this.troopLastUsedTimes);
			}
			if (this.beforeEventPointsBalance != 0)
			{
				_output.Write(42u, this.beforeEventPointsBalance);
			}
			if (this.afterEventPointsBalance != 0)
			{
				_output.Write(43u, this.afterEventPointsBalance);
			}
			if (this.deltaEventPoints != 0)
			{
				_output.Write(44u, this.deltaEventPoints);
			}
			if (this.attackerAvEContribution != 0)
			{
				_output.Write(45u, this.attackerAvEContribution);
			}
		}

		[DefaultValue(0f)]
		public ulong timestamp = 0uL;

		[DefaultValue(0L)]
		public long snapshotTimestamp = 0L;

		[DefaultValue(null)]
		public BattleReplayTO replay = null;

		[DefaultValue(false)]
		public bool attackerWon = false;

		[DefaultValue(null)]
		public RaidableTO raidable = null;

		[DefaultValue(false)]
		public bool reconciled = false;

		[DefaultValue(0)]
		public int defenderHonourChange = 0;

		[DefaultValue(0)]
		public int destruction = 0;

		[DefaultValue(0)]
		public int attackerHonourChange = 0;

		[DefaultValue(null)]
		public AllianceTO attackerAlliance = null;

		[DefaultValue(null)]
		public AllianceTO defenderAlliance = null;

		[DefaultValue(0f)]
		public float castleDestruction = 0f;

		[DefaultValue(0)]
		public int battleStage = 0;

		[DefaultValue(false)]
		public bool finished = false;

		[DefaultValue(null)]
		public RaidedTO raided = null;

		[DefaultValue(0)]
		public int beforeEventPointsBalance = 0;

		[DefaultValue(0)]
		public int afterEventPointsBalance = 0;

		[DefaultValue(0)]
		public int deltaEventPoints = 0;

		[DefaultValue(0)]
		public int attackerAvEContribution = 0;

		/// <summary>
		/// DefaultValue only records a default as metadata. The actual starting value comes from
		/// the initializer, and Write's emptiness checks compare against that value.
		/// </summary>
		[DefaultValue("")]
		public string battleId = string.Empty;

		[DefaultValue("")]
		public string defenderClide = string.Empty;

		[DefaultValue("")]
		public string defenderName = string.Empty;

		[DefaultValue("")]
		public string attackerClide = string.Empty;

		[DefaultValue("")]
		public string attackerName = string.Empty;

		/// <summary>
		/// Arrays start empty rather than null, so on a new instance the null check in Write passes
		/// and the empty array is still handed to Write.
		/// </summary>
		public TroopExperienceEarnedTO[] troopsExperienceEarned = new TroopExperienceEarnedTO[0];

		public string[] defenderPerkIds = new string[0];

		public string[] attackerPerkIds = new string[0];

		[DefaultValue("")]
		public string contestNodeId = string.Empty;

		[DefaultValue("")]
		public string campaignId = string.Empty;

		[DefaultValue("")]
		public string campaignGroupId = string.Empty;

		[DefaultValue("")]
		public string campaignNodeId = string.Empty;

		[DefaultValue("")]
		public string debugInfo = string.Empty;

		/// <summary>
		/// BTPvP is the value assumed whenever key 35 is absent from the stream.
		/// </summary>
		[DefaultValue(BattleType.BTPvP)]
		public BattleType type = BattleType.BTPvP;

		[DefaultValue("")]
		public string chestWon = string.Empty;

		[DefaultValue("")]
		public string battleZoneId = string.Empty;

		[DefaultValue("")]
		public string attackerFaction = string.Empty;

		[DefaultValue("")]
		public string defenderFaction = string.Empty;

		public TroopUseTimeTO[] troopLastUsedTimes = new TroopUseTimeTO[0];
	}
}
