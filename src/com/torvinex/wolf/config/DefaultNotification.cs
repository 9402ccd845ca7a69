/*
 * Config record for a notification: a prefab id plus url, title and subtitle strings, serialized
 * under keys 1–4. The prefab property turns prefab_id into a UnityAsset through the GameConfig
 * database and keeps the result in _prefab. Write leaves out empty strings, so an absent key on
 * read leaves the string at string.Empty.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DefaultNotification : RakshaItem
    {
        public DefaultNotification()
        {
        }

        public DefaultNotification(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue("")]
        public string prefab_id = string.Empty;

        [DefaultValue("")]
        public string url = string.Empty;

        [DefaultValue("")]
        public string title = string.Empty;

        [DefaultValue("")]
        public string subtitle = string.Empty;

        private UnityAsset _prefab;

        [JsonIgnore]
        public UnityAsset prefab
        {
            get
            {
                // The asset is looked up again only when _IsPropertyDirty reports on the cached
                // value against prefab_id. Otherwise the stored asset is returned without a
                // lookup.
                if (this._IsPropertyDirty(this._prefab, this.prefab_id))
                {
                    this._prefab = this.GetDb<GameConfig>().GetUnityAssetById(this.prefab_id);
                }

                return this._prefab;
            }

        }

        /// <summary>
        /// Each key overwrites its field. Keys other than 1–4 are skipped, so extra fields in the
        /// stream do not stop the read.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.prefab_id = _input.ReadString();
                    break;
                case 2:
                    this.url = _input.ReadString();
                    break;
                case 3:
                    this.title = _input.ReadString();
                    break;
                case 4:
                    this.subtitle = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(this.prefab_id))
            {
                _output.Write(1, this.prefab_id);
            }

            if (!String.IsNullOrEmpty(this.url))
            {
                _output.Write(2, this.url);
            }

            // Title and subtitle are tested against string.Empty alone, while prefab_id and url
            // use String.IsNullOrEmpty.
            if (this.title != string.Empty)
            {
                _output.Write(3, this.title);
            }

            if (this.subtitle != string.Empty)
            {
                _output.Write(4, this.subtitle);
            }
        }
        #region orm

        #endregion
    }
}
