/*
 * Groups a set of VFXTemplate entries under one id. The templates are nested objects at key 2, and
 * the extensions sit at key 10 rather than the 200 or 1000 used by other config types.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;


namespace com.torvinex.wolf.config {
	public class VFXSetTemplate : RakshaItem {
		public string id = string.Empty;
		public VFXTemplate[] vfx = new VFXTemplate[0];
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		
		public VFXSetTemplate() {
		}

		public VFXSetTemplate(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					id = _input.ReadString ();
					break;
				case 2:
					vfx = (VFXTemplate[])_input.ReadObjects (typeof(VFXTemplate));
					break;
				case 10:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects (typeof(StringKeyStringValuePair));
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// id is written even when empty, so key 1 is present in every output of this type.
			_output.Write (1, id);
			if (vfx != null) {
				_output.Write (2, vfx);
			}
			if (extensions != null) {
				_output.Write (10, extensions);
			}
		}

	}
}
