/*
 * Carries a player's core profile, exchanged as numbered keys through the raksha ProtoItem base:
 * identity strings, resources, timestamps, moderation flags, a log level, level and stage numbers,
 * and tracking ids. ReadKey assigns the field for each known key and gives every other key, 12, 27
 * and 29 among them, to Skip. Write goes through the keys in ascending order and omits any field
 * still at its starting value. That means empty or null strings, zero numbers, false flags, null
 * objects, Log_None for logLevel and 1 for level. Arrays start empty, so they are still written
 * unless set to null.
 */
namespace com.torvinex.wolf.model {
	public class ProfileTO : raksha.ProtoItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string clide = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string name = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string faction = string.Empty;
		
		public com.torvinex.wolf.config.Resource[] resources = new com.torvinex.wolf.config.Resource[0];
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long lastPollTime;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string allianceRole = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int nameId;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long previousOnlineTime;
		
		[System.ComponentModel.DefaultValueAttribute(((string)(null)))]
		public com.torvinex.wolf.config.PersonalFlag flag;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int league;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long registrationTimestamp;
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool debug;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long lastLoginTimestamp;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int version;
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool muted;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long muteEndTimestamp;
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool whiteListed;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string language = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool banned;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string shard = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long lastTroopRequestTime;
		
		/// <summary>
		/// logLevel has no initializer, so it starts at the enum's zero value; Write compares it by
		/// number with Log_None and sends it only when the two differ.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(LogLevel.Log_None)]
		public LogLevel logLevel;
		
		/// <summary>
		/// level starts at 1 through its initializer and Write skips it only at 1. A message
		/// without key 24 therefore reads back as 1, while a level of 0 is sent explicitly under
		/// key 24.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(1)]
		public int level = 1;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int battleStage;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int extraStonesCap;

		public AdsTrackingId[] trackingIds = new AdsTrackingId[0];
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long lastProcessedEventEndTimestamp;

		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long eventRewardingStampedeBackoffUntilTimestamp;
		
		public ProfileTO() {
		}
		
		/// <summary>
		/// Each case overwrites its field outright: reading a key twice keeps the last value, and a
		/// key never seen leaves the initial value in place.
		/// </summary>
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				clide = _input.ReadString();
				return;
			case 2:
				name = _input.ReadString();
				return;
			case 3:
				faction = _input.ReadString();
				return;
			case 4:
				resources = ((com.torvinex.wolf.config.Resource[])(_input.ReadObjects(typeof(com.torvinex.wolf.config.Resource))));
				return;
			case 5:
				lastPollTime = _input.ReadLong();
				return;
			case 6:
				allianceRole = _input.ReadString();
				return;
			case 7:
				nameId = _input.ReadInt();
				return;
			case 8:
				previousOnlineTime = _input.ReadLong();
				return;
			case 9:
				flag = ((com.torvinex.wolf.config.PersonalFlag)(_input.ReadObject(typeof(com.torvinex.wolf.config.PersonalFlag))));
				return;
			case 10:
				league = _input.ReadInt();
				return;
			case 11:
				registrationTimestamp = _input.ReadLong();
				return;
			case 13:
				// Booleans come in through ReadBool; on the write side they are sent only when
				// true.
				debug = _input.ReadBool();
				return;
			case 14:
				lastLoginTimestamp = _input.ReadLong();
				return;
			case 15:
				version = _input.ReadInt();
				return;
			case 16:
				muted = _input.ReadBool();
				return;
			case 17:
				muteEndTimestamp = _input.ReadLong();
				return;
			case 18:
				whiteListed = _input.ReadBool();
				return;
			case 19:
				language = _input.ReadString();
				return;
			case 20:
				banned = _input.ReadBool();
				return;
			case 21:
				shard = _input.ReadString();
				return;
			case 22:
				lastTroopRequestTime = _input.ReadLong();
				return;
			case 23:
				// The wire value is read unsigned and cast straight to LogLevel; C# allows this
				// cast even when the number matches no named member.
				logLevel = ((LogLevel)(_input.ReadUint()));
				return;
			case 24:
				level = _input.ReadInt();
				return;
			case 25:
				battleStage = _input.ReadInt();
				return;
			case 26:
				extraStonesCap = _input.ReadInt();
				return;
			case 28:
				trackingIds = ((AdsTrackingId[])(_input.ReadObjects(typeof(AdsTrackingId))));
				return;
			case 30:
				lastProcessedEventEndTimestamp = _input.ReadLong();
				return;
			case 31:
				eventRewardingStampedeBackoffUntilTimestamp = _input.ReadLong();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			// IsNullOrEmpty keeps both null and the empty initial value off the wire, so a reader
			// that misses the key keeps string.Empty.
			if ((string.IsNullOrEmpty(clide) != true)) {
				_output.Write(1, clide);
			}
			if ((string.IsNullOrEmpty(name) != true)) {
				_output.Write(2, name);
			}
			if ((string.IsNullOrEmpty(faction) != true)) {
				_output.Write(3, faction);
			}
			// resources is tested only for null, so its empty initial array is still written under
			// key 4.
			if ((resources != null)) {
				_output.Write(4, ((raksha.ProtoItem[])(resources)));
			}
			if ((lastPollTime != 0L)) {
				_output.Write(5, lastPollTime);
			}
			if ((string.IsNullOrEmpty(allianceRole) != true)) {
				_output.Write(6, allianceRole);
			}
			if ((nameId != 0)) {
				_output.Write(7, nameId);
			}
			if ((previousOnlineTime != 0L)) {
				_output.Write(8, previousOnlineTime);
			}
			// flag starts null and is sent as a nested item only after something assigns it.
			if ((flag != null)) {
				_output.Write(9, ((raksha.ProtoItem)(flag)));
			}
			if ((league != 0)) {
				_output.Write(10, league);
			}
			if ((registrationTimestamp != 0L)) {
				_output.Write(11, registrationTimestamp);
			}
			if ((debug != false)) {
				_output.Write(13, debug);
			}
			if ((lastLoginTimestamp != 0L)) {
				_output.Write(14, lastLoginTimestamp);
			}
			if ((version != 0)) {
				_output.Write(15, version);
			}
			if ((muted != false)) {
				_output.Write(16, muted);
			}
			if ((muteEndTimestamp != 0L)) {
				_output.Write(17, muteEndTimestamp);
			}
			if ((whiteListed != false)) {
				_output.Write(18, whiteListed);
			}
			if ((string.IsNullOrEmpty(language) != true)) {
				_output.Write(19, language);
			}
			if ((banned != false)) {
				_output.Write(20, banned);
			}
			if ((string.IsNullOrEmpty(shard) != true)) {
				_output.Write(21, shard);
			}
			if ((lastTroopRequestTime != 0L)) {
				_output.Write(22, lastTroopRequestTime);
			}
			// Both sides are cast to int so the enum is compared by number; the value then goes
			// out as uint, matching the ReadUint in ReadKey.
			if (((int)(logLevel) != ((int)(LogLevel.Log_None)))) {
				_output.Write(23, ((uint)(logLevel)));
			}
			if ((level != 1)) {
				_output.Write(24, level);
			}
			if ((battleStage != 0)) {
				_output.Write(25, battleStage);
			}
			if ((extraStonesCap != 0)) {
				_output.Write(26, extraStonesCap);
			}
			if ((trackingIds != null)) {
				_output.Write(28, ((raksha.ProtoItem[])(trackingIds)));
			}
			if ((lastProcessedEventEndTimestamp != 0L)) {
				_output.Write(30, lastProcessedEventEndTimestamp);
			}
			if ((eventRewardingStampedeBackoffUntilTimestamp != 0L)) {
				_output.Write(31, eventRewardingStampedeBackoffUntilTimestamp);
			}
		}
	}
}
