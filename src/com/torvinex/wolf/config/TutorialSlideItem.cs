/*
 * Describes one entry on a tutorial slide: title, description, an image asset id resolved lazily
 * through GetDb<GameConfig>(), and a per-faction list of FactionPrefab entries. ReadKey and Write
 * map these to keys 1 to 4.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{

	// This is an auto generated file.


	// Define a basic data item with all attributes having sensible default values.
	
	public class TutorialSlideItem : RakshaItem
	{
		public TutorialSlideItem() {}
		public TutorialSlideItem(RakshaRoot root) : base(root) {}

		[DefaultValue("")]
		public string title = string.Empty;

		[DefaultValue("")]
		public string desc = string.Empty;

		[DefaultValue("")]
		public string image_id = string.Empty;

		private UnityAsset _image;
		[JsonIgnoreAttribute]
		public UnityAsset image
		{
			get
			{
				// The lookup runs again when _IsPropertyDirty flags the cached asset against
				// image_id.
				if (_IsPropertyDirty(_image, this.image_id))
					_image = GetDb<GameConfig>().GetUnityAssetById (this.image_id);
				return _image;
			}
		}

		public FactionPrefab[] uiImageByFaction = new FactionPrefab[0];

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
						this.title = _input.ReadString();
						break;
				case 2:
						this.desc = _input.ReadString();
						break;
				case 3:
						this.image_id = _input.ReadString();
						break;
				case 4:
						this.uiImageByFaction = _input.ReadObjects(typeof(FactionPrefab)) as FactionPrefab[];
						break;
				default:
					_input.Skip();
					break;
			}
		}

		/// <summary>
		/// This type has no id field, so key 1 carries the title and every field is optional on
		/// write.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.title != string.Empty) 
				_output.Write(1, this.title);
			if (this.desc != string.Empty) 
				_output.Write(2, this.desc);
			if (!string.IsNullOrEmpty (this.image_id)) 
				_output.Write(3, this.image_id);
			if (this.uiImageByFaction != null) 
				_output.Write(4, this.uiImageByFaction);
		}
	

	}
}
