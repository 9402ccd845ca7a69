/*
 * Describes one emblem layer: an id, extension pairs, and an image resolved from image_id through
 * GetDb<GameConfig>() and cached until _IsPropertyDirty returns true. Write and ReadKey use keys
 * 1, 2 and 1000.
 */
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class EmblemLayer: raksha.RakshaItem
    {
		public string id = string.Empty;
		[DefaultValue("")]
		public string image_id = string.Empty;

		UnityAsset _image;

		public EmblemLayer()
		{
		}

		public EmblemLayer(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public UnityAsset image
		{
			get
			{
				if (_IsPropertyDirty(_image, image_id))
				{
					_image = GetDb<GameConfig>().GetUnityAssetById(image_id);
				}
				return _image;
			}
		}
		
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public override void Write(raksha.ProtoOutput _output)
		{
			// Unlike image_id, the id is written unconditionally, so even an empty id reaches
			// _output.Write under key 1.
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(image_id)) _output.Write(2, image_id);
			if(extensions!=null) _output.Write(1000, extensions);
		
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch(_key)
			{
				case 1: id = _input.ReadString(); break;
				case 2: image_id = _input.ReadString(); break;
				case 1000: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				default: _input.Skip(); break;
			}
		}


    }

}
