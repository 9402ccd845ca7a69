/*
 * Stores a two-float value as keys 1 and 2. A zero coordinate is not written, and because float
 * fields start at 0 a missing key reads back as 0; for example, (0, 3.5) is sent as key 2 only.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;


namespace com.torvinex.wolf.config {
	public class Vector2f : RakshaItem {
		[DefaultValue(0f)]
		public float x;
		[DefaultValue(0f)]
		public float y;
		
		public Vector2f() {
		}

		public Vector2f(RakshaRoot root) : base(root) {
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
				default:
					_input.Skip ();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (x != 0f) {
				_output.Write (1, x);
			}
			if (y != 0f) {
				_output.Write (2, y);
			}
		}

	}
}
