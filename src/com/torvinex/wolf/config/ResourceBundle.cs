/*
 * Describes one shop bundle of a single resource type: an absolute amount, a percentage fill and
 * an optional Resource cost. It reads and writes these as keyed fields. The uiImage property turns
 * uiImage_id into a ScalingSprite from GameConfig on demand and caches it.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Amount of a resource sold in the shop, as a fixed amount or a percentage of the storage cap, at
	/// an optional cost.
	/// </summary>
	public class ResourceBundle : RakshaItem {
		/// <summary>
		/// Has no [DefaultValue], and Write always emits it under key 1, even when empty.
		/// </summary>
		public string id = string.Empty;
		[DefaultValue("")]
		public string name = string.Empty;
		[DefaultValue("")]
		public string uiImage_id = string.Empty;
		/// <summary>
		/// Stored as its uint value; Write omits it when that value is 0, and a reader then keeps
		/// the zero default.
		/// </summary>
		[DefaultValue(ResourceType.NA)]
		public ResourceType type;
		[DefaultValue(0)]
		public int absoluteAmount;
		[DefaultValue(0)]
		public int percentageFill;
		/// <summary>
		/// Null when key 7 is absent.
		/// </summary>
		[DefaultValue(null)]
		public Resource cost;

		public ResourceBundle() : base() {
		}

		public ResourceBundle(RakshaRoot root) : base(root) {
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

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: name = _input.ReadString(); break;
				case 3: uiImage_id = _input.ReadString(); break;
				case 4: type = (ResourceType)_input.ReadUint(); break;
				case 5: absoluteAmount = _input.ReadIntZ(); break;
				case 6: percentageFill = _input.ReadIntZ(); break;
				case 7: cost = (Resource)_input.ReadObject(typeof(Resource)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(name)) _output.Write(2, name);
			if (!string.IsNullOrEmpty(uiImage_id)) _output.Write(3, uiImage_id);
			if (type != 0) _output.Write(4, (uint)type);
			if (absoluteAmount != 0) _output.WriteZ(5, absoluteAmount);
			if (percentageFill != 0) _output.WriteZ(6, percentageFill);
			if (cost != null) _output.Write(7, cost);
		}
	}
}
