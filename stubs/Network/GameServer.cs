// Stands in for the game's server, in-process, behind the network stand-in. It is not game logic:
// it keeps no state and grants nothing. It answers each request with a well-formed, empty reply
// of the expected type: a game batch (BatchReq) with a BatchResp holding one empty
// WolfServiceResp per request, each with the request's id and type and status OK; a user service
// request (BaseReq) with a BaseResp holding the request's id and type and an empty payload of the
// request's kind.
using raksha;
using com.torvinex.network.proto;

namespace com.torvinex.network
{
    public static class GameServer
    {
        /// <summary>RespStatus.OK, for the batch and for each reply.</summary>
        const uint StatusOk = 200;

        public static byte[] Answer(ClientServerMessageHeader header, byte[] payload)
        {
            if (header.service == "gameservice")
            {
                return ProtoOutput.ToBytes(ProtoInput.FromBytes<Batch>(payload, null));
            }
            return ProtoOutput.ToBytes(ProtoInput.FromBytes<UserRequest>(payload, null));
        }

        /// <summary>
        /// Read as a BatchReq (the requests under key 20), written as a BatchResp (a reply to each
        /// request under key 1, the batch's status under key 2).
        /// </summary>
        class Batch : ProtoItem
        {
            Request[] requests = new Request[0];

            protected override void ReadKey(int _key, ProtoInput _input)
            {
                if (_key == 20)
                {
                    requests = (Request[])_input.ReadObjects(typeof(Request));
                }
                else
                {
                    _input.Skip();
                }
            }

            public override void Write(ProtoOutput _output)
            {
                _output.Write(1, requests);
                _output.Write(2, StatusOk);
            }
        }

        /// <summary>
        /// Read as a WolfServiceReq (id at key 1, type at key 2), written as a WolfServiceResp
        /// (id, type, status at key 3).
        /// </summary>
        class Request : ProtoItem
        {
            int id;
            uint type;

            protected override void ReadKey(int _key, ProtoInput _input)
            {
                switch (_key)
                {
                    case 1: id = _input.ReadInt(); break;
                    case 2: type = _input.ReadUint(); break;
                    default: _input.Skip(); break;
                }
            }

            public override void Write(ProtoOutput _output)
            {
                _output.Write(1, id);
                if (type != 0)
                {
                    _output.Write(2, type);
                }
                _output.Write(3, StatusOk);
            }
        }

        /// <summary>
        /// Read as a BaseReq: id at key 1, type at key 2, the payload under a key from 102 up.
        /// Written as a BaseResp: id, type and an empty payload under the matching key, which is
        /// the request's own except the Facebook lookup (109 answered under 306).
        /// </summary>
        class UserRequest : ProtoItem
        {
            int id;
            uint type;
            uint payloadKey;

            protected override void ReadKey(int _key, ProtoInput _input)
            {
                switch (_key)
                {
                    case 1: id = _input.ReadInt(); break;
                    case 2: type = _input.ReadUint(); break;
                    default:
                        if (_key >= 100)
                        {
                            payloadKey = _key == 109 ? 306u : (uint)_key;
                        }
                        _input.Skip();
                        break;
                }
            }

            public override void Write(ProtoOutput _output)
            {
                _output.Write(1, id);
                _output.Write(2, type);
                if (payloadKey != 0)
                {
                    _output.Write(payloadKey, new Empty());
                }
            }
        }

        class Empty : ProtoItem
        {
        }
    }
}
