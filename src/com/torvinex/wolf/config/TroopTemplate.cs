/*
 * Extends EntityTemplate with troop progression data: experience needed, offensive power, stage
 * and upgrade rewards. It also holds ids for an after-entrance ability and an upgrade path, which
 * are resolved from GameConfig on demand. In the serialized form, the base class's fields are
 * nested as a sub-object under key 2, while this class's own fields sit beside it at the top
 * level. The private _wbase flag routes the nested read and write back to the base implementation.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	public class TroopTemplate : EntityTemplate
	{
		public string id = string.Empty;
		[DefaultValue(0)]
		public int xpRequired = 0;
		[DefaultValue(0)]
		public int offensivePower = 0;
		[DefaultValue(100f)]
		public float buildingPathPointHealth = 100f;
		[DefaultValue(null)]
		public TroopStage troopStage = null;
		public BaseReward[] upgradeRewards = new BaseReward[]{};
		private AbilityTemplate _abilityAfterEntrance;
		[DefaultValue("")]
		public string abilityAfterEntrance_id = string.Empty;
		private TroopUpgradePath _troopUpgradePath;
		[DefaultValue("")]
		public string troopUpgradePath_id = string.Empty;
		[DefaultValue(0)]
		public int returnTimeSeconds = 0;
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
		public TroopTemplate() : base()
		{
		}

		public TroopTemplate( RakshaRoot root ) : base(root)
		{
		}

		[JsonIgnore]
		public AbilityTemplate abilityAfterEntrance
		{
			get
			{
				if ( _IsPropertyDirty( _abilityAfterEntrance, abilityAfterEntrance_id ) )
				{
					_abilityAfterEntrance = GetDb<GameConfig>().GetAbilityById( abilityAfterEntrance_id );
				}
				return _abilityAfterEntrance;
			}
		}

		[JsonIgnore]
		public TroopUpgradePath troopUpgradePath
		{
			get
			{
				if ( _IsPropertyDirty( _troopUpgradePath, troopUpgradePath_id ) )
				{
					_troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById( troopUpgradePath_id );
				}
				return _troopUpgradePath;
			}
		}

		/// <summary>
		/// True only while the base sub-object at key 2 is being read or written. It decides
		/// whether ReadKey and Write handle this class's keys or the base's.
		/// </summary>
		private bool _wbase = false;
		protected override void ReadKey( int _key, ProtoInput _input )
		{
			if ( _wbase )
			{
				base.ReadKey( _key , _input );
			}
			else
			{
				switch ( _key )
				{
					case 1:
						id = _input.ReadString();
						break;
					// Reading this same object as the nested value at key 2 re-enters ReadKey for
					// each inner key, and with _wbase set those keys go to base.ReadKey. Clearing
					// the flag afterwards sends the following top-level keys back here, so base
					// and derived key numbers may overlap.
					case 2:
						_wbase = true;
						_input.ReadObject( this );
						_wbase = false;
						break;
					case 3:
						xpRequired = _input.ReadIntZ();
						break;
					case 4:
						offensivePower = _input.ReadIntZ();
						break;
					case 5:
						buildingPathPointHealth = _input.ReadFloat();
						break;
					case 6:
						troopStage = (TroopStage)_input.ReadObject( typeof(TroopStage) );
						break;
					case 7:
						// Passes BaseReward.ReadAndCreate as the creation callback, so each
						// element is built by that method rather than from the declared type
						// alone.
						upgradeRewards = (BaseReward[])_input.ReadObjects( typeof(BaseReward), BaseReward.ReadAndCreate );
						break;
					case 8:
						abilityAfterEntrance_id = _input.ReadString();
						break;
					case 9:
						troopUpgradePath_id = _input.ReadString();
						break;
					case 10:
						returnTimeSeconds = _input.ReadIntZ();
						break;
					case 100:
						extensions = (StringKeyStringValuePair[])_input.ReadObjects( typeof(StringKeyStringValuePair) );
						break;
					default:
						_input.Skip();
						break;
				}
			}
		}

		public override void Write( ProtoOutput _output )
		{
			if ( _wbase )
			{
				base.Write( _output );
			}
			else
			{
				// The id is written unconditionally. Every field after the key 2 sub-object is
				// written only when it differs from its initializer.
				_output.Write( 1, id );
				// Writing this object as the nested value at key 2 re-enters Write with _wbase
				// set, so base.Write fills the sub-object. The flag is cleared before the
				// remaining keys are written.
				_wbase = true;
				_output.Write( 2, this );
				_wbase = false;
				if ( xpRequired != 0 )
				{
					_output.WriteZ( 3, xpRequired );
				}
				if ( offensivePower != 0 )
				{
					_output.WriteZ( 4, offensivePower );
				}
				// Left out only at exactly 100f, which matches the initializer a read restores.
				if ( buildingPathPointHealth != 100f )
				{
					_output.Write( 5, buildingPathPointHealth );
				}
				if ( troopStage != null )
				{
					_output.Write( 6, troopStage );
				}
				if ( upgradeRewards != null )
				{
					_output.Write( 7, upgradeRewards );
				}
				if ( !string.IsNullOrEmpty( abilityAfterEntrance_id ))
				{
					_output.Write( 8, abilityAfterEntrance_id );
				}
				if ( !string.IsNullOrEmpty( troopUpgradePath_id ))
				{
					_output.Write( 9, troopUpgradePath_id );
				}
				if ( returnTimeSeconds != 0 )
				{
					_output.WriteZ( 10, returnTimeSeconds );
				}
				if ( extensions != null )
				{
					_output.Write( 100, extensions );
				}
			}
		}
	}

}
