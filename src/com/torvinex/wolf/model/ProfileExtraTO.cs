/*
 * Stores extra per-profile data, exchanged as numbered keys through the raksha ProtoItem base:
 * timestamps, counters, strings and arrays of nested items such as quests, stats, boosts and chest
 * claims. ReadKey maps each known key to one field and sends every other key to Skip. Write walks
 * the same keys in ascending order and leaves out any scalar or string that holds its starting
 * value. An untouched instance therefore emits switches and the object arrays, which start empty
 * rather than null, and nothing else.
 */
namespace com.torvinex.wolf.model {
	public class ProfileExtraTO : raksha.ProtoItem {
		
		/// <summary>
		/// DefaultValueAttribute is metadata only; the starting values come from the initializers
		/// or the type defaults, and the zero and empty tests in Write match those values.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long stonesHarvestTime;
		
		public string[] switches = new string[0];
		
		public TimelineStatusTO[] timelineStatuses = new TimelineStatusTO[0];
		
		[System.ComponentModel.DefaultValueAttribute(((string)(null)))]
		public BattleSetupTO previousBattleSetup;
		
		public CompletedQuestTO[] completedQuests = new CompletedQuestTO[0];
		
		public StatTO[] stats = new StatTO[0];
		
		public OwnedBoostTO[] boosts = new OwnedBoostTO[0];
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int tutorialGroup;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int freeBattleStoneTopups;
		
		[System.ComponentModel.DefaultValueAttribute(((string)(null)))]
		public CampaignInfoTO campaignInfo;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int nameChangesAvailable;
		
		public RoosterDataTO[] roosterData = new RoosterDataTO[0];
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int offenceReportCount;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string country = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long rateGameConfirmedTime;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long rateGameDismissedTime;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string rateGameClientVersion = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long pushNotificationConfirmedTime;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long pushNotificationDismissedTime;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int streakTotalHonor;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string lastUsedClientVersion = string.Empty;
		
		public ScheduledChestRewardClaimTO[] claimedItems = new ScheduledChestRewardClaimTO[0];
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long hackScore;

		public BattleSetupTO[] squadSelections = new BattleSetupTO[0];

		public ProfileExtraTO() {
		}
		
		/// <summary>
		/// Each case assigns the whole field, so a nested object or array read here replaces the
		/// previous one rather than merging into it.
		/// </summary>
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				stonesHarvestTime = _input.ReadLong();
				return;
			// Key 3 is the one repeated scalar field and is read through ReadStrings; the other
			// arrays go through ReadObjects with their element type.
			case 3:
				switches = _input.ReadStrings();
				return;
			case 4:
				timelineStatuses = ((TimelineStatusTO[])(_input.ReadObjects(typeof(TimelineStatusTO))));
				return;
			case 6:
				previousBattleSetup = ((BattleSetupTO)(_input.ReadObject(typeof(BattleSetupTO))));
				return;
			case 9:
				completedQuests = ((CompletedQuestTO[])(_input.ReadObjects(typeof(CompletedQuestTO))));
				return;
			case 10:
				stats = ((StatTO[])(_input.ReadObjects(typeof(StatTO))));
				return;
			case 13:
				boosts = ((OwnedBoostTO[])(_input.ReadObjects(typeof(OwnedBoostTO))));
				return;
			case 14:
				tutorialGroup = _input.ReadInt();
				return;
			case 16:
				freeBattleStoneTopups = _input.ReadInt();
				return;
			case 18:
				campaignInfo = ((CampaignInfoTO)(_input.ReadObject(typeof(CampaignInfoTO))));
				return;
			case 21:
				nameChangesAvailable = _input.ReadInt();
				return;
			case 22:
				roosterData = ((RoosterDataTO[])(_input.ReadObjects(typeof(RoosterDataTO))));
				return;
			case 24:
				offenceReportCount = _input.ReadInt();
				return;
			case 26:
				country = _input.ReadString();
				return;
			case 27:
				rateGameConfirmedTime = _input.ReadLong();
				return;
			case 28:
				rateGameDismissedTime = _input.ReadLong();
				return;
			case 29:
				rateGameClientVersion = _input.ReadString();
				return;
			case 30:
				pushNotificationConfirmedTime = _input.ReadLong();
				return;
			case 31:
				pushNotificationDismissedTime = _input.ReadLong();
				return;
			case 32:
				streakTotalHonor = _input.ReadInt();
				return;
			case 33:
				lastUsedClientVersion = _input.ReadString();
				return;
			case 34:
				claimedItems = ((ScheduledChestRewardClaimTO[])(_input.ReadObjects(typeof(ScheduledChestRewardClaimTO))));
				return;
			case 35:
				hackScore = _input.ReadLong();
				return;
			case 36:
				squadSelections = ((BattleSetupTO[])(_input.ReadObjects(typeof(BattleSetupTO))));
				return;
			// Unlisted keys land here, including the gaps 2, 5, 7, 8, 11, 12, 15, 17, 19, 20, 23
			// and 25, and no field changes for them.
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			// Zero longs and ints are left out, so a reader that lacks the key keeps the zero; a
			// stonesHarvestTime of 0 sends nothing and reads back as 0.
			if ((stonesHarvestTime != 0L)) {
				_output.Write(1, stonesHarvestTime);
			}
			// switches is passed to Write on every call, with no null or length test before it.
			_output.Write(3, switches);
			// Object arrays are tested only for null, so the empty arrays set by the initializers
			// are still written under their key.
			if ((timelineStatuses != null)) {
				_output.Write(4, ((raksha.ProtoItem[])(timelineStatuses)));
			}
			// Single nested objects start null and are written only once something assigns them.
			if ((previousBattleSetup != null)) {
				_output.Write(6, ((raksha.ProtoItem)(previousBattleSetup)));
			}
			if ((completedQuests != null)) {
				_output.Write(9, ((raksha.ProtoItem[])(completedQuests)));
			}
			if ((stats != null)) {
				_output.Write(10, ((raksha.ProtoItem[])(stats)));
			}
			if ((boosts != null)) {
				_output.Write(13, ((raksha.ProtoItem[])(boosts)));
			}
			if ((tutorialGroup != 0)) {
				_output.Write(14, tutorialGroup);
			}
			if ((freeBattleStoneTopups != 0)) {
				_output.Write(16, freeBattleStoneTopups);
			}
			if ((campaignInfo != null)) {
				_output.Write(18, ((raksha.ProtoItem)(campaignInfo)));
			}
			if ((nameChangesAvailable != 0)) {
				_output.Write(21, nameChangesAvailable);
			}
			if ((roosterData != null)) {
				_output.Write(22, ((raksha.ProtoItem[])(roosterData)));
			}
			if ((offenceReportCount != 0)) {
				_output.Write(24, offenceReportCount);
			}
			// IsNullOrEmpty drops both null and the empty initial value, so a reader that misses
			// the key keeps string.Empty.
			if ((string.IsNullOrEmpty(country) != true)) {
				_output.Write(26, country);
			}
			if ((rateGameConfirmedTime != 0L)) {
				_output.Write(27, rateGameConfirmedTime);
			}
			if ((rateGameDismissedTime != 0L)) {
				_output.Write(28, rateGameDismissedTime);
			}
			if ((string.IsNullOrEmpty(rateGameClientVersion) != true)) {
				_output.Write(29, rateGameClientVersion);
			}
			if ((pushNotificationConfirmedTime != 0L)) {
				_output.Write(30, pushNotificationConfirmedTime);
			}
			if ((pushNotificationDismissedTime != 0L)) {
				_output.Write(31, pushNotificationDismissedTime);
			}
			if ((streakTotalHonor != 0)) {
				_output.Write(32, streakTotalHonor);
			}
			if ((string.IsNullOrEmpty(lastUsedClientVersion) != true)) {
				_output.Write(33, lastUsedClientVersion);
			}
			if ((claimedItems != null)) {
				_output.Write(34, ((raksha.ProtoItem[])(claimedItems)));
			}
			if ((hackScore != 0L)) {
				_output.Write(35, hackScore);
			}
			if ((squadSelections != null)) {
				_output.Write(36, ((raksha.ProtoItem[])(squadSelections)));
			}
		}
	}
}
