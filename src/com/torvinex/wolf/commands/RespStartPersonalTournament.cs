/*
 * Reply to starting a personal tournament, with key 1 for the StartStatus and key 2 for an
 * optional ContestTO. ReadKey decodes by key and skips unknown keys, and Write emits the same
 * keys.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespStartPersonalTournament: ProtoItem
    {
        #region Properties

        public StartStatus status;

        [DefaultValue(null)]
        public ContestTO contest;
        #endregion

        #region Constructors

        public RespStartPersonalTournament()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    status = (StartStatus) _input.ReadUint();
                    break;
                case 2:
                    contest = (ContestTO) _input.ReadObject(typeof(ContestTO));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Written unconditionally, so a zero status still appears in the output.
            _output.Write(1, (uint) status);
            // A null contest produces no key 2, and a reader decoding that output keeps contest at
            // null.
            if (contest != null)
            {
                _output.Write(2, (ProtoItem) contest);
            }
        }
    }
}
