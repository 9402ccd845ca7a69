/*
 * Carries the result of starting elite mode: a StartStatus under key 1 and an optional ContestTO
 * under key 2. ReadKey and Write use the same key numbers, and any other key that is read is
 * handed to _input.Skip().
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespStartEliteMode: ProtoItem
    {
        #region Properties

        public StartStatus status;

        [DefaultValue(null)]
        public ContestTO contest;
        #endregion

        #region Constructors

        public RespStartEliteMode()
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
            // Status is written every time, even when zero, while the contest is left out when it
            // is null.
            _output.Write(1, (uint) status);
            if (contest != null)
            {
                _output.Write(2, (ProtoItem) contest);
            }
        }
    }
}
