/*
 * Holds HUD notification entries and one Vector2f button position on proto keys 3 and 4, with no
 * id field; any other key is skipped on read.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

using System.Diagnostics.CodeAnalysis;
using System.Linq;



namespace com.torvinex.wolf.config {
	// Definitions and positions of buttons in the HUD
	public class CanvasHudConfig : RakshaItem {
		public DefaultNotification[] notifications = new DefaultNotification[0];
		[DefaultValue(null)]
		public Vector2f spaceshipButton;

	  public CanvasHudConfig() { }
		public CanvasHudConfig(raksha.RakshaRoot root) : base(root) { }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 3: notifications = (DefaultNotification[])_input.ReadObjects(typeof(DefaultNotification)); break;
				case 4: spaceshipButton = (Vector2f)_input.ReadObject(typeof(Vector2f)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(notifications != null) { _output.Write(3, notifications); }
			// A null spaceshipButton is left out, and a reader then keeps the field null.
			if(spaceshipButton != null) { _output.Write(4, spaceshipButton); }
		}
  }
}
