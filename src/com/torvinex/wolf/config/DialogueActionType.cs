/*
 * Config record for a dialogue action type: an id, a prefab id, the id of an opposite action type,
 * and extension pairs. Two lazily resolved properties turn the ids into objects through the
 * GameConfig database: prefab into a UnityAsset and opposite into another DialogueActionType.
 * ReadKey and Write use keys 1–3 and 1000.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DialogueActionType : RakshaItem
    {
        public DialogueActionType()
        {
        }

        public DialogueActionType(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue("")]
        public string id = string.Empty;

        [DefaultValue("")]
        public string prefab_id = string.Empty;

        [DefaultValue("")]
        public string opposite_id = string.Empty;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]
        {
        };

        private UnityAsset _prefab;

        [JsonIgnore]
        public UnityAsset prefab
        {
            get
            {
                if (this._IsPropertyDirty(this._prefab, this.prefab_id))
                {
                    this._prefab = this.GetDb<GameConfig>().GetUnityAssetById(this.prefab_id);
                }

                return this._prefab;
            }

        }

        /// <summary>
        /// Links to another record of the same type. Each record resolves and caches its own
        /// opposite_id, so two records naming each other are looked up separately from each side.
        /// </summary>
        private DialogueActionType _opposite;

        [JsonIgnore]
        public DialogueActionType opposite
        {
            get
            {
                if (this._IsPropertyDirty(this._opposite, this.opposite_id))
                {
                    // Resolves through GetDialogueActionTypeById. The lookup is repeated only when
                    // _IsPropertyDirty reports on the cached value against opposite_id.
                    this._opposite = this.GetDb<GameConfig>().GetDialogueActionTypeById(this.opposite_id);
                }

                return this._opposite;
            }

        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.prefab_id = _input.ReadString();
                    break;
                case 3:
                    this.opposite_id = _input.ReadString();
                    break;
                // Extensions sit at key 1000 in this type, not at 100 as in the other records
                // here. ReadKey and Write must keep the same number, and keys 4–999 are skipped.
                case 1000:
                    this.extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(this.id))
            {
                _output.Write(1, this.id);
            }

            if (!String.IsNullOrEmpty(this.prefab_id))
            {
                _output.Write(2, this.prefab_id);
            }

            // An empty opposite_id is not written and reads back as string.Empty.
            if (!String.IsNullOrEmpty(this.opposite_id))
            {
                _output.Write(3, this.opposite_id);
            }

            if (this.extensions != null)
            {
                _output.Write(1000, (ProtoItem[]) this.extensions);
            }
        }
        #region orm

        #endregion
    }
}
