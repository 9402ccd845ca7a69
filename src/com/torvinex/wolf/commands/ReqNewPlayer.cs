/*
 * Carries the data for a new player: a village template id and a village name, with an optional
 * PersonalFlag object, as keys 1 to 3.
 */
using raksha;
using System.ComponentModel;

using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// new player request
    /// </summary>


	public class ReqNewPlayer : ProtoItem
	{
		public string villageTemplateId = string.Empty;

		public string villageName = string.Empty;

		[DefaultValue(null)]
		public PersonalFlag flag = null;

		public ReqNewPlayer () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: villageTemplateId = _input.ReadString(); break;
	            case 2: villageName = _input.ReadString(); break;
	            case 3: flag = (PersonalFlag) _input.ReadObject(typeof(PersonalFlag)); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // Both strings are written even when empty; the flag is written only when not null,
	        // and without key 3 a reader leaves flag null.
	        _output.Write(1u, villageTemplateId);
	        _output.Write(2u, villageName);
	        if (flag != null)
	        {
	            _output.Write(3u, flag);
	        }
	    }
	}
}
