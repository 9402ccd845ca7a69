/*
 * Holds per-troop presentation settings: scale, walk playback speeds for battle and canvas,
 * transition tuning, health bar placement, batching, and death removal with an optional overlay
 * asset. ReadKey assigns each keyed value from the input, and Write emits only values that differ
 * from the field initializers. For that reason the initializer and the Write comparison for each
 * field must agree. The overlay asset id is resolved lazily through GetDb<GameConfig>().
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{

	// This is an auto generated file.


	// Define a basic data item with all attributes having sensible default values.
	
	public class TroopView : RakshaItem
	{
		public TroopView() {}
		public TroopView(RakshaRoot root) : base(root) {}

		[DefaultValue("")]
		public string id = string.Empty;

		/// <summary>
		/// Defaults of 1f or 0.5f in this class matter on read: an absent key leaves the
		/// initializer in place. Changing one changes what every record without that key reads as.
		/// </summary>
		[DefaultValue(1f)]
		public float scaleFactor = 1f;

		[DefaultValue(1f)]
		public float walkPlaybackSpeedBattle = 1f;

		[DefaultValue(0)]
		public int transitionPriority;

		[DefaultValue(1f)]
		public float transitionLength = 1f;

		[DefaultValue(1f)]
		public float maxPendingTime = 1f;

		[DefaultValue(false)]
		public bool forceTransition;

		/// <summary>
		/// Read with ReadIntsZ and written with the array WriteZ, so the pair must stay matched.
		/// </summary>
		public int[] maxInHomeCanvas = new int[]{};

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		[DefaultValue(0f)]
		public float healthBarOffset;

		[DefaultValue(1f)]
		public float healthBarSize = 1f;

		/// <summary>
		/// Defaults to true, so Write sends key 13 only when batching is turned off.
		/// </summary>
		[DefaultValue(true)]
		public bool useBatching = true;

		[DefaultValue(0f)]
		public float deathRemovalDelay;

		[DefaultValue("")]
		public string deathRemovalOverlay_id = string.Empty;

		private UnityAsset _deathRemovalOverlay;
		[JsonIgnoreAttribute]
		public UnityAsset deathRemovalOverlay
		{
			get
			{
				// The lookup repeats when _IsPropertyDirty flags the cached asset against
				// deathRemovalOverlay_id.
				if (_IsPropertyDirty(_deathRemovalOverlay, this.deathRemovalOverlay_id))
					_deathRemovalOverlay = GetDb<GameConfig>().GetUnityAssetById (this.deathRemovalOverlay_id);
				return _deathRemovalOverlay;
			}
		}

		[DefaultValue(0.5f)]
		public float walkPlaybackSpeedCanvas = 0.5f;

		[DefaultValue(0.5f)]
		public float walkMoveMultiplierCanvas = 0.5f;

		[DefaultValue("")]
		public string walkSFX = string.Empty;

		/// <summary>
		/// Keys are matched by number, not by field order: extensions sits at key 10, between
		/// maxInHomeCanvas and healthBarOffset. Unknown keys are skipped.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
						this.id = _input.ReadString();
						break;
				case 2:
						this.scaleFactor = _input.ReadFloat();
						break;
				case 3:
						this.walkPlaybackSpeedBattle = _input.ReadFloat();
						break;
				case 4:
						this.transitionPriority = _input.ReadIntZ();
						break;
				case 5:
						this.transitionLength = _input.ReadFloat();
						break;
				case 6:
						this.maxPendingTime = _input.ReadFloat();
						break;
				case 7:
						this.forceTransition = _input.ReadBool();
						break;
				case 8:
						this.maxInHomeCanvas = _input.ReadIntsZ();
						break;
				case 10:
						this.extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[];
						break;
				case 11:
						this.healthBarOffset = _input.ReadFloat();
						break;
				case 12:
						this.healthBarSize = _input.ReadFloat();
						break;
				case 13:
						this.useBatching = _input.ReadBool();
						break;
				case 14:
						this.deathRemovalDelay = _input.ReadFloat();
						break;
				case 15:
						this.deathRemovalOverlay_id = _input.ReadString();
						break;
				case 16:
						this.walkPlaybackSpeedCanvas = _input.ReadFloat();
						break;
				case 17:
						this.walkMoveMultiplierCanvas = _input.ReadFloat();
						break;
				case 18:
						this.walkSFX = _input.ReadString();
						break;
				default:
					_input.Skip();
					break;
			}
		}

		/// <summary>
		/// Written in key order. Floats are compared exactly with their defaults, so
		/// walkPlaybackSpeedCanvas = 0.5f is omitted, while 0.55f is written under key 16.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty (this.id)) 
				_output.Write(1, this.id);
			if (this.scaleFactor != 1f) 
				_output.Write(2, this.scaleFactor);
			if (this.walkPlaybackSpeedBattle != 1f) 
				_output.Write(3, this.walkPlaybackSpeedBattle);
			if (this.transitionPriority != 0) 
				_output.WriteZ(4, this.transitionPriority);
			if (this.transitionLength != 1f) 
				_output.Write(5, this.transitionLength);
			if (this.maxPendingTime != 1f) 
				_output.Write(6, this.maxPendingTime);
			if (this.forceTransition) 
				_output.Write(7, this.forceTransition);
			// Written unconditionally, even when the array is empty.
			_output.WriteZ(8, this.maxInHomeCanvas);
			if (this.extensions != null) 
				_output.Write(10, this.extensions);
			if (this.healthBarOffset != 0f) 
				_output.Write(11, this.healthBarOffset);
			if (this.healthBarSize != 1f) 
				_output.Write(12, this.healthBarSize);
			// The test is inverted because the default is true, so only false needs writing.
			if (!this.useBatching) 
				_output.Write(13, this.useBatching);
			if (this.deathRemovalDelay != 0f) 
				_output.Write(14, this.deathRemovalDelay);
			if (!string.IsNullOrEmpty (this.deathRemovalOverlay_id)) 
				_output.Write(15, this.deathRemovalOverlay_id);
			if (this.walkPlaybackSpeedCanvas != 0.5f) 
				_output.Write(16, this.walkPlaybackSpeedCanvas);
			if (this.walkMoveMultiplierCanvas != 0.5f) 
				_output.Write(17, this.walkMoveMultiplierCanvas);
			if (!string.IsNullOrEmpty (this.walkSFX)) 
				_output.Write(18, this.walkSFX);
		}
	

	}
}
