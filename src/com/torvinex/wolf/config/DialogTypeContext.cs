/*
 * Records which dialog is shown and its content as two strings, nested under key 4 of the client
 * context. ReadAndCreate maps key 4 to this type, and the private flag routes keys 1 and 2 to
 * these fields only inside that nested block.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class DialogTypeContext : ClientContext
    {
        /// <summary>
        /// Set only around the nested read and write of key 4; outside them, keys 1 and 2 mean
        /// other subtypes' blocks, not these fields.
        /// </summary>
        private bool _rwself;
        [DefaultValue( "" )]
        public string dialogClass = string.Empty;	       //  s1
        [DefaultValue( "" )]
        public string content = string.Empty;	       //  s2

        public DialogTypeContext()
        {
        }

        public DialogTypeContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_rwself)
            {
                switch( _key )
                {
                    case 1:        //  RakshaReadType.String
                        dialogClass = _input.ReadString();
                        break;
                    case 2:        //  RakshaReadType.String
                        content = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 4 )
            {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            }
            else
            {
                // Other outer keys go to ClientContext.ReadKey.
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
                _output.Write( 4, this );
                _rwself = false;
            }
            else
            {
                // Empty or null strings are left out, so a dialog with only dialogClass set writes
                // key 1 alone inside the block.
                if(!string.IsNullOrEmpty(dialogClass))
                {
                    _output.Write(1,dialogClass);
                }
                if(!string.IsNullOrEmpty(content))
                {
                    _output.Write(2,content);
                }
            }
        }
    }
}
