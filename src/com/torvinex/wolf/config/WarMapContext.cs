/*
 * Marks the war-map screen as a client context with no fields of its own; ReadAndCreate picks this
 * type from the presence of its nesting key 8 alone.
 */
using raksha;
using JsonFx;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WarMapContext : ClientContext
    {
        private bool _rwself;

        public WarMapContext()
        {
        }

        public WarMapContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {

            if(_rwself)
            {
                // Every key inside the nested block is skipped, since the type stores nothing.
                switch( _key )
                {
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 8 )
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
            // Writes the empty base and then nests this object under key 8, which lets
            // ReadAndCreate pick this type; while the flag is set, Write adds nothing.
            if(!_rwself)
            {
                // Call base.
                base.Write( _output );

                // Serialise this derived class
                _rwself = true;
                _output.Write( 8, this );
                _rwself = false;
            }
        }
    }
}
