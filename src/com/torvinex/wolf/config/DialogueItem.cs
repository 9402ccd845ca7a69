/*
 * Config record for a line of dialogue tied to a faction: a faction id and a dialogue string under
 * keys 4 and 5. The faction property resolves faction_id to a FactionConfig through the GameConfig
 * database and caches it. It looks the faction up again when _IsPropertyDirty says so.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DialogueItem : RakshaItem
    {
        public DialogueItem()
        {
        }

        public DialogueItem(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue("")]
        public string faction_id = string.Empty;

        [DefaultValue("")]
        public string dialogue = string.Empty;

        private FactionConfig _faction;

        [JsonIgnore]
        public FactionConfig faction
        {
            get
            {
                if (this._IsPropertyDirty(this._faction, this.faction_id))
                {
                    this._faction = this.GetDb<GameConfig>().GetFactionConfigById(this.faction_id);
                }

                return this._faction;
            }

        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                // Only keys 4 and 5 are read. Keys 1–3 and any others are skipped, and Write emits
                // no key below 4.
                case 4:
                    this.faction_id = _input.ReadString();
                    break;
                case 5:
                    this.dialogue = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(this.faction_id))
            {
                _output.Write(4, this.faction_id);
            }

            // Empty dialogue is left out and reads back as string.Empty.
            if (this.dialogue != string.Empty)
            {
                _output.Write(5, this.dialogue);
            }
        }
        #region orm

        #endregion
    }
}
