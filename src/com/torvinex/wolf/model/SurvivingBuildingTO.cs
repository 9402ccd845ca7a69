/*
 * Pairs a building id string with a float health percentage under keys 1 and 2.
 */
namespace com.torvinex.wolf.model {
	public class SurvivingBuildingTO : raksha.ProtoItem {
		
		public string buildingId = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(0F)]
		public float healthPercentage;
		
		public SurvivingBuildingTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				buildingId = _input.ReadString();
				return;
			case 2:
				healthPercentage = _input.ReadFloat();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, buildingId);
			// The float is compared with 0, so both 0 and -0 are omitted, while a NaN, which never
			// equals 0, is written.
			if ((healthPercentage != 0)) {
				_output.Write(2, healthPercentage);
			}
		}
	}
}
