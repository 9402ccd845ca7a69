/*
 * Holds per-faction replacements for how a chest is presented, namely icon, name, description and
 * UI image, keyed by the faction they apply to. The faction, icon and image are stored as ids and
 * resolved lazily through GameConfig into FactionConfig, UnityAsset and ScalingSprite objects,
 * while name and description stay plain strings. ClientChestTemplate keeps an array of these under
 * its key 12.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class ChestFactionOverrides : RakshaItem
    {
        
        //  FactionConfig
        [JsonIgnore]
        public FactionConfig faction {
            get
            {
                // The faction object is looked up again only when _IsPropertyDirty flags the cache
                // against faction_id; otherwise the previously fetched object is returned.
                if( _IsPropertyDirty( _faction, faction_id ) )
                {
                    _faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
                }
                return _faction;
            }
        }
        private FactionConfig _faction = null;
                
        [DefaultValue( "" )]
        public string faction_id = string.Empty;	       //  s1
        
        //  UnityAsset
        [JsonIgnore]
        public UnityAsset icon {
            get
            {
                if( _IsPropertyDirty( _icon, icon_id ) )
                {
                    _icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
                }
                return _icon;
            }
        }
        private UnityAsset _icon = null;
                
        [DefaultValue( "" )]
        public string icon_id = string.Empty;	       //  s2
        /// <summary>
        /// Plain text rather than an id; Write leaves out key 3 only when it equals string.Empty.
        /// </summary>
        [DefaultValue( "" )]
        public string name = string.Empty;	       //  s3
        [DefaultValue( "" )]
        public string descr = string.Empty;	       //  s4
        
        //  ScalingSprite
        [JsonIgnore]
        public ScalingSprite uiImage {
            get
            {
                // Resolves uiImage_id through GetScalingSpriteById, while icon goes through
                // GetUnityAssetById, so the two ids are looked up by different calls.
                if( _IsPropertyDirty( _uiImage, uiImage_id ) )
                {
                    _uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
                }
                return _uiImage;
            }
        }
        private ScalingSprite _uiImage = null;
                
        [DefaultValue( "" )]
        public string uiImage_id = string.Empty;	       //  s5

        public ChestFactionOverrides()
        {
        }

        public ChestFactionOverrides( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys 1 to 5 follow field declaration order; each string key replaces its field
            // outright, and a key absent from the input leaves the empty initializer.
            switch( _key )
            {
                case 1:        //  RakshaReadType.String
                    faction_id = _input.ReadString();
                    break;
                case 2:        //  RakshaReadType.String
                    icon_id = _input.ReadString();
                    break;
                case 3:        //  RakshaReadType.String
                    name = _input.ReadString();
                    break;
                case 4:        //  RakshaReadType.String
                    descr = _input.ReadString();
                    break;
                case 5:        //  RakshaReadType.String
                    uiImage_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Each field is skipped when it holds the empty string, so an override with only
        /// faction_id set writes key 1 alone.
        /// </summary>
        public override void Write( ProtoOutput _output )
        {
            if(!string.IsNullOrEmpty(faction_id))
            {
                _output.Write(1,faction_id);
            }
            if(!string.IsNullOrEmpty(icon_id))
            {
                _output.Write(2,icon_id);
            }
            if(name != string.Empty)
            {
                _output.Write(3,name);
            }
            if(descr != string.Empty)
            {
                _output.Write(4,descr);
            }
            if(!string.IsNullOrEmpty(uiImage_id))
            {
                _output.Write(5,uiImage_id);
            }
        }
    }
}
