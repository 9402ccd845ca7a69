/*
 * Ties an id to a nested BattleZoneTemplate and an IntRange of points. Both nested objects are
 * read as single objects and stay null until their key is read.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EventBattleZoneTemplate : raksha.RakshaItem {
		
		public string id = string.Empty;
		
		[DefaultValue(null)]
		public BattleZoneTemplate battleZoneConfig = null;
		
		[DefaultValue(null)]
		public IntRange pointsRange = null;
		
		public EventBattleZoneTemplate() {}
		public EventBattleZoneTemplate(RakshaRoot root) : base(root) {}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: battleZoneConfig = _input.ReadObject(typeof(BattleZoneTemplate)) as BattleZoneTemplate; break;
				case 3: pointsRange = _input.ReadObject(typeof(IntRange)) as IntRange; break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// id has no DefaultValue attribute and is written even when empty, unlike the nested
			// objects, which are written only when non-null.
			_output.Write(1, id);
			if (battleZoneConfig != null) _output.Write(2, battleZoneConfig);
			if (pointsRange != null) _output.Write(3, pointsRange);
		}
		
	}
	
}
