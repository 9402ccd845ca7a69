/*
 * Describes one troop reaction: an id, the id of the animation to play, and the attack type it
 * answers. The animation is resolved on demand from GameConfig, and all fields are read and
 * written through the keyed binary stream.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	public class TroopReactionAnimation : RakshaItem
	{
		public string id = string.Empty;
		private TroopAnimationTemplate _animationToPlay;
		[DefaultValue("")]
		public string animationToPlay_id = string.Empty;
		[DefaultValue(TroopOnTroopAttackType.AtkNone)]
		public TroopOnTroopAttackType attackType = TroopOnTroopAttackType.AtkNone;
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
		public TroopReactionAnimation() : base()
		{
		}

		public TroopReactionAnimation( RakshaRoot root ) : base(root)
		{
		}

		[JsonIgnore]
		public TroopAnimationTemplate animationToPlay
		{
			get
			{
				// Fetched again by id whenever the base's dirty check on the cache and id reports
				// a change.
				if ( _IsPropertyDirty( _animationToPlay, animationToPlay_id ) )
				{
					_animationToPlay = GetDb<GameConfig>().GetTroopAnimationById( animationToPlay_id );
				}
				return _animationToPlay;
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
					animationToPlay_id = _input.ReadString();
					break;
				case 3:
					attackType = (TroopOnTroopAttackType)_input.ReadUint();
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
			// The id is written unconditionally, unlike the optional fields below, so key 1 is
			// present even for an empty id.
			_output.Write( 1, id );
			if ( !string.IsNullOrEmpty( animationToPlay_id ))
			{
				_output.Write( 2, animationToPlay_id );
			}
			// AtkNone is the initializer, so leaving it out lets a reader restore it.
			if ( attackType != TroopOnTroopAttackType.AtkNone )
			{
				_output.Write( 3, (uint)attackType );
			}
			if ( extensions != null )
			{
				_output.Write( 100, extensions );
			}
		}
	}
}
