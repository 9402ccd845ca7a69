/*
 * Holds a list of node progress records under key 2. Key 1 is not read and falls to Skip, and
 * writing emits key 2 whenever the array is non-null.
 */
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class WarNodeProgressesTO : ProtoItem {

		public WarNodeProgressTO[] progress = new WarNodeProgressTO[0];

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 2: progress = (WarNodeProgressTO[])_input.ReadObjects(typeof(WarNodeProgressTO)); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(this.progress != null) { _output.Write(2, this.progress); }
		}
	}
}
