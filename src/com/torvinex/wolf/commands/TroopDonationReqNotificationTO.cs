/*
 * Describes a troop donation request: a clide, a player name, a portal level, a PersonalFlag, a
 * comment and a list of TroopDonationTO entries. Keys run 1 clide, 2 name, 3 portal level, 4
 * comment, 5 donations and 6 flag, so the flag's key comes after the comment and the list even
 * though the flag is declared before them. ReadKey and Write both use this numbering.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class TroopDonationReqNotificationTO: ProtoItem
    {
        #region Properties

        [DefaultValue("")]
        public string clide = string.Empty;

        [DefaultValue("")]
        public string playerName = string.Empty;

        [DefaultValue(0)]
        public int portalLevel;

        [DefaultValue(null)]
        public PersonalFlag playerFlag;

        [DefaultValue("")]
        public string comment = string.Empty;

        /// <summary>
        /// Begins as an empty array, so a message without key 5 still leaves a non-null list. Write
        /// sends the list whenever it is non-null, whether or not it is empty.
        /// </summary>
        public TroopDonationTO[] donations = new TroopDonationTO[0];
        #endregion

        #region Constructors

        public TroopDonationReqNotificationTO()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    clide = _input.ReadString();
                    break;
                case 2:
                    playerName = _input.ReadString();
                    break;
                case 3:
                    // portalLevel is read as a signed int, and Write widens it to compare with 0L.
                    // Only 0 is omitted, so negative levels are written.
                    portalLevel = _input.ReadInt();
                    break;
                case 4:
                    comment = _input.ReadString();
                    break;
                case 5:
                    donations = (TroopDonationTO[]) _input.ReadObjects(typeof(TroopDonationTO));
                    break;
                case 6:
                    playerFlag = (PersonalFlag) _input.ReadObject(typeof(PersonalFlag));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Strings are written only when non-empty, so null and empty values both read back as
            // the string.Empty default.
            if (!string.IsNullOrEmpty(clide))
            {
                _output.Write(1, clide);
            }
            if (!string.IsNullOrEmpty(playerName))
            {
                _output.Write(2, playerName);
            }
            if (portalLevel != 0L)
            {
                _output.Write(3, portalLevel);
            }
            if (!string.IsNullOrEmpty(comment))
            {
                _output.Write(4, comment);
            }
            if (donations != null)
            {
                _output.Write(5, (ProtoItem[]) donations);
            }
            if (playerFlag != null)
            {
                _output.Write(6, (ProtoItem) playerFlag);
            }
        }
    }
}
