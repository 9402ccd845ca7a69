/*
 * Request to upgrade a building, giving its id, target template id, start time and resource costs.
 * The id and start time are always written. The template id is written only when non-empty and the
 * costs only when non-null, so a reader keeps an empty string or empty array for those.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpgradeBuilding : raksha.ProtoItem {
		public int buildingId;

		[global::System.ComponentModel.DefaultValue("")]
		public string upgradeTargetTemplateId = string.Empty;

		public long startTime;

		public com.torvinex.wolf.config.Resource[] costs = new com.torvinex.wolf.config.Resource[0];

		public ReqUpgradeBuilding() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					buildingId = _input.ReadInt();
					break;
				case 2:
					upgradeTargetTemplateId = _input.ReadString();
					break;
				case 3:
					startTime = _input.ReadLong();
					break;
				case 4:
					// Costs are decoded as Resource objects from the type alone, with no factory
					// callback.
					costs = (com.torvinex.wolf.config.Resource[])_input.ReadObjects(typeof(com.torvinex.wolf.config.Resource));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, buildingId);
		
			if(!string.IsNullOrEmpty(upgradeTargetTemplateId)) {
				_output.Write(2, upgradeTargetTemplateId);
			}
		
			_output.Write(3, startTime);
		
			if(costs != null) {
				_output.Write(4, costs);
			}
		}
	}
}
#pragma warning restore 109
