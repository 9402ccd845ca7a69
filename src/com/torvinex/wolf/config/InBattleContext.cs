/*
 * Captures battle state for a client context: the battle director stage and the deploy dragging
 * state, both enums sent as unsigned numbers nested under key 5. Each is left out of the output
 * while it holds its default, NotStarted or AnyDraggingState.
 */
using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class InBattleContext : ClientContext
    {
        [DefaultValue( BattleDirectorStage.NotStarted )]
        public BattleDirectorStage inBattleStage = BattleDirectorStage.NotStarted;	       //  e1
        /// <summary>
        /// AnyDraggingState is the default, so Write omits key 2 for it, and a reader lacking key 2
        /// keeps it.
        /// </summary>
        [DefaultValue( BattleDraggingState.AnyDraggingState )]
        public BattleDraggingState draggingDeploy = BattleDraggingState.AnyDraggingState;	       //  e2
        private bool _rwself;

        public InBattleContext()
        {
        }

        public InBattleContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_rwself)
            {
                switch( _key )
                {
                    case 1:        //  RakshaReadType.Uint
                        // The unsigned number is cast to BattleDirectorStage without a range
                        // check, since C# enum casts allow values with no named member.
                        inBattleStage = (BattleDirectorStage)_input.ReadUint();
                        break;
                    case 2:        //  RakshaReadType.Uint
                        draggingDeploy = (BattleDraggingState)_input.ReadUint();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 5 )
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
                _output.Write( 5, this );
                _rwself = false;
            }
            else
            {
                // Example: with the stage still NotStarted and dragging at AnyDraggingState, the
                // nested block holds no keys.
                if(inBattleStage != BattleDirectorStage.NotStarted)
                {
                    _output.Write(1,(uint)inBattleStage);
                }
                if(draggingDeploy != BattleDraggingState.AnyDraggingState)
                {
                    _output.Write(2,(uint)draggingDeploy);
                }
            }
        }
    }
}
