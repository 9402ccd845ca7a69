/*
 * Describes one points event: its timing, texts, entry requirements, visuals, rewards, battle
 * zones and leaderboard, each stored under its own key from 1 to 20. ReadKey sets one field per
 * key, and Write emits the fields in key order, skipping most empty, zero or null ones. Nested
 * items such as FactionVisual and PointsEventLeaderboard read and write their own fields the same
 * way. The key numbers are the shared contract between the two methods and with data already
 * written.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Timed event in which players earn points towards totaliser and leaderboard rewards. Times are
	/// Unix milliseconds; the visible window contains the running one.
	/// </summary>
	public class PointsEvent : RakshaItem {
		/// <summary>
		/// Write always emits the id, even when empty, unlike the optional fields below.
		/// </summary>
		public string id = string.Empty;
		[DefaultValue(LiveStatus.UnknownLiveStatus)]
		public LiveStatus liveStatus;
		[DefaultValue((PointsEventType)0)]
		public PointsEventType eventType;
		[DefaultValue(0uL)]
		public ulong visibleStartTime;
		[DefaultValue(0uL)]
		public ulong eventStartTime;
		[DefaultValue(0uL)]
		public ulong eventEndTime;
		[DefaultValue(0uL)]
		public ulong visibleEndTime;
		[DefaultValue("")]
		public string eventName = string.Empty;
		[DefaultValue("")]
		public string eventHeadline = string.Empty;
		[DefaultValue("")]
		public string eventDescription = string.Empty;
		[DefaultValue("")]
		public string eventCompleteHeadline = string.Empty;
		[DefaultValue("")]
		public string eventCompleteDescription = string.Empty;
		public string[] participationRequirements = new string[0];
		[DefaultValue(null)]
		public ResourceVisual pointsVisual;
		public FactionVisual[] factionVisuals = new FactionVisual[0];
		public TotaliserReward[] totaliserRewards = new TotaliserReward[0];
		[DefaultValue(0)]
		public int maxEventRunThroughs;
		public PointsEventBattleZone[] battleZones = new PointsEventBattleZone[0];
		[DefaultValue(null)]
		public PointsEventLeaderboard leaderboard;
		[DefaultValue("")]
		public string displayRewardTroopOverride = string.Empty;

		public PointsEvent() : base() {
		}

		public PointsEvent(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				// The enums travel as unsigned integers, and a number the enum does not name is
				// still cast and kept as that raw value, since C# does not check enum casts.
				case 2: liveStatus = (LiveStatus)_input.ReadUint(); break;
				case 3: eventType = (PointsEventType)_input.ReadUint(); break;
				// For example, visibleStartTime 1,000, eventStartTime 2,000, eventEndTime 8,000
				// and visibleEndTime 9,000 show the event for 8,000 ms while it runs for 6,000 ms.
				case 4: visibleStartTime = _input.ReadUlong(); break;
				case 5: eventStartTime = _input.ReadUlong(); break;
				case 6: eventEndTime = _input.ReadUlong(); break;
				case 7: visibleEndTime = _input.ReadUlong(); break;
				case 8: eventName = _input.ReadString(); break;
				case 9: eventHeadline = _input.ReadString(); break;
				case 10: eventDescription = _input.ReadString(); break;
				case 11: eventCompleteHeadline = _input.ReadString(); break;
				case 12: eventCompleteDescription = _input.ReadString(); break;
				case 13: participationRequirements = _input.ReadStrings(); break;
				// Single nested objects are read through ReadObject and cast, and an absent key
				// leaves the field null.
				case 14: pointsVisual = (ResourceVisual)_input.ReadObject(typeof(ResourceVisual)); break;
				case 15: factionVisuals = (FactionVisual[])_input.ReadObjects(typeof(FactionVisual)); break;
				case 16: totaliserRewards = (TotaliserReward[])_input.ReadObjects(typeof(TotaliserReward)); break;
				// Write uses WriteZ for this field, so the reader must use the matching ReadIntZ.
				case 17: maxEventRunThroughs = _input.ReadIntZ(); break;
				case 18: battleZones = (PointsEventBattleZone[])_input.ReadObjects(typeof(PointsEventBattleZone)); break;
				case 19: leaderboard = (PointsEventLeaderboard)_input.ReadObject(typeof(PointsEventLeaderboard)); break;
				case 20: displayRewardTroopOverride = _input.ReadString(); break;
				// Unknown keys are skipped, so data with keys past 20 still loads.
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			// The enums are compared with their zero value, and any other value is written as its
			// uint.
			if (liveStatus != 0) _output.Write(2, (uint)liveStatus);
			if (eventType != 0) _output.Write(3, (uint)eventType);
			if (visibleStartTime != 0) _output.Write(4, visibleStartTime);
			if (eventStartTime != 0) _output.Write(5, eventStartTime);
			if (eventEndTime != 0) _output.Write(6, eventEndTime);
			if (visibleEndTime != 0) _output.Write(7, visibleEndTime);
			if (!string.IsNullOrEmpty(eventName)) _output.Write(8, eventName);
			if (!string.IsNullOrEmpty(eventHeadline)) _output.Write(9, eventHeadline);
			if (!string.IsNullOrEmpty(eventDescription)) _output.Write(10, eventDescription);
			if (!string.IsNullOrEmpty(eventCompleteHeadline)) _output.Write(11, eventCompleteHeadline);
			if (!string.IsNullOrEmpty(eventCompleteDescription)) _output.Write(12, eventCompleteDescription);
			_output.Write(13, participationRequirements);
			if (pointsVisual != null) _output.Write(14, pointsVisual);
			if (factionVisuals != null) _output.Write(15, factionVisuals);
			if (totaliserRewards != null) _output.Write(16, totaliserRewards);
			if (maxEventRunThroughs != 0) _output.WriteZ(17, maxEventRunThroughs);
			if (battleZones != null) _output.Write(18, battleZones);
			if (leaderboard != null) _output.Write(19, leaderboard);
			if (!string.IsNullOrEmpty(displayRewardTroopOverride)) _output.Write(20, displayRewardTroopOverride);
		}
	}
}
