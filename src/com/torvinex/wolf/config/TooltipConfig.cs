/*
 * Holds the content of one tooltip: id, title, description, call-to-action text, a list of
 * actions, a prefab reference and key/value extensions. It is read and written by key. The prefab
 * property resolves prefab_id into a UnityAsset through GameConfig and refreshes that cache
 * whenever _IsPropertyDirty reports it out of step with the id.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{
    public class TooltipConfig : RakshaItem
    {
        /// <summary>
        /// Cache behind the prefab property. It is never serialised.
        /// </summary>
        private UnityAsset _prefab;
        [DefaultValue("")]
        public string id = string.Empty;
        [DefaultValue("")]
        public string title = string.Empty;
        [DefaultValue("")]
        public string description = string.Empty;
        public BaseAction[] actions = new BaseAction[0];
        [DefaultValue("")]
        public string prefab_id = string.Empty;
        [DefaultValue("")]
        public string ctaText = string.Empty;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

        public TooltipConfig()
        {
        }

        public TooltipConfig(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// When _IsPropertyDirty reports a change, this re-runs GetUnityAssetById with the current
        /// prefab_id before returning the cached asset.
        /// </summary>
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
                    {
                        this.id = _input.ReadString();
                        break;
                    }

                case 2:
                    {
                        this.title = _input.ReadString();
                        break;
                    }

                case 3:
                    {
                        this.description = _input.ReadString();
                        break;
                    }

                case 4:
                    {
                        // Actions are read with BaseAction.ReadAndCreate as the factory, so each
                        // element can be created as whatever BaseAction type the stream describes
                        // rather than as the base type.
                        this.actions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate);
                        break;
                    }

                case 5:
                    {
                        this.prefab_id = _input.ReadString();
                        break;
                    }

                case 6:
                    {
                        this.ctaText = _input.ReadString();
                        break;
                    }

                // Extensions use key 100, which leaves keys 7 to 99 free and skips them on
                // reading.
                case 100:
                    {
                        this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                        break;
                    }
                default:
                    {
                        _input.Skip();
                        break;
                    }
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // id and prefab_id are skipped when null or empty.
            if (!string.IsNullOrEmpty(this.id))
            {
                _output.Write(1U, this.id);
            }

            // title, description and ctaText are compared with string.Empty only. Here a null
            // value is not filtered out the way a null id is.
            if (this.title != string.Empty)
            {
                _output.Write(2U, this.title);
            }

            if (this.description != string.Empty)
            {
                _output.Write(3U, this.description);
            }

            // Actions and extensions are guarded against null only, so empty arrays are still
            // written.
            if (this.actions != null)
            {
                _output.Write(4U, this.actions);
            }

            if (!string.IsNullOrEmpty(this.prefab_id))
            {
                _output.Write(5U, this.prefab_id);
            }

            if (this.ctaText != string.Empty)
            {
                _output.Write(6U, this.ctaText);
            }

            if (this.extensions != null)
            {
                _output.Write(100U, this.extensions);
            }
        }
    }
}
