/*
 * Represents one chat message with its scope, sender and time, plus optional contest, target, flag
 * and action data, read and written through the raksha keyed stream. ReadKey maps keys 1 to 11
 * onto fields and skips any others. Write always emits the message, scope and sender fields, and
 * adds the rest only when they differ from their initializers.
 */
using System;
using System.ComponentModel;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ChatTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				message = _input.ReadString();
				return;
			case 2:
				scope = (ChatTO.Scope)_input.ReadUint();
				return;
			case 3:
				senderClide = _input.ReadString();
				return;
			case 4:
				senderName = _input.ReadString();
				return;
			case 5:
				timestamp = _input.ReadLong();
				return;
			case 6:
				contestTemplateId = _input.ReadString();
				return;
			case 7:
				contestId = _input.ReadString();
				return;
			case 8:
				targetClide = _input.ReadString();
				return;
			case 9:
				targetName = _input.ReadString();
				return;
			case 10:
				flag = (PersonalFlag)_input.ReadObject(typeof(PersonalFlag));
				return;
			case 11:
				// Here ReadObjects also receives BaseAction.ReadAndCreate as a creator function,
				// whereas the other array reads in these classes pass only the element type.
				actions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), new Func<ProtoInput, object>(BaseAction.ReadAndCreate));
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public ChatTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.message);
			// Scope is written even when it is Unknown, cast to its underlying number.
			_output.Write(2u, (uint)this.scope);
			_output.Write(3u, this.senderClide);
			_output.Write(4u, this.senderName);
			if (this.timestamp != 0L)
			{
				_output.Write(5u, this.timestamp);
			}
			if (!string.IsNullOrEmpty(this.contestTemplateId))
			{
				_output.Write(6u, this.contestTemplateId);
			}
			if (!string.IsNullOrEmpty(this.contestId))
			{
				_output.Write(7u, this.contestId);
			}
			if (!string.IsNullOrEmpty(this.targetClide))
			{
				_output.Write(8u, this.targetClide);
			}
			if (!string.IsNullOrEmpty(this.targetName))
			{
				_output.Write(9u, this.targetName);
			}
			if (this.flag != null)
			{
				_output.Write(10u, this.flag);
			}
			if (this.actions != null)
			{
				_output.Write(11u, this.actions);
			}
		}

		/// <summary>
		/// Has no initializer, so a new message has scope 0, which is Unknown.
		/// </summary>
		public ChatTO.Scope scope;

		public string message = string.Empty;

		[DefaultValue(0L)]
		public long timestamp = 0L;

		public string senderClide = string.Empty;

		public string senderName = string.Empty;

		[DefaultValue("")]
		public string contestTemplateId = string.Empty;

		[DefaultValue("")]
		public string contestId = string.Empty;

		[DefaultValue("")]
		public string targetClide = string.Empty;

		[DefaultValue("")]
		public string targetName = string.Empty;

		[DefaultValue(null)]
		public PersonalFlag flag = null;

		public BaseAction[] actions = new BaseAction[0];

		/// <summary>
		/// Members take values from 0 in declaration order, so a stored 2 reads as Alliance. The
		/// digit in a member name is not its value: Unused9 is 10 and Unused10 is 11.
		/// </summary>
		public enum Scope
		{
			Unknown,
			Global,
			Alliance,
			KingdomRaid,
			PersonalTournament,
			Whisper,
			Lords,
			KingdomLeague,
			Autobot,
			Decepticon,
			Unused9,
			Unused10
		}
	}
}
