/*
 * Config record for a dialog: an id, a prefab id and extension pairs, under keys 1, 2 and 100. The
 * prefab property resolves prefab_id to a UnityAsset through the GameConfig database and caches it
 * in _prefab. It repeats the lookup when _IsPropertyDirty reports on the cache against the id.
 * Write leaves out empty ids and a null extensions array.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DialogTemplate : RakshaItem
    {
        public DialogTemplate()
        {
        }

        public DialogTemplate(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue("")]
        public string id = string.Empty;

        [DefaultValue("")]
        public string prefab_id = string.Empty;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]
        {
        };

        /// <summary>
        /// Cache behind prefab; it is null until the property first resolves it.
        /// </summary>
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
                // Keys 3–99 have no case here and are skipped. Extensions use key 100 both here
                // and in Write.
                case 100:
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

            if (this.extensions != null)
            {
                _output.Write(100, (ProtoItem[]) this.extensions);
            }
        }
        #region orm

        #endregion
    }
}
