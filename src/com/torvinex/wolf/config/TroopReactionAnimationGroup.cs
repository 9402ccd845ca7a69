/*
 * Groups reaction animations by id and carries animator parameters for each attack type. The
 * animations are resolved from GameConfig on first access, and the fields are read and written
 * through the keyed binary stream.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	public class TroopReactionAnimationGroup : RakshaItem
	{
		private TroopReactionAnimation[] _animations;
		public string[] animations_id = new string[]{};
		[DefaultValue("")]
		public string id = string.Empty;
		public TroopReactionParameter[] parameters = new TroopReactionParameter[]{};
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
		public TroopReactionAnimationGroup() : base()
		{
		}

		public TroopReactionAnimationGroup( RakshaRoot root ) : base(root)
		{
		}

		[JsonIgnore]
		public TroopReactionAnimation[] animations
		{
			get
			{
				// The list is cached once while null, so later edits to animations_id are not seen
				// by this getter.
				if ( _animations == null )
				{
					_animations = GetDb<GameConfig>().GetTroopReactionAnimationsList( animations_id );
				}
				return _animations;
			}
		}

		protected override void ReadKey( int _key, ProtoInput _input )
		{
			switch ( _key )
			{
				case 1:
					animations_id = _input.ReadStrings();
					break;
				case 2:
					id = _input.ReadString();
					break;
				case 3:
					parameters = (TroopReactionParameter[])_input.ReadObjects( typeof(TroopReactionParameter) );
					break;
				// Extensions use key 999 here instead of 100. Write uses the same key, and the two
				// sides must stay in step.
				case 999:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects( typeof(StringKeyStringValuePair) );
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write( ProtoOutput _output )
		{
			// Written unconditionally, even when the id array is empty.
			_output.Write( 1, animations_id );
			if ( !string.IsNullOrEmpty( id ) )
			{
				_output.Write( 2, id );
			}
			if ( parameters != null )
			{
				_output.Write( 3, parameters );
			}
			if ( extensions != null )
			{
				_output.Write( 999, extensions );
			}
		}
	}
}
