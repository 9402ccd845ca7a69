/*
 * Request describing a technique upgrade for one troop id, with the technique level and step
 * counts before and after, under keys 1 to 5. Write emits all five fields unconditionally in key
 * order. ReadKey maps each key back to its field and skips any other key.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpgradeTechnique : raksha.ProtoItem {
		public int techniqueLevelBefore;

		public int techniqueLevelAfter;

		public int stepsBefore;

		public int stepsAfter;

		public string troopId = string.Empty;

		public ReqUpgradeTechnique() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					troopId = _input.ReadString();
					break;
				case 2:
					techniqueLevelBefore = _input.ReadInt();
					break;
				case 3:
					techniqueLevelAfter = _input.ReadInt();
					break;
				case 4:
					stepsBefore = _input.ReadInt();
					break;
				case 5:
					stepsAfter = _input.ReadInt();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, troopId);
			_output.Write(2, techniqueLevelBefore);
			_output.Write(3, techniqueLevelAfter);
			_output.Write(4, stepsBefore);
			_output.Write(5, stepsAfter);
		}
	}
}
#pragma warning restore 109
