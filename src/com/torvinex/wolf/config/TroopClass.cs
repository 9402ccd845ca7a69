/*
 * Describes one troop class: id, display name, leader flag, sort order, icon, knockback settings,
 * a range description and key/value extensions. It reads and writes these by key. The icon
 * property resolves icon_id into a UnityAsset through GameConfig and re-resolves it whenever
 * _IsPropertyDirty reports the cache out of step with the id. Write leaves out each field that
 * equals its default, so a reader falls back to the field's initial value.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{
    public class TroopClass : RakshaItem
    {
        /// <summary>
        /// Cache behind the icon property. It is never serialised.
        /// </summary>
        private UnityAsset _icon;
        [DefaultValue("")]
        public string id = string.Empty;
        [DefaultValue("")]
        public string name = string.Empty;
        [DefaultValue(false)]
        public bool isLeader;
        [DefaultValue(0)]
        public int sortOrder;
        [DefaultValue("")]
        public string icon_id = string.Empty;
        [DefaultValue(false)]
        public bool canAvoidKnockback;
        [DefaultValue(0F)]
        public float avoidKnockbackCooldown;
        /// <summary>
        /// The stream carries this enum as an unsigned number under key 8, and Write omits it when
        /// its underlying value is 0.
        /// </summary>
        [DefaultValue(TroopClassRangeDescription.mele)]
        public TroopClassRangeDescription rangeDescription;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

        public TroopClass()
        {
        }

        public TroopClass(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Calls GetUnityAssetById with the current icon_id only when _IsPropertyDirty reports a
        /// change, then returns the cached asset.
        /// </summary>
        [JsonIgnore]
        public UnityAsset icon
        {
            get
            {
                if (this._IsPropertyDirty(this._icon, this.icon_id))
                {
                    this._icon = this.GetDb<GameConfig>().GetUnityAssetById(this.icon_id);
                }

                return this._icon;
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
                        this.name = _input.ReadString();
                        break;
                    }

                case 3:
                    {
                        this.isLeader = _input.ReadBool();
                        break;
                    }

                case 4:
                    {
                        // sortOrder is read with ReadIntZ and written with WriteZ, and the two
                        // must stay a matched pair.
                        this.sortOrder = _input.ReadIntZ();
                        break;
                    }

                case 5:
                    {
                        this.icon_id = _input.ReadString();
                        break;
                    }

                case 6:
                    {
                        this.canAvoidKnockback = _input.ReadBool();
                        break;
                    }

                case 7:
                    {
                        this.avoidKnockbackCooldown = _input.ReadFloat();
                        break;
                    }

                case 8:
                    {
                        // The number read is cast straight to the enum with no range check, so a
                        // value the enum does not name is stored as it is.
                        this.rangeDescription = (TroopClassRangeDescription)(int)_input.ReadUint();
                        break;
                    }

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
            if (!string.IsNullOrEmpty(this.id))
            {
                _output.Write(1U, this.id);
            }

            // name is compared only with string.Empty, while id and icon_id are also skipped when
            // null.
            if (this.name != string.Empty)
            {
                _output.Write(2U, this.name);
            }

            if (this.isLeader != false)
            {
                _output.Write(3U, this.isLeader);
            }

            if (this.sortOrder != 0)
            {
                _output.WriteZ(4U, this.sortOrder);
            }

            if (!string.IsNullOrEmpty(this.icon_id))
            {
                _output.Write(5U, this.icon_id);
            }

            if (this.canAvoidKnockback != false)
            {
                _output.Write(6U, this.canAvoidKnockback);
            }

            if (this.avoidKnockbackCooldown != 0)
            {
                _output.Write(7U, this.avoidKnockbackCooldown);
            }

            // The enum is compared by its underlying int. For example, an underlying value of 0 is
            // omitted, and 2 is written as 2U under key 8.
            if ((int)this.rangeDescription != (int)0)
            {
                _output.Write(8U, (uint)this.rangeDescription);
            }

            // extensions is guarded only against null, so an empty array is still written as key
            // 100.
            if (this.extensions != null)
            {
                _output.Write(100U, this.extensions);
            }
        }
    }
}
