/*
 * Holds an entity's numeric settings (hp, level, upgradeSecs and two multipliers) and its arrays
 * of stats, costs and attachment sockets, and moves them to and from the keyed
 * ProtoInput/ProtoOutput stream. ReadKey runs once per key and replaces the matching field. Write
 * emits a field only when it differs from its initializer, so reading that output back leaves
 * every omitted field at its initial value.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EntityTemplate : raksha.RakshaItem {
		
		[DefaultValue(0)]
		public int hp = 0;
		
		[DefaultValue(0)]
		public int level = 0;
		
		[DefaultValue(0)]
		public int upgradeSecs = 0;
		
		public EntityStat[] stats = new EntityStat[] { };
		
		public Resource[] costs = new Resource[] { };
		
		[DefaultValue(1f)]
		public float damageMultiplier = 1f;
		
		[DefaultValue(1f)]
		public float durationMultiplier = 1f;
		
		public AttachmentSocketTemplate[] attachments = new AttachmentSocketTemplate[] { };
		
		public EntityTemplate() {}
		public EntityTemplate(RakshaRoot root) : base(root) {}
		
		/// <summary>
		/// Int fields are read with the Z form, which matches the WriteZ calls in Write, and both
		/// sides must change together. Unknown keys fall to Skip, so extra keys in the stream do
		/// not stop the read.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: hp = _input.ReadIntZ(); break;
				case 5: level = _input.ReadIntZ(); break;
				case 6: upgradeSecs = _input.ReadIntZ(); break;
				case 11: stats = _input.ReadObjects(typeof(EntityStat)) as EntityStat[]; break;
				case 14: costs = _input.ReadObjects(typeof(Resource)) as Resource[]; break;
				case 105: damageMultiplier = _input.ReadFloat(); break;
				case 110: durationMultiplier = _input.ReadFloat(); break;
				case 111: attachments = _input.ReadObjects(typeof(AttachmentSocketTemplate)) as AttachmentSocketTemplate[]; break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (hp != 0) _output.WriteZ(1, hp);
			if (level != 0) _output.WriteZ(5, level);
			if (upgradeSecs != 0) _output.WriteZ(6, upgradeSecs);
			// Object arrays are handed to Write whenever they are non-null, even when empty. An
			// array that ReadObjects returned as the wrong type becomes null under the as cast and
			// is then left out here.
			if (stats != null) _output.Write(11, (ProtoItem[]) stats);
			if (costs != null) _output.Write(14, (ProtoItem[]) costs);
			// The multipliers default to 1f, not 0. For example, a damageMultiplier of 1f is not
			// written and reads back as 1f from the initializer.
			if (damageMultiplier != 1f) _output.Write(105, damageMultiplier);
			if (durationMultiplier != 1f) _output.Write(110, durationMultiplier);
			if (attachments != null) _output.Write(111, (ProtoItem[]) attachments);
		}
		
	}
	
}
