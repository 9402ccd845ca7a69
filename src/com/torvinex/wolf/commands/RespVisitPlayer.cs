/*
 * Returns the visited player as a single nested PlayerTO under key 1. Any other key is skipped
 * when read.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespVisitPlayer: ProtoItem
    {
        #region Properties

        [DefaultValue(null)]
        public PlayerTO player;
        #endregion

        #region Constructors

        public RespVisitPlayer()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    player = (PlayerTO) _input.ReadObject(typeof(PlayerTO));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // A null player writes no key at all, giving an empty message that reads back with
            // player still null.
            if (player != null)
            {
                _output.Write(1, (ProtoItem) player);
            }
        }
    }
}
