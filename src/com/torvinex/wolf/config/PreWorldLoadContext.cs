/*
 * Tells which kind of world is about to load, as a WorldType enum sent as an unsigned number
 * nested under key 6 of the client context.
 */
using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class PreWorldLoadContext : ClientContext
    {
        /// <summary>
        /// UnknownWorldType is the default: Write omits key 1 for it, and a reader lacking key 1
        /// keeps it.
        /// </summary>
        [DefaultValue( WorldType.UnknownWorldType )]
        public WorldType worldType = WorldType.UnknownWorldType;	       //  e1
        private bool _rwself;

        public PreWorldLoadContext()
        {
        }

        public PreWorldLoadContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_rwself)
            {
                switch( _key )
                {
                    case 1:        //  RakshaReadType.Uint
                        // The cast accepts any unsigned value, including ones with no named
                        // WorldType member.
                        worldType = (WorldType)_input.ReadUint();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 6 )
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
                _output.Write( 6, this );
                _rwself = false;
            }
            else
            {
                // Example: a known world type is written under key 1, while UnknownWorldType
                // leaves the block empty.
                if(worldType != WorldType.UnknownWorldType)
                {
                    _output.Write(1,(uint)worldType);
                }
            }
        }
    }
}
