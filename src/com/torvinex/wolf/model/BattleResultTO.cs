using System.ComponentModel;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	/// <summary>
	/// Result of one battle. Each field has a fixed numeric tag; Write leaves out any field still
	/// at its initial value, and a reader that does not see a tag keeps that initial value, so a
	/// record survives a round trip unchanged.
	/// </summary>
	public class BattleResultTO : ProtoItem
	{
		/// <summary>
		/// Called once per tag found in the input. Tags 10, 17–19, 26, 27 and 32 are not read here
		/// and fall to the default branch. A tag number must never be given to a different field,
		/// or older data would be read into the wrong member.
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
				// The enum travels as its unsigned integer value. A value with no named member
				// still casts without error, so code reading this field should allow for it.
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
			// Unknown tags are skipped rather than rejected, so input from a sender with extra
			// fields still decodes.
			default:
				_input.Skip();
				return;
			}
		}

		public BattleResultTO()
		{
		}

		/// <summary>
		/// Every conditional write here tests the same default the field is initialised with.
		/// Change a default in one place and you must change it in the other, or a value equal to
		/// the new default will be dropped on write.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			bool flag = !string.IsNullOrEmpty(this.battleId);
			if (flag)
			{
				_output.Write(1u, this.battleId);
			}
			// Zero is the initial value, so a timestamp of 0 is never sent and the reader leaves
			// it at 0 anyway.
			bool flag2 = this.timestamp != 0uL;
			if (flag2)
			{
				_output.Write(2u, this.timestamp);
			}
			bool flag3 = !string.IsNullOrEmpty(this.defenderClide);
			if (flag3)
			{
				_output.Write(3u, this.defenderClide);
			}
			bool flag4 = !string.IsNullOrEmpty(this.defenderName);
			if (flag4)
			{
				_output.Write(4u, this.defenderName);
			}
			bool flag5 = this.snapshotTimestamp != 0L;
			if (flag5)
			{
				_output.Write(5u, this.snapshotTimestamp);
			}
			bool flag6 = this.replay != null;
			if (flag6)
			{
				_output.Write(6u, this.replay);
			}
			bool flag7 = !string.IsNullOrEmpty(this.attackerClide);
			if (flag7)
			{
				_output.Write(7u, this.attackerClide);
			}
			bool flag8 = !string.IsNullOrEmpty(this.attackerName);
			if (flag8)
			{
				_output.Write(8u, this.attackerName);
			}
			// Only true is written; false is the initial value and needs no tag.
			bool flag9 = this.attackerWon;
			if (flag9)
			{
				_output.Write(9u, this.attackerWon);
			}
			bool flag10 = this.raidable != null;
			if (flag10)
			{
				_output.Write(11u, this.raidable);
			}
			bool flag11 = this.reconciled;
			if (flag11)
			{
				_output.Write(12u, this.reconciled);
			}
			bool flag12 = this.defenderHonourChange != 0;
			if (flag12)
			{
				_output.Write(13u, this.defenderHonourChange);
			}
			bool flag13 = this.destruction != 0;
			if (flag13)
			{
				_output.Write(14u, this.destruction);
			}
			bool flag14 = this.attackerHonourChange != 0;
			if (flag14)
			{
				_output.Write(15u, this.attackerHonourChange);
			}
			// Arrays are skipped only when null. An empty array still gets its tag.
			bool flag15 = this.troopsExperienceEarned != null;
			if (flag15)
			{
				_output.Write(16u, this.troopsExperienceEarned);
			}
			// Both perk arrays are written with no null or empty check, unlike the other arrays in
			// this record.
			_output.Write(20u, this.defenderPerkIds);
			_output.Write(21u, this.attackerPerkIds);
			bool flag16 = !string.IsNullOrEmpty(this.contestNodeId);
			if (flag16)
			{
				_output.Write(22u, this.contestNodeId);
			}
			bool flag17 = this.attackerAlliance != null;
			if (flag17)
			{
				_output.Write(23u, this.attackerAlliance);
			}
			bool flag18 = this.defenderAlliance != null;
			if (flag18)
			{
				_output.Write(24u, this.defenderAlliance);
			}
			bool flag19 = !string.IsNullOrEmpty(this.campaignId);
			if (flag19)
			{
				_output.Write(25u, this.campaignId);
			}
			bool flag20 = !string.IsNullOrEmpty(this.campaignGroupId);
			if (flag20)
			{
				_output.Write(28u, this.campaignGroupId);
			}
			bool flag21 = !string.IsNullOrEmpty(this.campaignNodeId);
			if (flag21)
			{
				_output.Write(29u, this.campaignNodeId);
			}
			// The test is exact float equality with zero, so a tiny nonzero value is still sent.
			bool flag22 = this.castleDestruction != 0f;
			if (flag22)
			{
				_output.Write(30u, this.castleDestruction);
			}
			bool flag23 = this.battleStage != 0;
			if (flag23)
			{
				_output.Write(31u, this.battleStage);
			}
			bool flag24 = !string.IsNullOrEmpty(this.debugInfo);
			if (flag24)
			{
				_output.Write(33u, this.debugInfo);
			}
			bool flag25 = this.finished;
			if (flag25)
			{
				_output.Write(34u, this.finished);
			}
			// BTPvP is the initial value, so only the other battle types are sent.
			bool flag26 = this.type != BattleType.BTPvP;
			if (flag26)
			{
				_output.Write(35u, (uint)this.type);
			}
			bool flag27 = !string.IsNullOrEmpty(this.chestWon);
			if (flag27)
			{
				_output.Write(36u, this.chestWon);
			}
			bool flag28 = !string.IsNullOrEmpty(this.battleZoneId);
			if (flag28)
			{
				_output.Write(37u, this.battleZoneId);
			}
			bool flag29 = this.raided != null;
			if (flag29)
			{
				_output.Write(38u, this.raided);
			}
			bool flag30 = !string.IsNullOrEmpty(this.attackerFaction);
			if (flag30)
			{
				_output.Write(39u, this.attackerFaction);
			}
			bool flag31 = !string.IsNullOrEmpty(this.defenderFaction);
			if (flag31)
			{
				_output.Write(40u, this.defenderFaction);
			}
			bool flag32 = this.troopLastUsedTimes != null;
			if (flag32)
			{
				_output.Write(41u, this.troopLastUsedTimes);
			}
			bool flag33 = this.beforeEventPointsBalance != 0;
			if (flag33)
			{
				_output.Write(42u, this.beforeEventPointsBalance);
			}
			bool flag34 = this.afterEventPointsBalance != 0;
			if (flag34)
			{
				_output.Write(43u, this.afterEventPointsBalance);
			}
			bool flag35 = this.deltaEventPoints != 0;
			if (flag35)
			{
				_output.Write(44u, this.deltaEventPoints);
			}
			bool flag36 = this.attackerAvEContribution != 0;
			if (flag36)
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
		/// Arrays start empty rather than null, so code reading them after a decode can loop over
		/// them without a null check when the tag is absent.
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
