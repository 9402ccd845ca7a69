/*
 * Uses the same encoding as Vector2f with a third axis: x, y and z go under keys 1 to 3, and zeros
 * are dropped.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;


namespace com.torvinex.wolf.config {
	public class Vector3f : RakshaItem {
		[DefaultValue(0f)]
		public float x;
		[DefaultValue(0f)]
		public float y;
		[DefaultValue(0f)]
		public float z;
		
		public Vector3f() {
		}

		public Vector3f(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					x = _input.ReadFloat ();
					break;
				case 2:
					y = _input.ReadFloat ();
					break;
				case 3:
					z = _input.ReadFloat ();
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		/// <summary>
		/// Example: (1, 0, 0) writes only key 1, and reading it leaves y and z at their 0 defaults,
		/// which gives back the same vector.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (x != 0f) {
				_output.Write (1, x);
			}
			if (y != 0f) {
				_output.Write (2, y);
			}
			if (z != 0f) {
				_output.Write (3, z);
			}
		}

	}
}
