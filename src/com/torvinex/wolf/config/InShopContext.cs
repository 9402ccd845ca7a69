/*
 * Records which shop category is open, storing its id nested under key 2 of the client context and
 * resolving it on demand to a ShopCategory through GameConfig.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class InShopContext : ClientContext
    {
        
        //  ShopCategory
        [JsonIgnore]
        public ShopCategory inShopCategory {
            get
            {
                // A new lookup happens only when _IsPropertyDirty flags the cache against
                // inShopCategory_id; otherwise the cached category is returned.
                if( _IsPropertyDirty( _inShopCategory, inShopCategory_id ) )
                {
                    _inShopCategory = GetDb<GameConfig>().GetShopCategoryById(inShopCategory_id);
                }
                return _inShopCategory;
            }
        }
        private ShopCategory _inShopCategory = null;
        /// <summary>
        /// True only inside this object's nested block, where key 1 means inShopCategory_id; at the
        /// outer level key 1 belongs to another subtype and goes to the base.
        /// </summary>
        private bool _rwself;
                
        [DefaultValue( "" )]
        public string inShopCategory_id = string.Empty;	       //  s1

        public InShopContext()
        {
        }

        public InShopContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_rwself)
            {
                switch( _key )
                {
                    case 1:        //  RakshaReadType.String
                        inShopCategory_id = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 2 )
            {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            }
            else
            {
                base.ReadKey( _key, _input );
            }
        }

        public override void Write( ProtoOutput _output )
        {
            if(!_rwself)
            {
                // Call base.
                base.Write( _output );

                // Serialise this derived class
                _rwself = true;
                // Nesting under key 2 matches the key ReadAndCreate maps to InShopContext, so a
                // round trip recreates this type.
                _output.Write( 2, this );
                _rwself = false;
            }
            else
            {
                // An empty or null id leaves the block without keys, and a reader then keeps the
                // empty initializer.
                if(!string.IsNullOrEmpty(inShopCategory_id))
                {
                    _output.Write(1,inShopCategory_id);
                }
            }
        }
    }
}
