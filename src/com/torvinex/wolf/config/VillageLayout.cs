/*
 * A village layout is a list of LayoutEntity objects, read and written as nested objects under key
 * 1; unknown keys are skipped when reading.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;


namespace com.torvinex.wolf.config {
	public class VillageLayout : RakshaItem {
		public LayoutEntity[] entities = new LayoutEntity[0];
		
		public VillageLayout() {
		}

		public VillageLayout(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					entities = (LayoutEntity[])_input.ReadObjects (typeof(LayoutEntity));
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (entities != null) {
				_output.Write (1, entities);
			}
		}

	}
}
