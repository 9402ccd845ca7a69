/*
 * Lists what a chest holds as ResourceAsset items under key 3 and names a boost asset by id under
 * key 4, resolving that id to a UnityAsset through GameConfig on demand. Keys other than 3 and 4
 * are skipped when read.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class ChestContentConfig : RakshaItem
    {
        /// <summary>
        /// Starts as an empty array and is replaced whole when key 3 is read; Write sends it
        /// whenever it is not null.
        /// </summary>
        public ResourceAsset[] resourceAssets = new ResourceAsset[0];	       //  m3
        
        //  UnityAsset
        [JsonIgnore]
        public UnityAsset boostAsset {
            get
            {
                if( _IsPropertyDirty( _boostAsset, boostAsset_id ) )
                {
                    _boostAsset = GetDb<GameConfig>().GetUnityAssetById(boostAsset_id);
                }
                return _boostAsset;
            }
        }
        private UnityAsset _boostAsset = null;
                
        [DefaultValue( "" )]
        public string boostAsset_id = string.Empty;	       //  s4

        public ChestContentConfig()
        {
        }

        public ChestContentConfig( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch( _key )
            {
                case 3:        //  RakshaReadType.TryObject
                    // Replaces the whole array, so items are not merged with earlier contents.
                    resourceAssets = (ResourceAsset[])_input.ReadObjects(typeof(ResourceAsset));
                    break;
                case 4:        //  RakshaReadType.String
                    boostAsset_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write( ProtoOutput _output )
        {
            if( resourceAssets != null )
            {
                _output.Write( 3, resourceAssets );
            }
            // An empty or null id writes nothing, and a reader then keeps the empty-string
            // initializer.
            if(!string.IsNullOrEmpty(boostAsset_id))
            {
                _output.Write(4,boostAsset_id);
            }
        }
    }
}
