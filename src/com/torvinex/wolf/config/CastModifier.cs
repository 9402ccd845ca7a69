/*
 * Describes a tagged modifier to a cast: damage and effect-time multipliers plus optional
 * overrides for passive effects applied at troop spawn, replacement troops and a replacement
 * building. Each override is kept as ids and resolved lazily into GameConfig templates. ReadKey
 * and Write move the ids and scalars under fixed keys and leave out scalars that hold their
 * default.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class CastModifier : RakshaItem
    {
        [DefaultValue( "" )]
        public string tag = string.Empty;	       //  t1
        /// <summary>
        /// A multiplier of 1.0 is the neutral default: Write skips key 2 for it, and a reader that
        /// never sees key 2 keeps this initializer, so both places must change together.
        /// </summary>
        [DefaultValue( 1.0f )]
        public float damageMultiplier = 1.0f;	       //  f2
        [DefaultValue( 1.0f )]
        public float effectTimeMultiplier = 1.0f;	       //  f3
        
        //  EffectTemplate
        [JsonIgnore]
        public EffectTemplate[] troopSpawnPassiveEffects {
            get
            {
                // The list lookup runs only while the cache is null, so the array is built on
                // first access and the same array is returned after that.
                if( _troopSpawnPassiveEffects == null )
                {
                    _troopSpawnPassiveEffects = GetDb<GameConfig>().GetEffectsList(troopSpawnPassiveEffects_id);
                }
                return _troopSpawnPassiveEffects;
            }
        }
        private EffectTemplate[] _troopSpawnPassiveEffects = null;
                
        /// <summary>
        /// Starts as an empty array rather than null, so the lookup and Write get an array even
        /// when key 6 never arrives.
        /// </summary>
        public string[] troopSpawnPassiveEffects_id = new string[0];	       //  m6
        
        //  TroopTemplate
        [JsonIgnore]
        public TroopTemplate[] overrideSpawnTroops {
            get
            {
                if( _overrideSpawnTroops == null )
                {
                    _overrideSpawnTroops = GetDb<GameConfig>().GetTroopsList(overrideSpawnTroops_id);
                }
                return _overrideSpawnTroops;
            }
        }
        private TroopTemplate[] _overrideSpawnTroops = null;
                
        public string[] overrideSpawnTroops_id = new string[0];	       //  m7
        
        //  BuildingTemplate
        [JsonIgnore]
        public BuildingTemplate overrideSpawnBuilding {
            get
            {
                if( _IsPropertyDirty( _overrideSpawnBuilding, overrideSpawnBuilding_id ) )
                {
                    _overrideSpawnBuilding = GetDb<GameConfig>().GetBuildingById(overrideSpawnBuilding_id);
                }
                return _overrideSpawnBuilding;
            }
        }
        private BuildingTemplate _overrideSpawnBuilding = null;
                
        [DefaultValue( "" )]
        public string overrideSpawnBuilding_id = string.Empty;	       //  s8

        public CastModifier()
        {
        }

        public CastModifier( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Only keys 1, 2, 3, 6, 7 and 8 set fields; every other key falls to Skip.
            switch( _key )
            {
                case 1:        //  RakshaReadType.String
                    tag = _input.ReadString();
                    break;
                case 2:        //  RakshaReadType.Float
                    damageMultiplier = _input.ReadFloat();
                    break;
                case 3:        //  RakshaReadType.Float
                    effectTimeMultiplier = _input.ReadFloat();
                    break;
                case 6:        //  m6 RakshaReadType.StringArray
                    troopSpawnPassiveEffects_id = _input.ReadStrings();
                    break;
                case 7:        //  m7 RakshaReadType.StringArray
                    overrideSpawnTroops_id = _input.ReadStrings();
                    break;
                case 8:        //  s8 RakshaReadType.String
                    overrideSpawnBuilding_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write( ProtoOutput _output )
        {
            if(!string.IsNullOrEmpty(tag))
            {
                _output.Write(1,tag);
            }
            // Example: a damageMultiplier of 1.5 is written under key 2, while 1.0 writes nothing
            // and reads back as 1.0 from the initializer.
            if(damageMultiplier != 1.0f)
            {
                _output.Write(2,damageMultiplier);
            }
            if(effectTimeMultiplier != 1.0f)
            {
                _output.Write(3,effectTimeMultiplier);
            }
            // The two id arrays are handed to the output on every call, without the default or
            // null check the scalar fields get.
            _output.Write( 6, troopSpawnPassiveEffects_id );
            _output.Write( 7, overrideSpawnTroops_id );
            if(!string.IsNullOrEmpty(overrideSpawnBuilding_id))
            {
                _output.Write(8,overrideSpawnBuilding_id);
            }
        }
    }
}
