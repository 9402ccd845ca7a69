/*
 * Describes a chest for display on the client: its texts and images, how common it is, whether it
 * is a supply drop, a star count and extension pairs. References to the icon, UI image and
 * promoted troop upgrade paths are stored as ids and resolved lazily through GameConfig, and
 * per-faction variants are nested ChestFactionOverrides items. ReadKey and Write map keys 1 to 12
 * to fields in declaration order, and Write leaves out scalars that hold their default.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class ClientChestTemplate : RakshaItem
    {
        [DefaultValue( "" )]
        public string id = string.Empty;	       //  s1
        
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
        [DefaultValue( "" )]
        public string name = string.Empty;	       //  s3
        [DefaultValue( "" )]
        public string descr = string.Empty;	       //  s4
        [DefaultValue( "" )]
        public string chest = string.Empty;	       //  s5
        
        //  ScalingSprite
        [JsonIgnore]
        public ScalingSprite uiImage {
            get
            {
                if( _IsPropertyDirty( _uiImage, uiImage_id ) )
                {
                    _uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
                }
                return _uiImage;
            }
        }
        private ScalingSprite _uiImage = null;
                
        [DefaultValue( "" )]
        public string uiImage_id = string.Empty;	       //  s6
        /// <summary>
        /// Common is the default: Write leaves key 7 out for it, and a reader without key 7 keeps
        /// Common, so changing the default means changing the attribute, the initializer and the
        /// check in Write together.
        /// </summary>
        [DefaultValue( ChestFrequency.Common )]
        public ChestFrequency chestFrequency = ChestFrequency.Common;	       //  e7
        [DefaultValue( false )]
        public bool supplyDrop = false;	       //  b8
        /// <summary>
        /// Written with WriteZ and read with ReadIntZ; these two calls must stay paired for key 9.
        /// </summary>
        [DefaultValue( 0 )]
        public int displayStarsForSpaceBridge = 0;	       //  z9
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];	       //  t10
        
        //  TroopUpgradePath
        [JsonIgnore]
        public TroopUpgradePath[] promotedTroopUpgradePaths {
            get
            {
                // Built on first access, while the cache is null, from the id array through
                // GetTroopUpgradePathsList; later reads return that same array.
                if( _promotedTroopUpgradePaths == null )
                {
                    _promotedTroopUpgradePaths = GetDb<GameConfig>().GetTroopUpgradePathsList(promotedTroopUpgradePaths_id);
                }
                return _promotedTroopUpgradePaths;
            }
        }
        private TroopUpgradePath[] _promotedTroopUpgradePaths = null;
                
        public string[] promotedTroopUpgradePaths_id = new string[0];	       //  m11
        /// <summary>
        /// Each element is a full ChestFactionOverrides object read under key 12, not an id, so it
        /// has no lazy lookup here.
        /// </summary>
        public ChestFactionOverrides[] factionOverrides = new ChestFactionOverrides[0];	       //  m12

        public ClientChestTemplate()
        {
        }

        public ClientChestTemplate( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Any key outside 1 to 12 falls to Skip.
            switch( _key )
            {
                case 1:        //  RakshaReadType.String
                    id = _input.ReadString();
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
                    chest = _input.ReadString();
                    break;
                case 6:        //  RakshaReadType.String
                    uiImage_id = _input.ReadString();
                    break;
                case 7:        //  RakshaReadType.Uint
                    // The unsigned value is cast straight to ChestFrequency; a number with no
                    // named member still becomes that enum value, since C# enum casts do not check
                    // the range.
                    chestFrequency = (ChestFrequency)_input.ReadUint();
                    break;
                case 8:        //  RakshaReadType.Bool
                    supplyDrop = _input.ReadBool();
                    break;
                case 9:        //  RakshaReadType.IntZ
                    displayStarsForSpaceBridge = _input.ReadIntZ();
                    break;
                case 10:        //  RakshaReadType.TryObject
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                case 11:        //  m11 RakshaReadType.StringArray
                    promotedTroopUpgradePaths_id = _input.ReadStrings();
                    break;
                case 12:        //  m12 RakshaReadType.TryObject
                    // Each read of key 12 replaces the whole array with the items ReadObjects
                    // returns, cast to ChestFactionOverrides[].
                    factionOverrides = (ChestFactionOverrides[])_input.ReadObjects(typeof(ChestFactionOverrides));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write( ProtoOutput _output )
        {
            if(!string.IsNullOrEmpty(id))
            {
                _output.Write(1,id);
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
            if(!string.IsNullOrEmpty(chest))
            {
                _output.Write(5,chest);
            }
            if(!string.IsNullOrEmpty(uiImage_id))
            {
                _output.Write(6,uiImage_id);
            }
            if(chestFrequency != ChestFrequency.Common)
            {
                _output.Write(7,(uint)chestFrequency);
            }
            // Only true is written; false is the default, and a reader that never sees key 8 keeps
            // it.
            if(supplyDrop)
            {
                _output.Write(8,supplyDrop);
            }
            // Example: a count of 3 is written under key 9, and 0 writes nothing.
            if(displayStarsForSpaceBridge != 0)
            {
                _output.WriteZ(9,displayStarsForSpaceBridge);
            }
            if( extensions != null )
            {
                _output.Write( 10, extensions );
            }
            // The id array goes out on every call with no null check, while extensions and
            // factionOverrides are written only when not null.
            _output.Write( 11, promotedTroopUpgradePaths_id );
            if( factionOverrides != null )
            {
                _output.Write( 12, factionOverrides );
            }
        }
    }
}
