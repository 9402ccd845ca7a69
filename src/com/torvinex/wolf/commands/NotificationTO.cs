/*
 * Converts a notification record to and from the raksha key-numbered format. ReadKey handles a
 * single key and its value, storing it in the matching field; nested payloads are built with
 * ReadObject from their expected type. Write sends only the fields that differ from their zero,
 * empty or null value, in key order from 1 to 21. The id field is declared last but uses key 1,
 * because only the key number ties a field to the wire. Several payload fields can be set at the
 * same time, and no code here limits a record to one.
 */
namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure NotificationTO</summary>
	public class NotificationTO : des::ProtoItem
	{
		/// <summary>Defines the field type: 2</summary>
		[DefaultValue(NotificationType.Unknown)]
		public NotificationType type;
		/// <summary>Defines the field timestamp: 3</summary>
		[DefaultValue(0L)]
		public long timestamp;
		/// <summary>Defines the field battleResult: 4</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.BattleResultTO battleResult;
		/// <summary>Defines the field chat: 5</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.ChatTO chat;
		/// <summary>Defines the field reward: 6</summary>
		[DefaultValue(null)]
		public RewardTO reward;
		/// <summary>Defines the field membership: 7</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.AllianceMembershipRequestTO membership;
		/// <summary>Defines the field projectStatus: 8</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.AllianceProjectStatusTO projectStatus;
		/// <summary>Defines the field projectDonation: 9</summary>
		[DefaultValue(null)]
		public AllianceProjectDonationNotifcationTO projectDonation;
		/// <summary>Defines the field warProgressUpdate: 10</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.WarPlayerProgressUpdateTO warProgressUpdate;
		/// <summary>Defines the field contestStateChange: 11</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.ContestTO contestStateChange;
		/// <summary>Defines the field warProgress: 12</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.ContestTO warProgress;
		/// <summary>Defines the field allianceInfoUpdated: 13</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.AllianceTO allianceInfoUpdated;
		/// <summary>Defines the field contestParticipantUpdate: 14</summary>
		[DefaultValue(null)]
		public com.torvinex.wolf.model.ContestParticipantUpdateTO contestParticipantUpdate;
		/// <summary>Defines the field allianceLeagueChange: 15</summary>
		[DefaultValue(null)]
		public AllianceLeagueChangeTO allianceLeagueChange;
		/// <summary>Defines the field eliteChange: 16</summary>
		[DefaultValue(null)]
		public EliteChangeTO eliteChange;
		/// <summary>Defines the field troopDonationRequest: 17</summary>
		[DefaultValue(null)]
		public TroopDonationReqNotificationTO troopDonationRequest;
		/// <summary>Defines the field troopDonation: 18</summary>
		[DefaultValue(null)]
		public TroopDonationNotificationTO troopDonation;
		/// <summary>Defines the field systemMessage: 19</summary>
		[DefaultValue(null)]
		public SystemMessageTO systemMessage;
		/// <summary>Defines the field shieldChanged: 20</summary>
		[DefaultValue(null)]
		public ShieldChangeTO shieldChanged;
		/// <summary>Defines the field pointsEventChange: 21</summary>
		[DefaultValue(null)]
		public PointsEventChangeTO pointsEventChange;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: id</summary>
		[DefaultValue("")]
		public string id = string.Empty;

		/// <summary>Defines the constructor of NotificationTO</summary>
		public NotificationTO() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// Key numbers here must match those in Write. Renumbering a field means changing both
			// places, or values will be read back into the wrong field.
			switch(key)
			{
				
				case 1:
					this.id=_input.ReadString();
					break;
				// The value is read unsigned, then cast to int and then to the enum, so unnamed
				// values still survive. In an unchecked context 4294967295 becomes -1.
				case 2:
					this.type=(NotificationType)(int)_input.ReadUint();
					break;
				// Write skips a zero timestamp, so a sent 0 and an absent timestamp both leave the
				// field at its default of 0.
				case 3:
					this.timestamp=_input.ReadLong();
					break;
				// Each payload is read by its declared type and then cast. If ReadObject returned
				// some other type, the cast would throw InvalidCastException.
				case 4:
					this.battleResult=(com.torvinex.wolf.model.BattleResultTO)_input.ReadObject(typeof(com.torvinex.wolf.model.BattleResultTO));
					break;
				case 5:
					this.chat=(com.torvinex.wolf.model.ChatTO)_input.ReadObject(typeof(com.torvinex.wolf.model.ChatTO));
					break;
				case 6:
					this.reward=(RewardTO)_input.ReadObject(typeof(RewardTO));
					break;
				case 7:
					this.membership=(com.torvinex.wolf.model.AllianceMembershipRequestTO)_input.ReadObject(typeof(com.torvinex.wolf.model.AllianceMembershipRequestTO));
					break;
				case 8:
					this.projectStatus=(com.torvinex.wolf.model.AllianceProjectStatusTO)_input.ReadObject(typeof(com.torvinex.wolf.model.AllianceProjectStatusTO));
					break;
				case 9:
					this.projectDonation=(AllianceProjectDonationNotifcationTO)_input.ReadObject(typeof(AllianceProjectDonationNotifcationTO));
					break;
				case 10:
					this.warProgressUpdate=(com.torvinex.wolf.model.WarPlayerProgressUpdateTO)_input.ReadObject(typeof(com.torvinex.wolf.model.WarPlayerProgressUpdateTO));
					break;
				// contestStateChange and warProgress share the ContestTO type. Only the key, 11 or
				// 12, decides which of the two fields receives the object.
				case 11:
					this.contestStateChange=(com.torvinex.wolf.model.ContestTO)_input.ReadObject(typeof(com.torvinex.wolf.model.ContestTO));
					break;
				case 12:
					this.warProgress=(com.torvinex.wolf.model.ContestTO)_input.ReadObject(typeof(com.torvinex.wolf.model.ContestTO));
					break;
				case 13:
					this.allianceInfoUpdated=(com.torvinex.wolf.model.AllianceTO)_input.ReadObject(typeof(com.torvinex.wolf.model.AllianceTO));
					break;
				case 14:
					this.contestParticipantUpdate=(com.torvinex.wolf.model.ContestParticipantUpdateTO)_input.ReadObject(typeof(com.torvinex.wolf.model.ContestParticipantUpdateTO));
					break;
				case 15:
					this.allianceLeagueChange=(AllianceLeagueChangeTO)_input.ReadObject(typeof(AllianceLeagueChangeTO));
					break;
				case 16:
					this.eliteChange=(EliteChangeTO)_input.ReadObject(typeof(EliteChangeTO));
					break;
				case 17:
					this.troopDonationRequest=(TroopDonationReqNotificationTO)_input.ReadObject(typeof(TroopDonationReqNotificationTO));
					break;
				case 18:
					this.troopDonation=(TroopDonationNotificationTO)_input.ReadObject(typeof(TroopDonationNotificationTO));
					break;
				case 19:
					this.systemMessage=(SystemMessageTO)_input.ReadObject(typeof(SystemMessageTO));
					break;
				case 20:
					this.shieldChanged=(ShieldChangeTO)_input.ReadObject(typeof(ShieldChangeTO));
					break;
				case 21:
					this.pointsEventChange=(PointsEventChangeTO)_input.ReadObject(typeof(PointsEventChangeTO));
					break;

				// A key with no case, such as 22, is skipped and leaves every field as it was, so
				// unknown keys do not stop the read.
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
			
			// Both null and "" produce no key 1. A fresh instance that reads no key 1 keeps id as
			// string.Empty, so null does not survive a round trip.
			if(!string.IsNullOrEmpty(this.id))
			{
				_output.Write(1, (string)this.id);
			}
			
			// The test is against numeric 0, not against a named member. A value of -1 goes out as
			// uint 4294967295 and comes back as -1 through the casts in ReadKey.
			if(this.type != 0)
			{
				_output.Write(2, (uint)this.type);
			}
			
			// Negative timestamps are non-zero and are written. Only exactly 0 is left out.
			if(this.timestamp != 0)
			{
				_output.Write(3, (long)this.timestamp);
			}
			
			// A null payload is omitted. A payload that is present is written through the
			// ProtoItem overload even if all its own fields are at their defaults, so the reader
			// gets an object, not null.
			if(this.battleResult != null)
			{
				_output.Write(4, (des::ProtoItem)this.battleResult);
			}
			
			if(this.chat != null)
			{
				_output.Write(5, (des::ProtoItem)this.chat);
			}
			
			if(this.reward != null)
			{
				_output.Write(6, (des::ProtoItem)this.reward);
			}
			
			if(this.membership != null)
			{
				_output.Write(7, (des::ProtoItem)this.membership);
			}
			
			if(this.projectStatus != null)
			{
				_output.Write(8, (des::ProtoItem)this.projectStatus);
			}
			
			if(this.projectDonation != null)
			{
				_output.Write(9, (des::ProtoItem)this.projectDonation);
			}
			
			if(this.warProgressUpdate != null)
			{
				_output.Write(10, (des::ProtoItem)this.warProgressUpdate);
			}
			
			// Keys 11 and 12 are written independently, so both ContestTO fields can be sent in
			// the same record.
			if(this.contestStateChange != null)
			{
				_output.Write(11, (des::ProtoItem)this.contestStateChange);
			}
			
			if(this.warProgress != null)
			{
				_output.Write(12, (des::ProtoItem)this.warProgress);
			}
			
			if(this.allianceInfoUpdated != null)
			{
				_output.Write(13, (des::ProtoItem)this.allianceInfoUpdated);
			}
			
			if(this.contestParticipantUpdate != null)
			{
				_output.Write(14, (des::ProtoItem)this.contestParticipantUpdate);
			}
			
			if(this.allianceLeagueChange != null)
			{
				_output.Write(15, (des::ProtoItem)this.allianceLeagueChange);
			}
			
			if(this.eliteChange != null)
			{
				_output.Write(16, (des::ProtoItem)this.eliteChange);
			}
			
			if(this.troopDonationRequest != null)
			{
				_output.Write(17, (des::ProtoItem)this.troopDonationRequest);
			}
			
			if(this.troopDonation != null)
			{
				_output.Write(18, (des::ProtoItem)this.troopDonation);
			}
			
			if(this.systemMessage != null)
			{
				_output.Write(19, (des::ProtoItem)this.systemMessage);
			}
			
			if(this.shieldChanged != null)
			{
				_output.Write(20, (des::ProtoItem)this.shieldChanged);
			}
			
			// Key 21 is the highest handled. A new field needs a case in ReadKey and a block here
			// with the same unused key, or it will be skipped on read.
			if(this.pointsEventChange != null)
			{
				_output.Write(21, (des::ProtoItem)this.pointsEventChange);
			}

		}
		}
	}
}
