/*
 * Describes an entrance: height, move speed, drift, two flags for walls and defences, an id, an
 * optional form change and string extensions. ReadKey and Write map these fields to fixed keys,
 * and Write skips zero floats, false flags and empty strings. changeForm turns changeForm_id into
 * a FormChangeTemplate through GetDb<GameConfig>().
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EntranceTemplate : raksha.RakshaItem {
		
		[DefaultValue((float)0)]
		public float height = 0;
		
		[DefaultValue((float)0)]
		public float moveSpeed = 0;
		
		[DefaultValue((float)0)]
		public float driftFactor = 0;
		
		[DefaultValue(false)]
		public bool ignoresWalls = false;
		
		[DefaultValue(false)]
		public bool ignoredByDefences = false;
		
		[DefaultValue("")]
		public string id = string.Empty;
		
		[DefaultValue("")]
		public string changeForm_id = string.Empty;
		
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] { };
		
		public EntranceTemplate() {}
		public EntranceTemplate(RakshaRoot root) : base(root) {}
		
		/// <summary>
		/// This lookup is gated by _IsPropertyDirty on the cached object and changeForm_id, not by
		/// a plain null check like the array properties in the other templates.
		/// </summary>
		[JsonIgnore]
		public FormChangeTemplate changeForm
		{
			get
			{
				if( _IsPropertyDirty(_changeForm, changeForm_id) ) _changeForm  = GetDb<GameConfig>().GetFormChangeById(changeForm_id);
				return _changeForm;
			}
		}
		private FormChangeTemplate _changeForm;
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: changeForm_id = _input.ReadString(); break;
				case 5: height = _input.ReadFloat(); break;
				case 6: moveSpeed = _input.ReadFloat(); break;
				case 7: driftFactor = _input.ReadFloat(); break;
				case 8: ignoresWalls = _input.ReadBool(); break;
				case 9: ignoredByDefences = _input.ReadBool(); break;
				// Extensions sit on key 100, apart from keys 1 to 9. If the as cast fails,
				// extensions becomes null, and Write then skips it.
				case 100: extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[]; break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
			if (!string.IsNullOrEmpty(changeForm_id)) _output.Write(2, changeForm_id);
			// Floats are compared with an exact 0, so a tiny non-zero value such as 0.0001f is
			// still written.
			if (height != 0) _output.Write(5, height);
			if (moveSpeed != 0) _output.Write(6, moveSpeed);
			if (driftFactor != 0) _output.Write(7, driftFactor);
			if (ignoresWalls) _output.Write(8, ignoresWalls);
			if (ignoredByDefences) _output.Write(9, ignoredByDefences);
			if (extensions != null) _output.Write(100, (ProtoItem[]) extensions);
		}
		
	}
	
}
