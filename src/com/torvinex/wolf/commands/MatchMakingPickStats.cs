namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure MatchMakingPickStats</summary>
	public class MatchMakingPickStats : des::ProtoItem
	{
		/// <summary>Defines the field misses: 2</summary>
		[DefaultValue(0)]
		public int misses;
		/// <summary>Defines the field discards: 3</summary>
		[DefaultValue(0)]
		public int discards;
		/// <summary>Defines the field attackerOffensivePower: 4</summary>
		[DefaultValue(0)]
		public int attackerOffensivePower;
		/// <summary>Defines the field attackerOffensiveScore: 5</summary>
		[DefaultValue(0)]
		public int attackerOffensiveScore;
		/// <summary>Defines the field attackerDefensivePower: 6</summary>
		[DefaultValue(0)]
		public int attackerDefensivePower;
		/// <summary>Defines the field attackerOffensiveRating: 7</summary>
		[DefaultValue(0)]
		public int attackerOffensiveRating;
		/// <summary>Defines the field difficulty: 8</summary>
		[DefaultValue(0f)]
		public float difficulty;
		/// <summary>Defines the field power: 9</summary>
		[DefaultValue(0)]
		public int power;
		/// <summary>Defines the field defenderDefensivePower: 10</summary>
		[DefaultValue(0)]
		public int defenderDefensivePower;
		/// <summary>Defines the field defenderDefensiveRating: 11</summary>
		[DefaultValue(0)]
		public int defenderDefensiveRating;
		/// <summary>Defines the field streak: 12</summary>
		[DefaultValue(0)]
		public int streak;
		/// <summary>Defines the field ghost: 13</summary>
		[DefaultValue(false)]
		public bool ghost;
		/// <summary>Defines the field defenderDefensiveScore: 14</summary>
		[DefaultValue(0)]
		public int defenderDefensiveScore;
		/// <summary>Defines the field attackerDefensiveRating: 15</summary>
		[DefaultValue(0)]
		public int attackerDefensiveRating;
		/// <summary>Defines the field attackerDefensiveScore: 16</summary>
		[DefaultValue(0)]
		public int attackerDefensiveScore;
		/// <summary>Defines the field attackerOffensiveEffPower: 17</summary>
		[DefaultValue(0)]
		public int attackerOffensiveEffPower;
		/// <summary>Defines the field defenderDefensiveEffPower: 18</summary>
		[DefaultValue(0)]
		public int defenderDefensiveEffPower;
		/// <summary>Defines the field desiredDifficulty: 19</summary>
		[DefaultValue(0f)]
		public float desiredDifficulty;
		/// <summary>Defines the field attackerBattleZoneLimitedOffensiveScore: 20</summary>
		[DefaultValue(0)]
		public int attackerBattleZoneLimitedOffensiveScore;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: queue</summary>
		[DefaultValue("")]
		public string queue = string.Empty;

		/// <summary>Defines the constructor of MatchMakingPickStats</summary>
		public MatchMakingPickStats() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			// Dispatches one field by its wire number. Each case number here must match the number
			// Write uses for the same member, or a round trip puts the value in the wrong member.
			int key=_key;
			
		{

			
			switch(key)
			{
				
				// The queue member is declared last but travels as field 1. Declaration order has
				// no effect on the wire; only these case numbers do.
				case 1:
					this.queue=_input.ReadString();
					break;
				case 2:
					this.misses=(int)_input.ReadInt();
					break;
				case 3:
					this.discards=(int)_input.ReadInt();
					break;
				case 4:
					this.attackerOffensivePower=(int)_input.ReadInt();
					break;
				case 5:
					this.attackerOffensiveScore=(int)_input.ReadInt();
					break;
				case 6:
					this.attackerDefensivePower=(int)_input.ReadInt();
					break;
				case 7:
					this.attackerOffensiveRating=(int)_input.ReadInt();
					break;
				// Fields 8 and 19 are floats and are read with ReadFloat. The reader type must
				// stay paired with the float Write for the same number, or the payload is misread.
				case 8:
					this.difficulty=(float)_input.ReadFloat();
					break;
				case 9:
					this.power=(int)_input.ReadInt();
					break;
				case 10:
					this.defenderDefensivePower=(int)_input.ReadInt();
					break;
				case 11:
					this.defenderDefensiveRating=(int)_input.ReadInt();
					break;
				case 12:
					this.streak=(int)_input.ReadInt();
					break;
				// If a field number appears twice, the later assignment overwrites the earlier
				// one, so the last occurrence wins.
				case 13:
					this.ghost=_input.ReadBool();
					break;
				case 14:
					this.defenderDefensiveScore=(int)_input.ReadInt();
					break;
				case 15:
					this.attackerDefensiveRating=(int)_input.ReadInt();
					break;
				case 16:
					this.attackerDefensiveScore=(int)_input.ReadInt();
					break;
				case 17:
					this.attackerOffensiveEffPower=(int)_input.ReadInt();
					break;
				case 18:
					this.defenderDefensiveEffPower=(int)_input.ReadInt();
					break;
				case 19:
					this.desiredDifficulty=(float)_input.ReadFloat();
					break;
				case 20:
					this.attackerBattleZoneLimitedOffensiveScore=(int)_input.ReadInt();
					break;

				// Unknown field numbers are skipped rather than rejected. A message from a peer
				// with extra fields still parses, and the extra data is dropped.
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
			
			// Each member is written only when it differs from its default, in ascending field
			// order. A reader cannot tell an explicit zero, false or empty queue from an absent
			// field; both leave the default.
			if(!string.IsNullOrEmpty(this.queue))
			{
				_output.Write(1, (string)this.queue);
			}
			
			if(this.misses != 0)
			{
				_output.Write(2, (int)this.misses);
			}
			
			if(this.discards != 0)
			{
				_output.Write(3, (int)this.discards);
			}
			
			if(this.attackerOffensivePower != 0)
			{
				_output.Write(4, (int)this.attackerOffensivePower);
			}
			
			if(this.attackerOffensiveScore != 0)
			{
				_output.Write(5, (int)this.attackerOffensiveScore);
			}
			
			if(this.attackerDefensivePower != 0)
			{
				_output.Write(6, (int)this.attackerDefensivePower);
			}
			
			if(this.attackerOffensiveRating != 0)
			{
				_output.Write(7, (int)this.attackerOffensiveRating);
			}
			
			// Comparing with 0f also matches negative zero, so -0f is omitted and reads back as 0.
			// NaN compares unequal to 0f and is therefore written.
			if(this.difficulty != 0f)
			{
				_output.Write(8, (float)this.difficulty);
			}
			
			if(this.power != 0)
			{
				_output.Write(9, (int)this.power);
			}
			
			if(this.defenderDefensivePower != 0)
			{
				_output.Write(10, (int)this.defenderDefensivePower);
			}
			
			if(this.defenderDefensiveRating != 0)
			{
				_output.Write(11, (int)this.defenderDefensiveRating);
			}
			
			if(this.streak != 0)
			{
				_output.Write(12, (int)this.streak);
			}
			
			// Only true is sent; false is carried by leaving the field out.
			if(this.ghost)
			{
				_output.Write(13, (bool)this.ghost);
			}
			
			if(this.defenderDefensiveScore != 0)
			{
				_output.Write(14, (int)this.defenderDefensiveScore);
			}
			
			if(this.attackerDefensiveRating != 0)
			{
				_output.Write(15, (int)this.attackerDefensiveRating);
			}
			
			if(this.attackerDefensiveScore != 0)
			{
				_output.Write(16, (int)this.attackerDefensiveScore);
			}
			
			if(this.attackerOffensiveEffPower != 0)
			{
				_output.Write(17, (int)this.attackerOffensiveEffPower);
			}
			
			if(this.defenderDefensiveEffPower != 0)
			{
				_output.Write(18, (int)this.defenderDefensiveEffPower);
			}
			
			if(this.desiredDifficulty != 0f)
			{
				_output.Write(19, (float)this.desiredDifficulty);
			}
			
			if(this.attackerBattleZoneLimitedOffensiveScore != 0)
			{
				_output.Write(20, (int)this.attackerBattleZoneLimitedOffensiveScore);
			}

		}
		}
	}
}
