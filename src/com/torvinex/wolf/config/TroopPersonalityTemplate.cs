/*
 * Holds a troop personality's id and its list of speech bubble group ids, and resolves that list
 * to SpeechBubbleGroupTemplate objects on demand. The fields are read and written through the
 * keyed binary stream.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	public class TroopPersonalityTemplate : RakshaItem
	{
		[DefaultValue("")]
		public string id = string.Empty;
		private SpeechBubbleGroupTemplate[] _speechBubbleGroups;
		public string[] speechBubbleGroups_id = new string[]{};
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
		public TroopPersonalityTemplate() : base()
		{
		}

		public TroopPersonalityTemplate( RakshaRoot root ) : base(root)
		{
		}

		[JsonIgnore]
		public SpeechBubbleGroupTemplate[] speechBubbleGroups
		{
			get
			{
				// The cache is filled only while it is null, so the resolved list stays fixed
				// after first access even if speechBubbleGroups_id changes later.
				if ( _speechBubbleGroups == null )
				{
					_speechBubbleGroups = GetDb<GameConfig>().GetSpeechBubbleGroupsList( speechBubbleGroups_id );
				}
				return _speechBubbleGroups;
			}
		}

		protected override void ReadKey( int _key, ProtoInput _input )
		{
			switch ( _key )
			{
				case 1:
					id = _input.ReadString();
					break;
				case 2:
					speechBubbleGroups_id = _input.ReadStrings();
					break;
				case 100:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects( typeof(StringKeyStringValuePair) );
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write( ProtoOutput _output )
		{
			if ( !string.IsNullOrEmpty( id ) )
			{
				_output.Write( 1, id );
			}
			// Key 2 is written unconditionally, even when the id array is empty.
			_output.Write( 2, speechBubbleGroups_id );
			if ( extensions != null )
			{
				_output.Write( 100, extensions );
			}
		}
	}

}
