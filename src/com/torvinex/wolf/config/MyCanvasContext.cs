/*
 * Holds canvas state for a client context: an edit-mode flag, an optional building selector, a
 * selection value and a tab index, all nested under key 1. Because the outer key and the nested
 * editMode key share the number 1, the private flag alone decides whether key 1 opens the block or
 * sets editMode.
 */
using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class MyCanvasContext : ClientContext
    {
        [DefaultValue( false )]
        public bool editMode = false;	       //  b1
        
        //  BuildingSelector
        [DefaultValue( null )]
        public BuildingSelector buildingSelectedTest = null;	       //  t2
        [DefaultValue( BooleanOrDontCare.False )]
        public BooleanOrDontCare selected = BooleanOrDontCare.False;	       //  e3
        [DefaultValue( 0 )]
        public int contextTab = 0;	       //  z4
        private bool _rwself;

        public MyCanvasContext()
        {
        }

        public MyCanvasContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_rwself)
            {
                switch( _key )
                {
                    case 1:        //  RakshaReadType.Bool
                        editMode = _input.ReadBool();
                        break;
                    case 2:        //  RakshaReadType.TryObject
                        // The object read for key 2 is cast to BuildingSelector and replaces any
                        // previous selector.
                        buildingSelectedTest = (BuildingSelector)_input.ReadObject(typeof(BuildingSelector));
                        break;
                    case 3:        //  RakshaReadType.Uint
                        selected = (BooleanOrDontCare)_input.ReadUint();
                        break;
                    case 4:        //  RakshaReadType.IntZ
                        // Read with ReadIntZ to pair with the WriteZ used for key 4.
                        contextTab = _input.ReadIntZ();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 1 )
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
                _output.Write( 1, this );
                _rwself = false;
            }
            else
            {
                if(editMode)
                {
                    _output.Write(1,editMode);
                }
                if( buildingSelectedTest != null )
                {
                    _output.Write( 2, buildingSelectedTest );
                }
                // Example: selected left at False and contextTab 0 write nothing, while contextTab
                // 2 is written under key 4.
                if(selected != BooleanOrDontCare.False)
                {
                    _output.Write(3,(uint)selected);
                }
                if(contextTab != 0)
                {
                    _output.WriteZ(4,contextTab);
                }
            }
        }
    }
}
