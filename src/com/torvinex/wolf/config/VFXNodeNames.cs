/*
 * Lists the node names for one id and VFXNodeType, read and written as three keyed fields.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;


namespace com.torvinex.wolf.config {
	public class VFXNodeNames : RakshaItem {
		[DefaultValue(VFXNodeType.NoType)]
		public VFXNodeType type;
		[DefaultValue("")]
		public string id = string.Empty;
		public string[] nodeNames = new string[0];
		
		public VFXNodeNames() {
		}

		public VFXNodeNames(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					id = _input.ReadString ();
					break;
				case 2:
					// The value is read as an unsigned number and cast through int to the enum.
					// Write sends the enum cast to uint, so both sides agree on the numbering.
					type = (VFXNodeType)((int)_input.ReadUint ());
					break;
				case 3:
					nodeNames = _input.ReadStrings ();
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
			if (type!=VFXNodeType.NoType) {
				_output.Write (2, (uint)type);
			}
			// Written with no null or empty check, unlike id and type.
			_output.Write (3, nodeNames);
		}

	}
}
