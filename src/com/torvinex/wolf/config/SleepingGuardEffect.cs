/*
 * Configures a sleeping guard with two ability ids and a float range, read from keys 1 to 3 and
 * written back only when set. sleepingAbility and awakingAbility both resolve through
 * GetAbilityById, and each keeps its own cached AbilityTemplate until _IsPropertyDirty reports it
 * stale.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Guard that sleeps until an enemy comes within awakeRange, casting one ability on falling asleep
	/// and another on waking.
	/// </summary>
	public class SleepingGuardEffect : RakshaItem {
		[DefaultValue("")]
		public string sleepingAbility_id = string.Empty;
		[DefaultValue("")]
		public string awakingAbility_id = string.Empty;
		/// <summary>
		/// Stored as a float. Write skips exactly 0, so a range of 0 is never written and reads
		/// back as 0, while a value such as 0.5 is written.
		/// </summary>
		[DefaultValue(0f)]
		public float awakeRange;

		public SleepingGuardEffect() : base() {
		}

		public SleepingGuardEffect(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public AbilityTemplate sleepingAbility {
			get {
				if (_IsPropertyDirty(_sleepingAbility, sleepingAbility_id)) {
					_sleepingAbility = GetDb<GameConfig>().GetAbilityById(sleepingAbility_id);
				}
				return _sleepingAbility;
			}
		}
		private AbilityTemplate _sleepingAbility;

		[JsonIgnore]
		public AbilityTemplate awakingAbility {
			get {
				if (_IsPropertyDirty(_awakingAbility, awakingAbility_id)) {
					_awakingAbility = GetDb<GameConfig>().GetAbilityById(awakingAbility_id);
				}
				return _awakingAbility;
			}
		}
		private AbilityTemplate _awakingAbility;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// Key 1 is the sleeping ability and key 2 the awaking one; swapping them in the
				// data swaps which ability each property returns.
				case 1: sleepingAbility_id = _input.ReadString(); break;
				case 2: awakingAbility_id = _input.ReadString(); break;
				case 3: awakeRange = _input.ReadFloat(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(sleepingAbility_id)) _output.Write(1, sleepingAbility_id);
			if (!string.IsNullOrEmpty(awakingAbility_id)) _output.Write(2, awakingAbility_id);
			if (awakeRange != 0) _output.Write(3, awakeRange);
		}
	}
}
