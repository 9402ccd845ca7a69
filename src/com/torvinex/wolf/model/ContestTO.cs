/*
 * Describes the state of one contest: its ids, current stage and timing, an optional progress
 * object for each contest kind, its type and two flags. ReadKey assigns keys 2 to 6 and 9 to 17
 * and skips anything else, including 1, 7 and 8. Write mirrors those keys, but only contestStage
 * and stageStartTime are written unconditionally. Every other field is left out when it equals its
 * initializer, so a reader of a fresh instance gets the same value back.
 */
using System.ComponentModel;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ContestTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 2:
				id = _input.ReadString();
				return;
			case 3:
				contestTemplateId = _input.ReadString();
				return;
			case 4:
				contestStage = _input.ReadString();
				return;
			case 5:
				stageStartTime = _input.ReadLong();
				return;
			case 6:
				declareTime = _input.ReadLong();
				return;
			case 9:
				warProgress = (WarProgressTO)_input.ReadObject(typeof(WarProgressTO));
				return;
			case 10:
				ptProgress = (PTProgressTO)_input.ReadObject(typeof(PTProgressTO));
				return;
			case 11:
				klProgress = (KLProgressTO)_input.ReadObject(typeof(KLProgressTO));
				return;
			case 12:
				eliteProgress = (EliteProgressTO)_input.ReadObject(typeof(EliteProgressTO));
				return;
			case 13:
				expectedEndTime = _input.ReadLong();
				return;
			case 14:
				expectedStageEndTime = _input.ReadLong();
				return;
			case 15:
				// The unsigned number is cast to ContestType without validation, so an unknown
				// number survives as an unnamed enum value.
				contestType = (ContestType)_input.ReadUint();
				return;
			case 16:
				rewardsProcessed = _input.ReadBool();
				return;
			case 17:
				displayWarChat = _input.ReadBool();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public ContestTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id))
			{
				_output.Write(2u, this.id);
			}
			if (!string.IsNullOrEmpty(this.contestTemplateId))
			{
				_output.Write(3u, this.contestTemplateId);
			}
			// contestStage and stageStartTime have no emptiness check, so an empty stage or a
			// start time of 0 is still passed to Write.
			_output.Write(4u, this.contestStage);
			_output.Write(5u, this.stageStartTime);
			if (this.declareTime != 0L)
			{
				_output.Write(6u, this.declareTime);
			}
			if (this.warProgress != null)
			{
				_output.Write(9u, this.warProgress);
			}
			// Each progress object is written only when it is non-null, and nothing here requires
			// exactly one of them to be set.
			if (this.ptProgress != null)
			{
				_output.Write(10u, this.ptProgress);
			}
			if (this.klProgress != null)
			{
				_output.Write(11u, this.klProgress);
			}
			if (this.eliteProgress != null)
			{
				_output.Write(12u, this.eliteProgress);
			}
			if (this.expectedEndTime != 0L)
			{
				_output.Write(13u, this.expectedEndTime);
			}
			if (this.expectedStageEndTime != 0L)
			{
				_output.Write(14u, this.expectedStageEndTime);
			}
			// ContestTypeUnknown is the initializer, so it is omitted, and a reader that finds no
			// key 15 keeps it.
			if (this.contestType != ContestType.ContestTypeUnknown)
			{
				_output.Write(15u, (uint)this.contestType);
			}
			if (this.rewardsProcessed)
			{
				_output.Write(16u, this.rewardsProcessed);
			}
			if (this.displayWarChat)
			{
				_output.Write(17u, this.displayWarChat);
			}
		}

		/// <summary>
		/// Has no initializer and no DefaultValue, so it starts at 0 like any long field.
		/// </summary>
		public long stageStartTime;

		[DefaultValue(0L)]
		public long declareTime = 0L;

		[DefaultValue(null)]
		public WarProgressTO warProgress = null;

		[DefaultValue(null)]
		public PTProgressTO ptProgress = null;

		[DefaultValue(null)]
		public KLProgressTO klProgress = null;

		[DefaultValue(null)]
		public EliteProgressTO eliteProgress = null;

		[DefaultValue(0L)]
		public long expectedEndTime = 0L;

		[DefaultValue(0L)]
		public long expectedStageEndTime = 0L;

		[DefaultValue(ContestType.ContestTypeUnknown)]
		public ContestType contestType = ContestType.ContestTypeUnknown;

		[DefaultValue(false)]
		public bool rewardsProcessed = false;

		[DefaultValue(false)]
		public bool displayWarChat = false;

		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string contestTemplateId = string.Empty;

		public string contestStage = string.Empty;
	}
}
