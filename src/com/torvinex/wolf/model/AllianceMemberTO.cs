/*
 * Holds one alliance member's identifier, name, role, honor, stats and flag, converted to and from
 * raksha's field-numbered form. Stats and flag are read as nested objects. Unknown numbers are
 * skipped.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;


namespace com.torvinex.wolf.model
{
    public class AllianceMemberTO : ProtoItem
	{
		/// <summary>
		/// Written on every Write call, even when empty, as is name.
		/// </summary>
		public string clide = string.Empty;

		public string name = string.Empty;

		[DefaultValue("")]
		public string role = string.Empty;

		[DefaultValue(0)]
		public int honor;

		public StatTO[] stats = new StatTO[0];

		[DefaultValue(null)]
		public PersonalFlag flag;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			int key = _key;
			switch (key) {
			case 1:
				this.clide = (_input.ReadString ());
				break;
			case 2:
				this.name = (_input.ReadString ());
				break;
			case 3:
				this.role = (_input.ReadString ());
				break;
			case 4:
				this.honor = (_input.ReadInt ());
				break;
			case 5:
				this.stats = (StatTO[])_input.ReadObjects (typeof(StatTO));
				break;
			case 6:
				this.flag = (PersonalFlag)_input.ReadObject (typeof(PersonalFlag));
				break;
			default:
				_input.Skip ();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			_output.Write (1u, this.clide);
			_output.Write (2u, this.name);
			if (!string.IsNullOrEmpty (this.role))
				_output.Write (3u, this.role);
			// An honor of 0 is left out and reads back as 0 from the field's default.
			if (this.honor != 0)
				_output.Write (4u, this.honor);
			if (this.stats != null)
				_output.Write (5u, 
				               this.stats);
			if (this.flag != null)
				_output.Write (6u, this.flag);
		}


		public AllianceMemberTO ()
		{
		}
	}
}
