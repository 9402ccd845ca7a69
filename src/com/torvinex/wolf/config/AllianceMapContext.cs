/*
 * Holds alliance-map state for a client context: whether the throne room is open and which
 * alliance role is tied to it, with the role resolved from its id through GameConfig when read.
 * Both values sit nested under key 7, and a private flag switches ReadKey and Write between the
 * outer keys and this nested block.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class AllianceMapContext : ClientContext
    {
        /// <summary>
        /// Write omits key 1 for False, and a reader that never sees key 1 keeps False, so the
        /// attribute, the initializer and the check in Write must agree.
        /// </summary>
        [DefaultValue( BooleanOrDontCare.False )]
        public BooleanOrDontCare throneRoomOpen = BooleanOrDontCare.False;	       //  e1
        
        //  AllianceRole
        [JsonIgnore]
        public AllianceRole throneRoomRole {
            get
            {
                // Refetched only when _IsPropertyDirty flags the cache against throneRoomRole_id.
                if( _IsPropertyDirty( _throneRoomRole, throneRoomRole_id ) )
                {
                    _throneRoomRole = GetDb<GameConfig>().GetAllianceRoleConfigById(throneRoomRole_id);
                }
                return _throneRoomRole;
            }
        }
        private AllianceRole _throneRoomRole = null;
        /// <summary>
        /// True only while it is set and cleared around key 7; inside that block keys 1 and 2 are
        /// this type's fields, and outside it they belong to other subtypes.
        /// </summary>
        private bool _rwself;
                
        [DefaultValue( "" )]
        public string throneRoomRole_id = string.Empty;	       //  s2

        public AllianceMapContext()
        {
        }

        public AllianceMapContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_rwself)
            {
                switch( _key )
                {
                    case 1:        //  RakshaReadType.Uint
                        // The unsigned number is cast to BooleanOrDontCare with no range check.
                        throneRoomOpen = (BooleanOrDontCare)_input.ReadUint();
                        break;
                    case 2:        //  RakshaReadType.String
                        throneRoomRole_id = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 7 )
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
                _output.Write( 7, this );
                _rwself = false;
            }
            else
            {
                if(throneRoomOpen != BooleanOrDontCare.False)
                {
                    _output.Write(1,(uint)throneRoomOpen);
                }
                if(!string.IsNullOrEmpty(throneRoomRole_id))
                {
                    _output.Write(2,throneRoomRole_id);
                }
            }
        }
    }
}
