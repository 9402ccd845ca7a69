/*
 * Describes one asset entry by id and path and links it to a UnityAssetBundle through bundle_id.
 * ReadKey and Write move these values to and from keyed fields. The bundle property resolves
 * bundle_id against the GameConfig database only when the bundle is first asked for, and keeps the
 * result in _bundle.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;


namespace com.torvinex.wolf.config {
	public class UnityAsset : RakshaItem {
		[DefaultValue("")]
		public string id = string.Empty;
		[DefaultValue("")]
		public string path = string.Empty;
		[DefaultValue("extra")]
		public string bundle_id = "extra";
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		[DefaultValue(false)]
		public bool forceInclude;

		private UnityAssetBundle _bundle;
		
		public UnityAsset() {
		}

		public UnityAsset(RakshaRoot root) : base(root) {
		}
		
		/// <summary>
		/// Runs the GameConfig lookup again whenever _IsPropertyDirty reports _bundle as stale for
		/// the current bundle_id; otherwise it returns the cached bundle.
		/// </summary>
		[JsonIgnore]
		public UnityAssetBundle bundle {
			get {
				if (_IsPropertyDirty(_bundle, bundle_id)) {
					_bundle = GetDb<GameConfig> ().GetUnityAssetBundleById (bundle_id);
				}
				return _bundle;
			}
		}
		
		/// <summary>
		/// Unknown keys are skipped, so data that carries extra fields still loads; key 1000 holds
		/// the extensions array.
		/// </summary>
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					id = _input.ReadString ();
					break;
				case 2:
					path = _input.ReadString ();
					break;
				case 3:
					bundle_id = _input.ReadString ();
					break;
				case 4:
					forceInclude = _input.ReadBool ();
					break;
				case 1000:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects (typeof(StringKeyStringValuePair));
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		/// <summary>
		/// Example: a default asset with empty id and path writes only key 3 ("extra") and passes
		/// the empty extensions array under key 1000.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id)) {
				_output.Write (1, id);
			}
			if (!string.IsNullOrEmpty(path)) {
				_output.Write (2, path);
			}
			// This checks only for null, not for empty. An empty bundle_id is still written, so it
			// reads back empty instead of falling back to the field default "extra".
			if (bundle_id != null) {
				_output.Write (3, bundle_id);
			}
			if (forceInclude) {
				_output.Write (4, forceInclude);
			}
			if (extensions != null) {
				_output.Write (1000, extensions);
			}
		}

	}
}
