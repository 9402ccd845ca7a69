/*
 * Carries the experience earned by troops as one repeated object field under key 1. The array
 * starts empty, so callers can iterate it even when the stream never contained that key.
 */
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class TroopXpEarnedListTO : ProtoItem {

		public TroopExperienceEarnedTO[] troopsExperienceEarned = new TroopExperienceEarnedTO[0];

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: troopsExperienceEarned = (TroopExperienceEarnedTO[])_input.ReadObjects(typeof(TroopExperienceEarnedTO)); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(this.troopsExperienceEarned != null) { _output.Write(1, this.troopsExperienceEarned); }
		}
	}
}
