/*
 * Holds one movement form for a vehicle on the canvas: height, speed, acceleration, drift, turning
 * rates and a building flag, carried on numbered proto keys. It also has a changeForm_id that the
 * changeForm property resolves to a FormChangeTemplate through GetDb<config.GameConfig>() and
 * caches.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

using System.Diagnostics.CodeAnalysis;
using System.Linq;



namespace com.torvinex.wolf.config {
	// For the spaceship - how to move it around the canvas
	public class CanvasVehicleFormTemplate : RakshaItem {
		/// <summary>
		/// Here id carries DefaultValue("") and Write leaves out key 1 when it is null or empty, so
		/// a record may come back with an empty id.
		/// </summary>
		[DefaultValue("")]
		public String id = string.Empty;  
		[DefaultValue("")]
		public String changeForm_id = string.Empty;
		private FormChangeTemplate _changeForm;  
		/// <summary>
		/// Each float defaults to 0 and is written only when non-zero, so 0 and an absent key read
		/// back the same.
		/// </summary>
		[DefaultValue(0f)]
		public float height;
		[DefaultValue(0f)]
		public float moveSpeed;
		[DefaultValue(0f)]
		public float driftFactor;
		[DefaultValue(false)]
		public bool ignoresBuildings;
		[DefaultValue(0f)]
		public float acceleration;
		[DefaultValue(0f)]
		public float rotateRate;
		[DefaultValue(0f)]
		public float changeMoveDirRate;
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

	  public CanvasVehicleFormTemplate() { }
		public CanvasVehicleFormTemplate(raksha.RakshaRoot root) : base(root) { }

	  /// <summary>
	  /// Looks up again only when _IsPropertyDirty returns true for the cache and changeForm_id.
	  /// </summary>
	  [JsonIgnore]
	  public FormChangeTemplate changeForm { get { if(_IsPropertyDirty(_changeForm, changeForm_id)) { _changeForm = GetDb<config.GameConfig>().GetFormChangeById(changeForm_id); } return _changeForm; } }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: id = _input.ReadString(); break;
				case 2: changeForm_id = _input.ReadString(); break;
				case 5: height = _input.ReadFloat(); break;
				case 6: moveSpeed = _input.ReadFloat(); break;
				case 7: driftFactor = _input.ReadFloat(); break;
				case 8: ignoresBuildings = _input.ReadBool(); break;
				case 9: acceleration = _input.ReadFloat(); break;
				case 10: rotateRate = _input.ReadFloat(); break;
				case 11: changeMoveDirRate = _input.ReadFloat(); break;
				case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Keys 3 and 4 are neither read nor written, and ReadKey sends them, like any other
		/// unknown key, to Skip.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if(!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if(!string.IsNullOrEmpty(changeForm_id)) { _output.Write(2, changeForm_id); }
			if(height != 0) { _output.Write(5, height); }
			if(moveSpeed != 0) { _output.Write(6, moveSpeed); }
			if(driftFactor != 0) { _output.Write(7, driftFactor); }
			if(ignoresBuildings) { _output.Write(8, ignoresBuildings); }
			if(acceleration != 0) { _output.Write(9, acceleration); }
			if(rotateRate != 0) { _output.Write(10, rotateRate); }
			if(changeMoveDirRate != 0) { _output.Write(11, changeMoveDirRate); }
			if(extensions != null) { _output.Write(100, extensions); }
		}
  }
}
