/*
 * Holds one bundle entry (id, core flag, auto-download priority and extensions) and round-trips it
 * as keyed fields. Write leaves out any value equal to its field default, and ReadKey leaves any
 * field it never sees at that same default.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;


namespace com.torvinex.wolf.config {
	public class UnityAssetBundle : RakshaItem {
		[DefaultValue("")]
		public string id = string.Empty;
		[DefaultValue(false)]
		public bool core;
		[DefaultValue(0)]
		public int autoDownloadPriority;
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		
		public UnityAssetBundle() {
		}

		public UnityAssetBundle(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					id = _input.ReadString ();
					break;
				case 2:
					core = _input.ReadBool ();
					break;
				case 4:
					// Read with ReadIntZ to match the WriteZ call in Write; the two calls must
					// stay paired or the number decodes wrongly.
					autoDownloadPriority = _input.ReadIntZ ();
					break;
				case 1000:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects (typeof(StringKeyStringValuePair));
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id)) {
				_output.Write (1, id);
			}
			if (core) {
				_output.Write (2, core);
			}
			// Zero is the default, so a bundle with priority 0 writes no key 4 and still reads
			// back as 0.
			if (autoDownloadPriority != 0) {
				_output.WriteZ (4, autoDownloadPriority);
			}
			if (extensions != null) {
				_output.Write (1000, extensions);
			}
		}

	}
}
