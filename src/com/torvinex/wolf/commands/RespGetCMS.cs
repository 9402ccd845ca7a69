/*
 * Carries one GameConfig object under key 1; other keys are skipped, and Write sends it only when
 * set.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespGetCMS : ProtoItem
	{
		/// <summary>
		/// Remains null when the reply has no key 1, so callers must check before reading the
		/// config.
		/// </summary>
		[DefaultValue (null)]
		public com.torvinex.wolf.config.GameConfig gameConfig;

		public RespGetCMS ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				gameConfig = (com.torvinex.wolf.config.GameConfig)_input.ReadObject (typeof(com.torvinex.wolf.config.GameConfig));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (gameConfig != null) {
				_output.Write (1u, gameConfig);
			}
		}
	}
}
