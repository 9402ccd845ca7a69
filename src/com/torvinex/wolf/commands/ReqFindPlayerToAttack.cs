/*
 * Describes the battle a client asks for: a stage number, zone id, BattleSetupTO and BattleType,
 * under keys 2 to 5. Every field is optional, and Write leaves out null, empty and zero values, so
 * a reader keeps its defaults for those.
 */
using raksha;
using System;
using System.ComponentModel;

using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// client request player to attack
    /// </summary>


	public class ReqFindPlayerToAttack : ProtoItem
	{
		[DefaultValue(0)]
		public int battleStage = 0;

		[DefaultValue("")]
		public string battleZoneId = string.Empty;

		[DefaultValue(null)]
		public BattleSetupTO battleSetup = null;

		[DefaultValue(BattleType.BTUnknown)]
		public BattleType battleType = BattleType.BTUnknown;

		public ReqFindPlayerToAttack () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            // Reading starts at key 2; a key 1 reaches the default branch and is skipped like
	            // any unknown key.
	            case 2: battleStage = _input.ReadInt(); break;
	            case 3: battleZoneId = _input.ReadString(); break;
	            case 4: battleSetup = (BattleSetupTO) _input.ReadObject(typeof(BattleSetupTO)); break;
	            case 5: battleType = (BattleType) _input.ReadUint(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        if (battleStage != 0)
	        {
	            _output.Write(2u, battleStage);
	        }
	        if (!String.IsNullOrEmpty(battleZoneId))
	        {
	            _output.Write(3u, battleZoneId);
	        }
	        if (battleSetup != null)
	        {
	            _output.Write(4u, battleSetup);
	        }
	        // The enum is compared with 0 rather than with BTUnknown, and when written it is cast
	        // to uint to match the ReadUint in ReadKey.
	        if (battleType != 0)
	        {
	            _output.Write(5u, (uint) battleType);
	        }
	    }
	}
}
