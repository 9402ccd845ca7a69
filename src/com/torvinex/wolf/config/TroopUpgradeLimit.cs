/*
 * Holds one upgrade cap for a troop class: a maximum level, plus ids that point at a troop class
 * and a building template in GameConfig. ReadKey fills fields from keyed input one key at a time,
 * and Write emits them back under the same keys. The troopClass and workshop properties turn the
 * stored ids into config objects when _IsPropertyDirty flags their cache.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{

	// This is an auto generated file.


	// Define a basic data item with all attributes having sensible default values.
	
	public class TroopUpgradeLimit : RakshaItem
	{
		public TroopUpgradeLimit() {}
		public TroopUpgradeLimit(RakshaRoot root) : base(root) {}

		public string id = string.Empty;

		[DefaultValue("")]
		public string troopClass_id = string.Empty;

		private TroopClass _troopClass;
		[JsonIgnoreAttribute]
		public TroopClass troopClass
		{
			get
			{
				// The lookup runs again only when _IsPropertyDirty reports the cached object out
				// of step with troopClass_id, so repeated reads reuse one lookup.
				if (_IsPropertyDirty(_troopClass, this.troopClass_id))
					_troopClass = GetDb<GameConfig>().GetTroopClasseById (this.troopClass_id);
				return _troopClass;
			}
		}

		[DefaultValue(0)]
		public int maxLevel;

		[DefaultValue("")]
		public string workshop_id = string.Empty;

		private BuildingTemplate _workshop;
		[JsonIgnoreAttribute]
		public BuildingTemplate workshop
		{
			get
			{
				if (_IsPropertyDirty(_workshop, this.workshop_id))
					_workshop = GetDb<GameConfig>().GetBuildingById (this.workshop_id);
				return _workshop;
			}
		}

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// Key numbers are the wire identity of each field, and unlisted keys are skipped, so
			// input that carries other keys still loads.
			switch (_key)
			{
				case 1:
						this.id = _input.ReadString();
						break;
				case 3:
						this.troopClass_id = _input.ReadString();
						break;
				case 4:
						this.maxLevel = _input.ReadIntZ();
						break;
				case 6:
						this.workshop_id = _input.ReadString();
						break;
				case 1000:
						this.extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[];
						break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// id is written even when empty. The other fields are left out at their defaults, and
			// a reader then keeps the field initializers.
			_output.Write(1, this.id);
			if (!string.IsNullOrEmpty (this.troopClass_id)) 
				_output.Write(3, this.troopClass_id);
			if (this.maxLevel != 0) 
				_output.WriteZ(4, this.maxLevel);
			if (!string.IsNullOrEmpty (this.workshop_id)) 
				_output.Write(6, this.workshop_id);
			if (this.extensions != null) 
				_output.Write(1000, this.extensions);
		}
	

	}
}
