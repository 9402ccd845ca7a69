/*
 * One node in a villager path graph, holding position, facing, flags, ranges and the ids of linked
 * nodes and abilities. Links and abilities are kept as id arrays for serialisation. The links and
 * abilities properties turn those ids into objects through GameConfig the first time they are
 * read.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;


namespace com.torvinex.wolf.config {
	public class VillagerPathNode : RakshaItem {
		[DefaultValue(0f)]
		public float x;
		[DefaultValue(0f)]
		public float y;
		[DefaultValue(0f)]
		public float facing;
		[DefaultValue(false)]
		public bool entry;
		[DefaultValue(false)]
		public bool returnable;
		[DefaultValue(0f)]
		public float z;
		/// <summary>
		/// posRange, abilityChance and priorityPaths have non-zero defaults. Write compares against
		/// these same values, so the initializers and the checks in Write must change together.
		/// </summary>
		[DefaultValue(0.25f)]
		public float posRange = 0.25f;
		[DefaultValue(1f)]
		public float abilityChance = 1f;
		[DefaultValue(1)]
		public int priorityPaths = 1;

		public string id = string.Empty;
		public string[] links_id = new string[0];
		public string[] abilities_id = new string[0];
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		private VillagerPathNode[] _links;
		private AbilityTemplate[] _abilities;
		
		public VillagerPathNode() {
		}

		public VillagerPathNode(RakshaRoot root) : base(root) {
		}
		
		/// <summary>
		/// Caches the first non-null result; once _links is set, later edits to links_id are not
		/// reflected.
		/// </summary>
		[JsonIgnore]
		public VillagerPathNode[] links {
			get {
				if (_links == null) {
					_links = GetDb<GameConfig> ().GetVillagerPathsList (links_id);
				}
				return _links;
			}
		}
		
		/// <summary>
		/// Uses the same caching as links: the list is resolved once from abilities_id via
		/// GetAbilitiesList.
		/// </summary>
		[JsonIgnore]
		public AbilityTemplate[] abilities {
			get {
				if (_abilities == null) {
					_abilities = GetDb<GameConfig> ().GetAbilitiesList (abilities_id);
				}
				return _abilities;
			}
		}
		
		/// <summary>
		/// z is key 13, after the other scalars; key 2 has no case, so it is skipped like any
		/// unknown key.
		/// </summary>
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					id = _input.ReadString ();
					break;
				case 3:
					x = _input.ReadFloat ();
					break;
				case 4:
					y = _input.ReadFloat ();
					break;
				case 5:
					facing = _input.ReadFloat ();
					break;
				case 6:
					links_id = _input.ReadStrings ();
					break;
				case 7:
					entry = _input.ReadBool ();
					break;
				case 8:
					returnable = _input.ReadBool ();
					break;
				case 9:
					posRange = _input.ReadFloat ();
					break;
				case 10:
					abilities_id = _input.ReadStrings ();
					break;
				case 11:
					abilityChance = _input.ReadFloat ();
					break;
				case 12:
					priorityPaths = _input.ReadIntZ ();
					break;
				case 13:
					z = _input.ReadFloat ();
					break;
				case 200:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects (typeof(StringKeyStringValuePair));
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		/// <summary>
		/// id, links_id and abilities_id are written on every call; the other scalars are written
		/// only when they differ from their defaults.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			_output.Write (1, id);
			if (x != 0f) {
				_output.Write (3, x);
			}
			if (y != 0f) {
				_output.Write (4, y);
			}
			if (facing != 0f) {
				_output.Write (5, facing);
			}
			_output.Write (6, links_id);
			if (entry) {
				_output.Write (7, entry);
			}
			if (returnable) {
				_output.Write (8, returnable);
			}
			// Example: a posRange of 0.25 writes nothing and reads back as 0.25 from the
			// initializer, while a posRange of 0.5 is written under key 9.
			if (posRange != 0.25f) {
				_output.Write (9, posRange);
			}
			_output.Write (10, abilities_id);
			if (abilityChance != 1f) {
				_output.Write (11, abilityChance);
			}
			if (priorityPaths != 1) {
				// Signed form, paired with ReadIntZ in ReadKey.
				_output.WriteZ (12, priorityPaths);
			}
			if (z != 0f) {
				_output.Write (13, z);
			}
			if (extensions != null) {
				_output.Write (200, extensions);
			}
		}

	}
}
