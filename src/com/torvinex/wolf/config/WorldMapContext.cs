/*
 * Marks the world-map screen as a client context that stores no fields; its type is recovered from
 * its nesting key 9 alone.
 */
using raksha;
using JsonFx;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WorldMapContext : ClientContext
    {
        private bool _rwself;

        public WorldMapContext()
        {
        }

        public WorldMapContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {

            if(_rwself)
            {
                // No nested keys are defined, so each key inside the block falls to Skip.
                switch( _key )
                {
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 9 )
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
            // The outer pass writes the base and then nests this object under key 9; when called
            // with the flag set, Write emits nothing.
            if(!_rwself)
            {
                // Call base.
                base.Write( _output );

                // Serialise this derived class
                _rwself = true;
                _output.Write( 9, this );
                _rwself = false;
            }
        }
    }
}
