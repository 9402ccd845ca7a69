/*
 * Tracks one timeline's state, exchanged by key through the raksha ProtoItem base: its id, current
 * step id, a Status value and the step's start time. Key numbers follow the switch, not field
 * order, so status is key 2 and timelineStepId is key 3.
 */
namespace com.torvinex.wolf.model {
	public class TimelineStatusTO : raksha.ProtoItem {
		
		public string timelineId = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute("")]
		public string timelineStepId = string.Empty;
		
		public Status status;
		
		public long stepStartTime;
		
		public TimelineStatusTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				timelineId = _input.ReadString();
				return;
			case 2:
				status = ((Status)(_input.ReadUint()));
				return;
			case 3:
				timelineStepId = _input.ReadString();
				return;
			case 4:
				stepStartTime = _input.ReadLong();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, timelineId);
			// status goes out even when Inactive, and stepStartTime even at zero; only a null or
			// empty step id is left out.
			_output.Write(2, ((uint)(status)));
			if ((string.IsNullOrEmpty(timelineStepId) != true)) {
				_output.Write(3, timelineStepId);
			}
			_output.Write(4, stepStartTime);
		}
		
		#region Enums
		public enum Status {
			
			Inactive = 0,
			
			Countdown = 1,
			
			InProgress = 2,
			
			Cooldown = 3,
			
			Finished = 4,
		}
		#endregion
	}
}
