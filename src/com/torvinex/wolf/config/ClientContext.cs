/*
 * Forms the base of a family of client contexts whose concrete type is chosen by which key appears
 * in the serialized data, with each subtype nesting its own fields under one key. ReadAndCreate
 * scans ahead for the first key it knows, creates that subtype, rewinds and reads the full object
 * into it. The base itself writes no fields.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class ClientContext : RakshaItem, raksha.DerivedRakshaItem
    {

        public ClientContext()
        {
        }

        public ClientContext( RakshaRoot root ) : base( root )
        {
        }

        /// <summary>
        /// Each listed key is the nesting key of one subtype, and for each of them the nested block
        /// is read into this same object; any other key is skipped.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch( _key )
            {
                case 1:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                case 2:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                case 4:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                case 5:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                case 6:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                case 7:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                case 8:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                case 9:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                case 11:        //  RakshaReadType.Object
                    _input.ReadObject(this);
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        static public ClientContext ReadAndCreate( ProtoInput _input )
        {
            // The checkpoint marks where the object starts, so the scan below can read headers and
            // then rewind.
            ProtoInput.CheckpointItem chkpnt = _input.StartCheckPoint();
            ClientContext param = null;
            // Loops until a known key creates a subtype or a header of 0 stops the scan; unknown
            // keys such as 3 or 10 are skipped and the scan moves on.
            while( param == null )
            {
                int header = _input.ReadFieldHeader();
                if (header == 0)
                {
                    break;
                }
                switch( header )
                {
                    case 1:      //  RakshaReadType.Object
                        param = new MyCanvasContext();
                        break;
                    case 2:      //  RakshaReadType.Object
                        param = new InShopContext();
                        break;
                    case 4:      //  RakshaReadType.Object
                        param = new DialogTypeContext();
                        break;
                    case 5:      //  RakshaReadType.Object
                        param = new InBattleContext();
                        break;
                    case 6:      //  RakshaReadType.Object
                        param = new PreWorldLoadContext();
                        break;
                    case 7:      //  RakshaReadType.Object
                        param = new AllianceMapContext();
                        break;
                    case 8:      //  RakshaReadType.Object
                        param = new WarMapContext();
                        break;
                    case 9:      //  RakshaReadType.Object
                        param = new WorldMapContext();
                        break;
                    case 11:      //  RakshaReadType.Object
                        param = new CampaignMapContext();
                        break;
                    default:
                        _input.Skip();
                        break;
               }
            }
            // If no known key was found, the object is a plain ClientContext.
            if( param == null )
            {
                param = new ClientContext();
            }
            // Rewinds so ReadObject sees every key from the start; for example, input carrying key
            // 7 yields an AllianceMapContext, whose ReadKey then handles key 7 and its nested
            // fields.
            _input.RestoreCheckpoint( chkpnt );
            _input.ReadObject( param );

            return param;
        }


        /// <summary>
        /// Writes nothing; each subtype calls this first and then writes its own nested block.
        /// </summary>
        public override void Write( ProtoOutput _output )
        {
        }
    }
}
