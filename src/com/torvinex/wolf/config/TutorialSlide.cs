/*
 * Defines one tutorial slide: dialog and panel prefab ids resolved to UnityAssets on demand, title
 * and call-to-action strings, an int visibleItems, and a list of nested TutorialSlideItem records.
 * ReadKey and Write map these to keys 1 to 8, and Write leaves out optional fields at their
 * defaults.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{

	// This is an auto generated file.


	// Define a basic data item with all attributes having sensible default values.
	
	public class TutorialSlide : RakshaItem
	{
		public TutorialSlide() {}
		public TutorialSlide(RakshaRoot root) : base(root) {}

		public string id = string.Empty;

		[DefaultValue("")]
		public string dialogPrefab_id = string.Empty;

		private UnityAsset _dialogPrefab;
		[JsonIgnoreAttribute]
		public UnityAsset dialogPrefab
		{
			get
			{
				// Both prefab properties call GetUnityAssetById and re-resolve when
				// _IsPropertyDirty flags the cache against their own id.
				if (_IsPropertyDirty(_dialogPrefab, this.dialogPrefab_id))
					_dialogPrefab = GetDb<GameConfig>().GetUnityAssetById (this.dialogPrefab_id);
				return _dialogPrefab;
			}
		}

		[DefaultValue("")]
		public string panelPrefab_id = string.Empty;

		private UnityAsset _panelPrefab;
		[JsonIgnoreAttribute]
		public UnityAsset panelPrefab
		{
			get
			{
				if (_IsPropertyDirty(_panelPrefab, this.panelPrefab_id))
					_panelPrefab = GetDb<GameConfig>().GetUnityAssetById (this.panelPrefab_id);
				return _panelPrefab;
			}
		}

		[DefaultValue("")]
		public string title = string.Empty;

		[DefaultValue("")]
		public string cta = string.Empty;

		[DefaultValue(0)]
		public int visibleItems;

		public TutorialSlideItem[] items = new TutorialSlideItem[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// visibleItems uses key 8 although it is declared before items; only the key number ties a
		/// field to the data.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
						this.id = _input.ReadString();
						break;
				case 2:
						this.dialogPrefab_id = _input.ReadString();
						break;
				case 3:
						this.panelPrefab_id = _input.ReadString();
						break;
				case 4:
						this.title = _input.ReadString();
						break;
				case 5:
						this.cta = _input.ReadString();
						break;
				case 6:
						// Replaces the whole array, with entries read as TutorialSlideItem
						// objects.
						this.items = _input.ReadObjects(typeof(TutorialSlideItem)) as TutorialSlideItem[];
						break;
				case 7:
						this.extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[];
						break;
				case 8:
						this.visibleItems = _input.ReadIntZ();
						break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// id is always written, even when empty, unlike the optional fields after it.
			_output.Write(1, this.id);
			if (!string.IsNullOrEmpty (this.dialogPrefab_id)) 
				_output.Write(2, this.dialogPrefab_id);
			if (!string.IsNullOrEmpty (this.panelPrefab_id)) 
				_output.Write(3, this.panelPrefab_id);
			// Compared with string.Empty rather than IsNullOrEmpty, so an empty title is left out
			// and the reader keeps the empty initializer.
			if (this.title != string.Empty) 
				_output.Write(4, this.title);
			if (this.cta != string.Empty) 
				_output.Write(5, this.cta);
			if (this.items != null) 
				_output.Write(6, this.items);
			if (this.extensions != null) 
				_output.Write(7, this.extensions);
			if (this.visibleItems != 0) 
				_output.WriteZ(8, this.visibleItems);
		}
	

	}
}
