/*
 * Reports a finished building by id, with an optional upgrade target template id and an array of
 * rewards, as keys 1 to 3.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// finish building upgrade/building/repair request
    /// </summary>


	public class ReqFinishBuilding : ProtoItem
	{
		public int buildingId = 0;

		[DefaultValue("")]
		public string upgradeTargetTemplateId = string.Empty;

		public com.torvinex.wolf.config.BaseReward[] rewards = new com.torvinex.wolf.config.BaseReward[0];

		public ReqFinishBuilding () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: buildingId = _input.ReadInt(); break;
	            case 2: upgradeTargetTemplateId = _input.ReadString(); break;
	            // Rewards are read through ReadObjects with BaseReward.ReadAndCreate passed as the
	            // per-item creator, not just the element type.
	            case 3: rewards = (com.torvinex.wolf.config.BaseReward[]) _input.ReadObjects(typeof(com.torvinex.wolf.config.BaseReward), com.torvinex.wolf.config.BaseReward.ReadAndCreate); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // buildingId is always written, even when 0; the template id is written only when
	        // non-empty, and rewards only when not null.
	        _output.Write(1u, buildingId);
	        if (!String.IsNullOrEmpty(upgradeTargetTemplateId))
	        {
	            _output.Write(2u, upgradeTargetTemplateId);
	        }
	        if (rewards != null)
	        {
	            _output.Write(3u, rewards);
	        }
	    }
	}
}
