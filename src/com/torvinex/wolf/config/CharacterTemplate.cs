/*
 * Defines a character by id and name, with references to a 3D portrait prefab and its low variant,
 * an animation template and a faction, plus a portrait height and free string pairs under key
 * 1000. Each reference is stored as an id string and resolved on use through GameConfig. ReadKey
 * fills fields by key, and Write emits only those that differ from their defaults.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class CharacterTemplate : RakshaItem
    {
        [DefaultValue( "" )]
        public string id = string.Empty;	       //  s1
        [DefaultValue( "" )]
        public string name = string.Empty;	       //  s2
        
        //  UnityAsset
        [JsonIgnore]
        public UnityAsset portrait3DPrefab {
            // Returns the cached asset unless _IsPropertyDirty flags it against
            // portrait3DPrefab_id, in which case the asset is looked up again by that id.
            get
            {
                if( _IsPropertyDirty( _portrait3DPrefab, portrait3DPrefab_id ) )
                {
                    _portrait3DPrefab = GetDb<GameConfig>().GetUnityAssetById(portrait3DPrefab_id);
                }
                return _portrait3DPrefab;
            }
        }
        private UnityAsset _portrait3DPrefab = null;
                
        [DefaultValue( "" )]
        public string portrait3DPrefab_id = string.Empty;	       //  s3
        
        //  TroopAnimationTemplate
        [JsonIgnore]
        public TroopAnimationTemplate animation {
            get
            {
                if( _IsPropertyDirty( _animation, animation_id ) )
                {
                    _animation = GetDb<GameConfig>().GetTroopAnimationById(animation_id);
                }
                return _animation;
            }
        }
        private TroopAnimationTemplate _animation = null;
                
        [DefaultValue( "" )]
        public string animation_id = string.Empty;	       //  s4
        
        //  FactionConfig
        [JsonIgnore]
        public FactionConfig faction {
            get
            {
                if( _IsPropertyDirty( _faction, faction_id ) )
                {
                    _faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
                }
                return _faction;
            }
        }
        private FactionConfig _faction = null;
                
        [DefaultValue( "" )]
        public string faction_id = string.Empty;	       //  s5
        
        //  UnityAsset
        [JsonIgnore]
        public UnityAsset portrait3DPrefabLow {
            // Uses the same lookup as portrait3DPrefab, but with its own cache and
            // portrait3DPrefabLow_id, so the two prefabs resolve independently even when their ids
            // are equal.
            get
            {
                if( _IsPropertyDirty( _portrait3DPrefabLow, portrait3DPrefabLow_id ) )
                {
                    _portrait3DPrefabLow = GetDb<GameConfig>().GetUnityAssetById(portrait3DPrefabLow_id);
                }
                return _portrait3DPrefabLow;
            }
        }
        private UnityAsset _portrait3DPrefabLow = null;
                
        [DefaultValue( "" )]
        public string portrait3DPrefabLow_id = string.Empty;	       //  s6
        /// <summary>
        /// Zero is the default: Write omits key 7 for 0.0, and a reader that never sees key 7 keeps
        /// this initializer.
        /// </summary>
        [DefaultValue( 0.0f )]
        public float portraitHeight = 0.0f;	       //  f7
        /// <summary>
        /// Holds the pairs read from key 1000; it starts empty, and Write sends it whenever it is
        /// not null, so an empty array still reaches the output.
        /// </summary>
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];	       //  t1000

        public CharacterTemplate()
        {
        }

        public CharacterTemplate( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch( _key )
            {
                // Keys 1 to 7 map to fields in declaration order, key 1000 carries the extensions,
                // and any other key is skipped.
                case 1:        //  RakshaReadType.String
                    id = _input.ReadString();
                    break;
                case 2:        //  RakshaReadType.String
                    name = _input.ReadString();
                    break;
                case 3:        //  RakshaReadType.String
                    portrait3DPrefab_id = _input.ReadString();
                    break;
                case 4:        //  RakshaReadType.String
                    animation_id = _input.ReadString();
                    break;
                case 5:        //  RakshaReadType.String
                    faction_id = _input.ReadString();
                    break;
                case 6:        //  RakshaReadType.String
                    portrait3DPrefabLow_id = _input.ReadString();
                    break;
                case 7:        //  RakshaReadType.Float
                    portraitHeight = _input.ReadFloat();
                    break;
                // The cast to StringKeyStringValuePair[] needs ReadObjects to return an array of
                // exactly that type; any other array type throws InvalidCastException.
                case 1000:        //  RakshaReadType.TryObject
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// The write order follows the key numbers, 1 to 7 and then 1000.
        /// </summary>
        public override void Write( ProtoOutput _output )
        {
            if(!string.IsNullOrEmpty(id))
            {
                _output.Write(1,id);
            }
            if(name != string.Empty)
            {
                _output.Write(2,name);
            }
            if(!string.IsNullOrEmpty(portrait3DPrefab_id))
            {
                _output.Write(3,portrait3DPrefab_id);
            }
            if(!string.IsNullOrEmpty(animation_id))
            {
                _output.Write(4,animation_id);
            }
            if(!string.IsNullOrEmpty(faction_id))
            {
                _output.Write(5,faction_id);
            }
            if(!string.IsNullOrEmpty(portrait3DPrefabLow_id))
            {
                _output.Write(6,portrait3DPrefabLow_id);
            }
            // Example: a height of 1.25 is written under key 7, while a height of 0.0 writes
            // nothing and a reader keeps its 0.0 initializer.
            if(portraitHeight != 0.0f)
            {
                _output.Write(7,portraitHeight);
            }
            if( extensions != null )
            {
                _output.Write( 1000, extensions );
            }
        }
    }
}
