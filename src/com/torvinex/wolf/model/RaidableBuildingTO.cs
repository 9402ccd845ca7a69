/*
 * Describes one raidable building by an id, two Resource arrays and a type from the nested enum,
 * read and written by key through the raksha ProtoItem base. ReadKey handles keys 1, 2, 3 and 5;
 * key 4 and every other key go to Skip.
 */
namespace com.torvinex.wolf.model {
	public class RaidableBuildingTO : raksha.ProtoItem {
		
		public int buildingId;
		
		public com.torvinex.wolf.config.Resource[] resource = new com.torvinex.wolf.config.Resource[0];
		
		public com.torvinex.wolf.config.Resource[] stolen = new com.torvinex.wolf.config.Resource[0];
		
		[System.ComponentModel.DefaultValueAttribute(RaidableBuildingTO.RaidableBuildingType.Unknown)]
		public RaidableBuildingTO.RaidableBuildingType type;
		
		public RaidableBuildingTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				buildingId = _input.ReadInt();
				return;
			case 2:
				resource = ((com.torvinex.wolf.config.Resource[])(_input.ReadObjects(typeof(com.torvinex.wolf.config.Resource))));
				return;
			case 3:
				stolen = ((com.torvinex.wolf.config.Resource[])(_input.ReadObjects(typeof(com.torvinex.wolf.config.Resource))));
				return;
			case 5:
				type = ((RaidableBuildingTO.RaidableBuildingType)(_input.ReadUint()));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			// buildingId is written on every call, 0 included, while type is left out when it is
			// Unknown.
			_output.Write(1, buildingId);
			if ((resource != null)) {
				_output.Write(2, ((raksha.ProtoItem[])(resource)));
			}
			if ((stolen != null)) {
				_output.Write(3, ((raksha.ProtoItem[])(stolen)));
			}
			if (((int)(type) != ((int)(RaidableBuildingTO.RaidableBuildingType.Unknown)))) {
				_output.Write(5, ((uint)(type)));
			}
		}
		
		#region Enums
		/// <summary>
		/// Members are cast to and from uint on the wire, so their numbers must stay fixed for a
		/// written value to read back as the same member.
		/// </summary>
		public enum RaidableBuildingType {
			
			Unknown = 0,
			
			Mine = 1,
			
			Storage = 2,
			
			Unused1 = 3,
			
			Unused2 = 4,
		}
		#endregion
	}
}
