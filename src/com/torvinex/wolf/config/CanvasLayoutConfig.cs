/*
 * Describes the tile grid of a canvas as a RakshaItem: size, corner cuts, edge walkability flags,
 * landing zones, fixed building positions, shuttle effect ids and timed approach paths, all on
 * numbered proto keys. ReadKey and Write mirror each other key for key. Write leaves out fields at
 * their defaults, and the initializers that ReadKey never touches supply those values. The two
 * shuttle effect ids resolve to UnityAsset objects through GetDb<config.GameConfig>() only when
 * their properties are read.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

using System.Diagnostics.CodeAnalysis;
using System.Linq;



namespace com.torvinex.wolf.config {
	// Generic canvas layout - walkable tiles, size etc
	public class CanvasLayoutConfig : RakshaItem {
		public String id = string.Empty;  
		/// <summary>
		/// Width, height and the four cut values are integers read with ReadIntZ and written with
		/// WriteZ, so the two calls must stay paired.
		/// </summary>
		[DefaultValue(0)]
		public int width;
		[DefaultValue(0)]
		public int height;
		[DefaultValue(0)]
		public int cutTopLeft;
		[DefaultValue(0)]
		public int cutTopRight;
		[DefaultValue(0)]
		public int cutBottomLeft;
		[DefaultValue(0)]
		public int cutBottomRight;
		/// <summary>
		/// All eight walkability flags default to false and are written only when true, so a record
		/// lists just the walkable sides and corners.
		/// </summary>
		[DefaultValue(false)]
		public bool walkableTopLeft;
		[DefaultValue(false)]
		public bool walkableTopRight;
		[DefaultValue(false)]
		public bool walkableBottomLeft;
		[DefaultValue(false)]
		public bool walkableBottomRight;
		[DefaultValue(false)]
		public bool walkableTop;
		[DefaultValue(false)]
		public bool walkableBottom;
		[DefaultValue(false)]
		public bool walkableLeft;
		[DefaultValue(false)]
		public bool walkableRight;
		public LandingPadTemplate[] landingZones = new LandingPadTemplate[0];
		public BuildingPosition[] setBuildingPositions = new BuildingPosition[0];
		[DefaultValue("")]
		public String shuttleLandingVfx_id = string.Empty;
		private UnityAsset _shuttleLandingVfx;  
		[DefaultValue("")]
		public String shuttleLaunchVfx_id = string.Empty;
		private UnityAsset _shuttleLaunchVfx;  
		[DefaultValue(null)]
		public TimedPath approachToHoldingPoint;
		/// <summary>
		/// The initializer, DefaultValue and the Write check all use 5f. At 5f, Write emits nothing
		/// for key 24 and the reader's initializer gives 5f again; 3f is written and read back as
		/// 3f. Changing only one of the three makes an omitted value read back differently from
		/// what was set.
		/// </summary>
		[DefaultValue(5f)]
		public float initialApproachDuration = 5f;
		[DefaultValue(null)]
		public TimedPath homeCanvasBattlePath;
		[DefaultValue(null)]
		public TimedPath homeCanvasReturnPath;
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

	  public CanvasLayoutConfig() { }
		public CanvasLayoutConfig(raksha.RakshaRoot root) : base(root) { }

	  /// <summary>
	  /// Resolved again when _IsPropertyDirty returns true for the cache and shuttleLandingVfx_id.
	  /// shuttleLaunchVfx below does the same with its own id and cache.
	  /// </summary>
	  [JsonIgnore]
	  public UnityAsset shuttleLandingVfx { get { if(_IsPropertyDirty(_shuttleLandingVfx, shuttleLandingVfx_id)) { _shuttleLandingVfx = GetDb<config.GameConfig>().GetUnityAssetById(shuttleLandingVfx_id); } return _shuttleLandingVfx; } }
	  [JsonIgnore]
	  public UnityAsset shuttleLaunchVfx { get { if(_IsPropertyDirty(_shuttleLaunchVfx, shuttleLaunchVfx_id)) { _shuttleLaunchVfx = GetDb<config.GameConfig>().GetUnityAssetById(shuttleLaunchVfx_id); } return _shuttleLaunchVfx; } }

		/// <summary>
		/// Keys with no case, such as 11, 17 and 22, fall to Skip along with any unknown key, so
		/// the rest of the record is still read.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: id = _input.ReadString(); break;
				case 2: width = _input.ReadIntZ(); break;
				case 3: height = _input.ReadIntZ(); break;
				case 4: cutTopLeft = _input.ReadIntZ(); break;
				case 5: cutTopRight = _input.ReadIntZ(); break;
				case 6: cutBottomLeft = _input.ReadIntZ(); break;
				case 7: cutBottomRight = _input.ReadIntZ(); break;
				case 8: walkableTopLeft = _input.ReadBool(); break;
				case 9: walkableTopRight = _input.ReadBool(); break;
				case 10: walkableBottomLeft = _input.ReadBool(); break;
				// walkableBottomRight uses key 12, not 11, and Write must use the same number.
				case 12: walkableBottomRight = _input.ReadBool(); break;
				case 13: walkableTop = _input.ReadBool(); break;
				case 14: walkableBottom = _input.ReadBool(); break;
				case 15: walkableLeft = _input.ReadBool(); break;
				case 16: walkableRight = _input.ReadBool(); break;
				case 18: landingZones = (LandingPadTemplate[])_input.ReadObjects(typeof(LandingPadTemplate)); break;
				case 19: setBuildingPositions = (BuildingPosition[])_input.ReadObjects(typeof(BuildingPosition)); break;
				case 20: shuttleLandingVfx_id = _input.ReadString(); break;
				case 21: shuttleLaunchVfx_id = _input.ReadString(); break;
				case 23: approachToHoldingPoint = (TimedPath)_input.ReadObject(typeof(TimedPath)); break;
				case 24: initialApproachDuration = _input.ReadFloat(); break;
				case 25: homeCanvasBattlePath = (TimedPath)_input.ReadObject(typeof(TimedPath)); break;
				case 26: homeCanvasReturnPath = (TimedPath)_input.ReadObject(typeof(TimedPath)); break;
				case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// id is always written. Every other field is skipped at its default, and TimedPath and
		/// array fields are skipped only when null.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if(width != 0) { _output.WriteZ(2, width); }
			if(height != 0) { _output.WriteZ(3, height); }
			if(cutTopLeft != 0) { _output.WriteZ(4, cutTopLeft); }
			if(cutTopRight != 0) { _output.WriteZ(5, cutTopRight); }
			if(cutBottomLeft != 0) { _output.WriteZ(6, cutBottomLeft); }
			if(cutBottomRight != 0) { _output.WriteZ(7, cutBottomRight); }
			if(walkableTopLeft) { _output.Write(8, walkableTopLeft); }
			if(walkableTopRight) { _output.Write(9, walkableTopRight); }
			if(walkableBottomLeft) { _output.Write(10, walkableBottomLeft); }
			if(walkableBottomRight) { _output.Write(12, walkableBottomRight); }
			if(walkableTop) { _output.Write(13, walkableTop); }
			if(walkableBottom) { _output.Write(14, walkableBottom); }
			if(walkableLeft) { _output.Write(15, walkableLeft); }
			if(walkableRight) { _output.Write(16, walkableRight); }
			if(landingZones != null) { _output.Write(18, landingZones); }
			if(setBuildingPositions != null) { _output.Write(19, setBuildingPositions); }
			if(!string.IsNullOrEmpty(shuttleLandingVfx_id)) { _output.Write(20, shuttleLandingVfx_id); }
			if(!string.IsNullOrEmpty(shuttleLaunchVfx_id)) { _output.Write(21, shuttleLaunchVfx_id); }
			if(approachToHoldingPoint != null) { _output.Write(23, approachToHoldingPoint); }
			if(initialApproachDuration != 5f) { _output.Write(24, initialApproachDuration); }
			if(homeCanvasBattlePath != null) { _output.Write(25, homeCanvasBattlePath); }
			if(homeCanvasReturnPath != null) { _output.Write(26, homeCanvasReturnPath); }
			if(extensions != null) { _output.Write(100, extensions); }
		}
  }
}
