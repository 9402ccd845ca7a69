/*
 * Wraps a list of VFXNodeNames entries plus extensions. Each entry is read and written as a nested
 * object under key 1, and the extensions go under key 200.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;


namespace com.torvinex.wolf.config {
	public class VFXNodeConfig : RakshaItem {
		public VFXNodeNames[] vfxNodeNames = new VFXNodeNames[0];
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		
		public VFXNodeConfig() {
		}

		public VFXNodeConfig(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					vfxNodeNames = (VFXNodeNames[])_input.ReadObjects (typeof(VFXNodeNames));
					break;
				case 200:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects (typeof(StringKeyStringValuePair));
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// A null array writes nothing, and on reading the field then keeps its empty-array
			// initializer.
			if (vfxNodeNames != null) {
				_output.Write (1, vfxNodeNames);
			}
			if (extensions != null) {
				_output.Write (200, extensions);
			}
		}

	}
}
