/*
 * Describes one stat: a name, an icon resolved from icon_id through GetDb<GameConfig>(), numeric
 * and text values, a type, a tooltip, two flags, and nested subStats of the same class. Write
 * omits each field that still holds its default, and ReadKey maps keys 1 to 10 back, so nested
 * stats travel inside key 8 as EntityStat arrays.
 */
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class EntityStat: raksha.RakshaItem
    {
		[DefaultValue("")]
		public string name = string.Empty;
		[DefaultValue("")]
		public string icon_id = string.Empty;

		UnityAsset _icon;

		public EntityStat()
		{
		}

		public EntityStat(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public UnityAsset icon
		{
			get
			{
				if (_IsPropertyDirty(_icon, icon_id))
				{
					_icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
				}
				return _icon;
			}
		}
		
		[DefaultValue(0f)]
		public float value;
		[DefaultValue("")]
		public string textValue = string.Empty;
		[DefaultValue(0f)]
		public float maxValue;
		/// <summary>
		/// The type is stored as its uint value under key 6 and cast back on read, and
		/// EntityStatType.Number is omitted. Changing the enum's numeric values would change what
		/// saved numbers mean.
		/// </summary>
		[DefaultValue(EntityStatType.Number)]
		public EntityStatType type = EntityStatType.Number;
		[DefaultValue("")]
		public string tooltip = string.Empty;
		
		[DefaultValue(false)]
		public bool modifiedByEffect;
		[DefaultValue(false)]
		public bool lessIsBetter;
		
		public EntityStat[] subStats = new EntityStat[0];

		public override void Write(raksha.ProtoOutput _output)
		{
			if(name!=string.Empty) _output.Write(1, name);
			if(!string.IsNullOrEmpty(icon_id)) _output.Write(2, icon_id);
			if(value!=0f) _output.Write(3, value);
			if(textValue!=string.Empty) _output.Write(4, textValue);
			if(maxValue!=0f) _output.Write(5, maxValue);
			if(type!=EntityStatType.Number) _output.Write(6, (uint)type);
			if(!string.IsNullOrEmpty(tooltip)) _output.Write(7, tooltip);
			if(subStats!=null) _output.Write(8, subStats);
			// The bools are written only when true, so an absent key 9 or 10 leaves the field
			// false.
			if(modifiedByEffect) _output.Write(9, modifiedByEffect);
			if(lessIsBetter) _output.Write(10, lessIsBetter);
		
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch(_key)
			{
				case 1: name = _input.ReadString(); break;
				case 2: icon_id = _input.ReadString(); break;
				case 3: value = _input.ReadFloat(); break;
				case 4: textValue = _input.ReadString(); break;
				case 5: maxValue = _input.ReadFloat(); break;
				case 6: type = (EntityStatType)_input.ReadUint(); break;
				case 7: tooltip = _input.ReadString(); break;
				case 8: subStats = (EntityStat[])_input.ReadObjects(typeof(EntityStat)); break;
				case 9: modifiedByEffect = _input.ReadBool(); break;
				case 10: lessIsBetter = _input.ReadBool(); break;
				default: _input.Skip(); break;
			}
		}


    }

}
