/*
 * Describes a shop page as data: ReadKey fills the string ids and two nested item arrays from keys
 * 1 to 6, and Write writes them back under the same keys. The uiImage and requirement properties
 * turn the stored ids into objects from the GameConfig database. Each fetches again only when
 * _IsPropertyDirty reports its cached object stale, and otherwise returns the cached one, so the
 * ids should be set before those properties are read.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Shop page: loose items and item groups, shown while its requirement passes.
	/// </summary>
	public class ShopCategory : RakshaItem {
		public string id = string.Empty;
		[DefaultValue("")]
		public string name = string.Empty;
		[DefaultValue("")]
		public string uiImage_id = string.Empty;
		[DefaultValue("")]
		public string requirement_id = string.Empty;
		/// <summary>
		/// Both arrays start empty rather than null, so callers can loop over a page whose data had
		/// no key 5 or 6.
		/// </summary>
		public ShopCategoryItem[] items = new ShopCategoryItem[0];
		public ShopCategoryGroupItem[] groupItems = new ShopCategoryGroupItem[0];

		public ShopCategory() : base() {
		}

		public ShopCategory(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public ScalingSprite uiImage {
			get {
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
				}
				return _uiImage;
			}
		}
		private ScalingSprite _uiImage;

		[JsonIgnore]
		public RequirementTemplate requirement {
			get {
				if (_IsPropertyDirty(_requirement, requirement_id)) {
					_requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
				}
				return _requirement;
			}
		}
		private RequirementTemplate _requirement;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: name = _input.ReadString(); break;
				case 3: uiImage_id = _input.ReadString(); break;
				case 4: requirement_id = _input.ReadString(); break;
				case 5: items = (ShopCategoryItem[])_input.ReadObjects(typeof(ShopCategoryItem)); break;
				case 6: groupItems = (ShopCategoryGroupItem[])_input.ReadObjects(typeof(ShopCategoryGroupItem)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// id is written even when empty, unlike the other strings, which are skipped when null
			// or empty and so read back as string.Empty.
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(name)) _output.Write(2, name);
			if (!string.IsNullOrEmpty(uiImage_id)) _output.Write(3, uiImage_id);
			if (!string.IsNullOrEmpty(requirement_id)) _output.Write(4, requirement_id);
			if (items != null) _output.Write(5, items);
			if (groupItems != null) _output.Write(6, groupItems);
		}
	}
}
