namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure PlayerToAttackTO</summary>
	public class PlayerToAttackTO : des::ProtoItem
	{
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: battleId</summary>
		public string battleId = string.Empty;
		/// <summary>Defines the field player: 2</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.PlayerTO player;
		/// <summary>Defines the field raidable: 3</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.RaidableTO raidable;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: attackerPerkIds</summary>
		public string[] attackerPerkIds = new string[0];
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: defenderPerkIds</summary>
		public string[] defenderPerkIds = new string[0];
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: triggers</summary>
		public com.torvinex.wolf.config.WorldTrigger[] triggers = new com.torvinex.wolf.config.WorldTrigger[0];
		/// <summary>Defines the field villageSnapshotTimestamp: 7</summary>
		[DefaultValue(0L)]
		public long villageSnapshotTimestamp;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: winResources</summary>
		public com.torvinex.wolf.config.Resource[] winResources = new com.torvinex.wolf.config.Resource[0];
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: lossResources</summary>
		public com.torvinex.wolf.config.Resource[] lossResources = new com.torvinex.wolf.config.Resource[0];
		/// <summary>Defines the field pickStats: 10</summary>
		[DefaultValue(null)]
		public MatchMakingPickStats pickStats;
		/// <summary>Defines the field progress: 11</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.BattleReplayTO progress;
		/// <summary>Defines the field battleType: 12</summary>
		[DefaultValue(com.torvinex.wolf.config.BattleType.BTUnknown)]
		public com.torvinex.wolf.config.BattleType battleType;
		/// <summary>Defines the field expiry: 13</summary>
		[DefaultValue(0L)]
		public long expiry;
		/// <summary>Defines the field battleZoneId: 14</summary>
		[DefaultValue("")]
		public string battleZoneId = string.Empty;
		/// <summary>Defines the field paid: 15</summary>
		[DefaultValue(false)]
		public bool paid;
		/// <summary>Defines the field campaignGroupId: 16</summary>
		[DefaultValue("")]
		public string campaignGroupId = string.Empty;
		/// <summary>Defines the field defenderPower: 17</summary>
		[DefaultValue(0)]
		public int defenderPower;
		/// <summary>Defines the field battleStartTimestamp: 18</summary>
		[DefaultValue(0L)]
		public long battleStartTimestamp;
		/// <summary>Defines the field eventPointsOnWin: 19</summary>
		[DefaultValue(0)]
		public int eventPointsOnWin;

		/// <summary>Defines the constructor of PlayerToAttackTO</summary>
		public PlayerToAttackTO() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// Case numbers must stay paired with Write. Unknown numbers are skipped below.
			switch(key)
			{
				
				case 1:
					this.battleId=_input.ReadString();
					break;
				case 2:
					this.player=(com.torvinex.wolf.model.PlayerTO)_input.ReadObject(typeof(com.torvinex.wolf.model.PlayerTO));
					break;
				case 3:
					this.raidable=(com.torvinex.wolf.model.RaidableTO)_input.ReadObject(typeof(com.torvinex.wolf.model.RaidableTO));
					break;
				// Each read assigns a whole new array, replacing the one already held rather than
				// appending to it.
				case 4:
					this.attackerPerkIds=_input.ReadStrings();
					break;
				case 5:
					this.defenderPerkIds=_input.ReadStrings();
					break;
				case 6:
					this.triggers=(com.torvinex.wolf.config.WorldTrigger[])_input.ReadObjects(typeof(com.torvinex.wolf.config.WorldTrigger));
					break;
				case 7:
					this.villageSnapshotTimestamp=_input.ReadLong();
					break;
				case 8:
					this.winResources=(com.torvinex.wolf.config.Resource[])_input.ReadObjects(typeof(com.torvinex.wolf.config.Resource));
					break;
				case 9:
					this.lossResources=(com.torvinex.wolf.config.Resource[])_input.ReadObjects(typeof(com.torvinex.wolf.config.Resource));
					break;
				case 10:
					this.pickStats=(MatchMakingPickStats)_input.ReadObject(typeof(MatchMakingPickStats));
					break;
				case 11:
					this.progress=(com.torvinex.wolf.model.BattleReplayTO)_input.ReadObject(typeof(com.torvinex.wolf.model.BattleReplayTO));
					break;
				// The enum is read as unsigned and cast through int. A number not listed in
				// BattleType yields an undeclared enum value without error.
				case 12:
					this.battleType=(com.torvinex.wolf.config.BattleType)(int)_input.ReadUint();
					break;
				case 13:
					this.expiry=_input.ReadLong();
					break;
				case 14:
					this.battleZoneId=_input.ReadString();
					break;
				case 15:
					this.paid=_input.ReadBool();
					break;
				case 16:
					this.campaignGroupId=_input.ReadString();
					break;
				case 17:
					this.defenderPower=(int)_input.ReadInt();
					break;
				case 18:
					this.battleStartTimestamp=_input.ReadLong();
					break;
				case 19:
					this.eventPointsOnWin=(int)_input.ReadInt();
					break;

				default:
					
					_input.Skip();
					break;
			}
		}
		
			 }

		///
		/// <summary>Defines the function which writes the structure</summary>
		///
		
		public override void Write(des::ProtoOutput _output)
		{
		{ 
			
			// battleId is written with no null or empty check, unlike the optional strings further
			// down, so field 1 is always emitted.
			_output.Write(1, (string)this.battleId);
			
			if(this.player != null)
			{
				_output.Write(2, (des::ProtoItem)this.player);
			}
			
			if(this.raidable != null)
			{
				_output.Write(3, (des::ProtoItem)this.raidable);
			}
			
			// The two perk id arrays are likewise written with no null check. The object arrays
			// below are skipped when null.
			_output.Write(4, (string[])this.attackerPerkIds);
			
			_output.Write(5, (string[])this.defenderPerkIds);
			
			// A null array is omitted, and a fresh reader then keeps its initial empty array.
			if(this.triggers != null)
			{
				_output.Write(6, (des::ProtoItem[])this.triggers);
			}
			
			if(this.villageSnapshotTimestamp != 0)
			{
				_output.Write(7, (long)this.villageSnapshotTimestamp);
			}
			
			if(this.winResources != null)
			{
				_output.Write(8, (des::ProtoItem[])this.winResources);
			}
			
			if(this.lossResources != null)
			{
				_output.Write(9, (des::ProtoItem[])this.lossResources);
			}
			
			if(this.pickStats != null)
			{
				_output.Write(10, (des::ProtoItem)this.pickStats);
			}
			
			if(this.progress != null)
			{
				_output.Write(11, (des::ProtoItem)this.progress);
			}
			
			// A BattleType of zero is not sent and reads back as zero.
			if(this.battleType != 0)
			{
				_output.Write(12, (uint)this.battleType);
			}
			
			if(this.expiry != 0)
			{
				_output.Write(13, (long)this.expiry);
			}
			
			if(!string.IsNullOrEmpty(this.battleZoneId))
			{
				_output.Write(14, (string)this.battleZoneId);
			}
			
			// paid is sent only when true; false travels by omission.
			if(this.paid)
			{
				_output.Write(15, (bool)this.paid);
			}
			
			if(!string.IsNullOrEmpty(this.campaignGroupId))
			{
				_output.Write(16, (string)this.campaignGroupId);
			}
			
			if(this.defenderPower != 0)
			{
				_output.Write(17, (int)this.defenderPower);
			}
			
			if(this.battleStartTimestamp != 0)
			{
				_output.Write(18, (long)this.battleStartTimestamp);
			}
			
			if(this.eventPointsOnWin != 0)
			{
				_output.Write(19, (int)this.eventPointsOnWin);
			}

		}
		}
	}
}
