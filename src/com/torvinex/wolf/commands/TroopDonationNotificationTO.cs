/*
 * Notifies about a troop donation: the TroopDonationTO under key 1, a targetClide string under key
 * 2 and the player's PersonalFlag under key 3. ReadKey stores each field by key and skips any
 * others.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class TroopDonationNotificationTO : ProtoItem
    {
        #region Properties

        [DefaultValue(null)]
        public TroopDonationTO donation;

        [DefaultValue(null)]
        public PersonalFlag playerFlag;

        /// <summary>
        /// Starts as string.Empty and, unlike the other fields, has no DefaultValue attribute.
        /// </summary>
        public string targetClide = string.Empty;
        #endregion

        #region Constructors

        public TroopDonationNotificationTO()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    donation = (TroopDonationTO) _input.ReadObject(typeof(TroopDonationTO));
                    break;
                case 2:
                    targetClide = _input.ReadString();
                    break;
                case 3:
                    playerFlag = (PersonalFlag) _input.ReadObject(typeof(PersonalFlag));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (donation != null)
            {
                _output.Write(1, (ProtoItem) donation);
            }
            // Written with no emptiness check, so key 2 goes out on every write even when
            // targetClide is empty, while the two object fields are skipped when null.
            _output.Write(2, targetClide);
            if (playerFlag != null)
            {
                _output.Write(3, (ProtoItem) playerFlag);
            }
        }
    }
}
