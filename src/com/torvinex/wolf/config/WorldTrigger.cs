/*
 * Ties a list of world events and a list of actions to an optional requirement, under a name.
 * Events and actions are polymorphic, so ReadKey hands each element to the matching ReadAndCreate
 * factory to pick its subtype. The requirement and the requirement list are kept as ids and
 * resolved through GameConfig only when their properties are read.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;


namespace com.torvinex.wolf.config {
	public class WorldTrigger : RakshaItem {
		[DefaultValue("")]
		public string name = string.Empty;
		public WorldEvent[] events = new WorldEvent[0];
		[DefaultValue("")]
		public string requirement_id = string.Empty;
		public BaseAction[] actions = new BaseAction[0];
		public string[] requirementList_id = new string[0];

		private RequirementTemplate _requirement;
		private RequirementTemplate[] _requirementList;
		
		public WorldTrigger() {
		}

		public WorldTrigger(RakshaRoot root) : base(root) {
		}
		
		/// <summary>
		/// Reloaded through GetRequirementById whenever _IsPropertyDirty reports _requirement as
		/// stale for requirement_id.
		/// </summary>
		[JsonIgnore]
		public RequirementTemplate requirement {
			get {
				if (_IsPropertyDirty(_requirement, requirement_id)) {
					_requirement = GetDb<GameConfig> ().GetRequirementById (requirement_id);
				}
				return _requirement;
			}
		}
		
		/// <summary>
		/// Resolved once; after _requirementList is set, changes to requirementList_id are not
		/// picked up.
		/// </summary>
		[JsonIgnore]
		public RequirementTemplate[] requirementList {
			get {
				if (_requirementList == null) {
					_requirementList = GetDb<GameConfig> ().GetRequirementsList (requirementList_id);
				}
				return _requirementList;
			}
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					name = _input.ReadString ();
					break;
				case 5:
					// WorldEvent.ReadAndCreate chooses the subtype of each element from the keys
					// inside that element.
					events = (WorldEvent[])_input.ReadObjects (typeof(WorldEvent), WorldEvent.ReadAndCreate);
					break;
				case 6:
					requirement_id = _input.ReadString ();
					break;
				case 7:
					// Actions are read the same way, with BaseAction.ReadAndCreate picking the
					// subtype of each element.
					actions = (BaseAction[])_input.ReadObjects (typeof(BaseAction), BaseAction.ReadAndCreate);
					break;
				case 8:
					requirementList_id = _input.ReadStrings ();
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(name)) {
				_output.Write (1, name);
			}
			if (events != null) {
				_output.Write (5, events);
			}
			if (!string.IsNullOrEmpty(requirement_id)) {
				_output.Write (6, requirement_id);
			}
			if (actions != null) {
				_output.Write (7, actions);
			}
			// Written unconditionally, unlike the other fields, which are skipped when null or
			// empty.
			_output.Write (8, requirementList_id);
		}

	}
}
