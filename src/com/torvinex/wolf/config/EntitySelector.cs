/*
 * Carries an entity id, a template id and an optional nested BuildingSelector. Each is written
 * only when set, under keys 1, 2 and 5, and ReadKey restores the same keys and skips any other.
 */
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class EntitySelector: raksha.RakshaItem
    {
		[DefaultValue("")]
		public string entityId = string.Empty;
		[DefaultValue("")]
		public string templateId = string.Empty;
		[DefaultValue(null)]
		public BuildingSelector building;

		public EntitySelector()
		{
		}

		public EntitySelector(raksha.RakshaRoot root) : base(root)
		{
		}
		
		public override void Write(raksha.ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(entityId)) _output.Write(1, entityId);
			if(!string.IsNullOrEmpty(templateId)) _output.Write(2, templateId);
			// A null building writes nothing, so a reload leaves building null.
			if(building!=null) _output.Write(5, building);
		
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch(_key)
			{
				case 1: entityId = _input.ReadString(); break;
				case 2: templateId = _input.ReadString(); break;
				case 5: building = (BuildingSelector)_input.ReadObject(typeof(BuildingSelector)); break;
				default: _input.Skip(); break;
			}
		}


    }

}
