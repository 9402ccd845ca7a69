/*
 * Config record for a defensive ability as shown to the player. It links an ability and a UI image
 * by id and carries display strings, display damage ranges, durations and an extension list of
 * key/value pairs. ReadKey and Write use keys 1–9 and 100. The ability and uiImage properties each
 * resolve their id through the GameConfig database and cache the result, looking it up again when
 * _IsPropertyDirty says so. Nested arrays are read as DamageInfo or StringKeyStringValuePair
 * objects and written as ProtoItem arrays.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DefensiveAbilityTemplate : RakshaItem
    {
        public DefensiveAbilityTemplate()
        {
        }

        public DefensiveAbilityTemplate(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue("")]
        public string id = string.Empty;

        [DefaultValue("")]
        public string ability_id = string.Empty;

        [DefaultValue("")]
        public string colour = string.Empty;

        [DefaultValue("")]
        public string title = string.Empty;

        [DefaultValue("")]
        public string desc = string.Empty;

        [DefaultValue("")]
        public string uiImage_id = string.Empty;

        [DefaultValue("")]
        public string detailText = string.Empty;

        /// <summary>
        /// Filled from key 8 by ReadObjects with typeof(DamageInfo). The result is cast to
        /// DamageInfo[], so the read must yield that array type.
        /// </summary>
        public DamageInfo[] displayDamages = new DamageInfo[]
        {
        };

        public float[] displayDurations = new float[]
        {
        };

        /// <summary>
        /// Free-form key/value pairs under key 100, kept apart from the numbered fields 1–9.
        /// </summary>
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]
        {
        };

        private AbilityTemplate _ability;

        [JsonIgnore]
        public AbilityTemplate ability
        {
            get
            {
                // Resolution is lazy: nothing is looked up until ability is read. A cached value
                // is reused while _IsPropertyDirty returns false for it and ability_id.
                if (this._IsPropertyDirty(this._ability, this.ability_id))
                {
                    this._ability = this.GetDb<GameConfig>().GetAbilityById(this.ability_id);
                }

                return this._ability;
            }

        }

        private UnityAsset _uiImage;

        [JsonIgnore]
        public UnityAsset uiImage
        {
            get
            {
                if (this._IsPropertyDirty(this._uiImage, this.uiImage_id))
                {
                    this._uiImage = this.GetDb<GameConfig>().GetUnityAssetById(this.uiImage_id);
                }

                return this._uiImage;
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
                    this.ability_id = _input.ReadString();
                    break;
                case 3:
                    this.colour = _input.ReadString();
                    break;
                case 4:
                    this.title = _input.ReadString();
                    break;
                case 5:
                    this.desc = _input.ReadString();
                    break;
                case 6:
                    this.uiImage_id = _input.ReadString();
                    break;
                case 7:
                    this.detailText = _input.ReadString();
                    break;
                case 8:
                    this.displayDamages = (DamageInfo[]) _input.ReadObjects(typeof(DamageInfo));
                    break;
                case 9:
                    this.displayDurations = _input.ReadFloats();
                    break;
                // Extensions use key 100 here and in Write. Keys 10–99 fall to the default branch
                // and are skipped.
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

            if (!String.IsNullOrEmpty(this.ability_id))
            {
                _output.Write(2, this.ability_id);
            }

            if (!String.IsNullOrEmpty(this.colour))
            {
                _output.Write(3, this.colour);
            }

            // title, desc and detailText are compared to string.Empty, so only an empty string is
            // left out. The id fields use String.IsNullOrEmpty.
            if (this.title != string.Empty)
            {
                _output.Write(4, this.title);
            }

            if (this.desc != string.Empty)
            {
                _output.Write(5, this.desc);
            }

            if (!String.IsNullOrEmpty(this.uiImage_id))
            {
                _output.Write(6, this.uiImage_id);
            }

            if (this.detailText != string.Empty)
            {
                _output.Write(7, this.detailText);
            }

            // Object arrays are written only when non-null, whereas displayDurations is written
            // unconditionally.
            if (this.displayDamages != null)
            {
                _output.Write(8, (ProtoItem[]) this.displayDamages);
            }

            _output.Write(9, this.displayDurations);
            if (this.extensions != null)
            {
                _output.Write(100, (ProtoItem[]) this.extensions);
            }
        }
        #region orm

        #endregion
    }
}
