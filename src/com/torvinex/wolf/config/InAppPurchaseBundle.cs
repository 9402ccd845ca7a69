/*
 * Holds one purchasable bundle record from the game config: display texts plus string ids that
 * point at other config records. The JsonIgnore'd properties resolve those ids through the
 * GameConfig database returned by GetDb and cache the objects in private fields, while only the
 * raw id fields are serialized. ReadKey fills fields from a keyed ProtoInput stream and Write
 * emits them under the same keys, so the key numbers in the two methods must stay in step.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class InAppPurchaseBundle : RakshaItem
    {
        [DefaultValue("")]
        public String id = string.Empty;
        [DefaultValue("")]
        public String description = string.Empty;
        [DefaultValue("")]
        public String sku_id = string.Empty;
        [DefaultValue("")]
        public String requirement_id = string.Empty;
        [DefaultValue("")]
        public String uiImage_id = string.Empty;
        [DefaultValue("")]
        public String infoDescription = string.Empty;
        [DefaultValue("")]
        public String shopPrefab_id = string.Empty;
        [DefaultValue("")]
        public String buttonPortrait_id = string.Empty;
        /// <summary>
        /// Ids of InAppPurchaseBundleItem records, in order; the items property resolves them in a
        /// single list lookup, and Write always emits key 9, even when the array is empty.
        /// </summary>
        public String[] items_id = new String[] {};
        [DefaultValue("")]
        public String dividerText = string.Empty;
        [DefaultValue("")]
        public String tipText = string.Empty;
        [DefaultValue("")]
        public String bundleName = string.Empty;
        [DefaultValue("")]
        public String calloutText = string.Empty;
        [DefaultValue("")]
        public String dialogTitle = string.Empty;

        /// <summary>
        /// Extra key/value data under key 100; written whenever non-null, including the empty array
        /// it starts as.
        /// </summary>
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
        public InAppPurchaseBundle() : base() {
        }
        public InAppPurchaseBundle(RakshaRoot root) : base(root) {
        }
        private InAppPurchaseSku _sku;
        [JsonIgnore]
        public InAppPurchaseSku sku {
            // Looks the sku up again only when _IsPropertyDirty(_sku, sku_id) returns true,
            // otherwise returns the cached object; the other id-backed getters in this class
            // follow the same pattern.
            get {
                if (_IsPropertyDirty(_sku, this.sku_id)) {
                    _sku = GetDb<GameConfig>().GetInAppPurchaseSkuById(this.sku_id);
                }
                return _sku;
            }
        }
        private RequirementTemplate _requirement;
        [JsonIgnore]
        public RequirementTemplate requirement {
            get {
                if (_IsPropertyDirty(_requirement, this.requirement_id)) {
                    _requirement = GetDb<GameConfig>().GetRequirementById(this.requirement_id);
                }
                return _requirement;
            }
        }
        private ScalingSprite _uiImage;
        [JsonIgnore]
        public ScalingSprite uiImage {
            get {
                if (_IsPropertyDirty(_uiImage, this.uiImage_id)) {
                    _uiImage = GetDb<GameConfig>().GetScalingSpriteById(this.uiImage_id);
                }
                return _uiImage;
            }
        }
        private UnityAsset _shopPrefab;
        [JsonIgnore]
        public UnityAsset shopPrefab {
            get {
                if (_IsPropertyDirty(_shopPrefab, this.shopPrefab_id)) {
                    _shopPrefab = GetDb<GameConfig>().GetUnityAssetById(this.shopPrefab_id);
                }
                return _shopPrefab;
            }
        }
        private ScalingSprite _buttonPortrait;
        [JsonIgnore]
        public ScalingSprite buttonPortrait {
            get {
                if (_IsPropertyDirty(_buttonPortrait, this.buttonPortrait_id)) {
                    _buttonPortrait = GetDb<GameConfig>().GetScalingSpriteById(this.buttonPortrait_id);
                }
                return _buttonPortrait;
            }
        }
        private InAppPurchaseBundleItem[] _items;
        [JsonIgnore]
        public InAppPurchaseBundleItem[] items {
            get {
                // Unlike the id-backed getters, this cache is keyed only on null: once _items is
                // set, later changes to items_id are not seen, while a null lookup result is
                // retried on every access.
                if (_items == null) {
                    _items = GetDb<GameConfig>().GetInAppPurchaseBundleItemsList(this.items_id);
                }
                return _items;
            }
        }

        /// <summary>
        /// Dispatches one decoded field by its key; keys 10 to 15 and any other unlisted key reach
        /// the default branch and are skipped.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                description = _input.ReadString();
                break;
            case 3:
                sku_id = _input.ReadString();
                break;
            case 4:
                requirement_id = _input.ReadString();
                break;
            case 5:
                uiImage_id = _input.ReadString();
                break;
            case 6:
                infoDescription = _input.ReadString();
                break;
            case 7:
                shopPrefab_id = _input.ReadString();
                break;
            case 8:
                buttonPortrait_id = _input.ReadString();
                break;
            case 9:
                items_id = _input.ReadStrings();
                break;
            case 16:
                dividerText = _input.ReadString();
                break;
            case 17:
                tipText = _input.ReadString();
                break;
            case 18:
                bundleName = _input.ReadString();
                break;
            case 19:
                calloutText = _input.ReadString();
                break;
            case 20:
                dialogTitle = _input.ReadString();
                break;
            case 100:
                // The decoded array replaces the whole default array rather than being appended to
                // it.
                extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                break;
            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// Writes each field under the key ReadKey expects. Id fields are left out when null or
        /// empty and display texts when equal to the empty string, so a reader keeps the
        /// empty-string initializers for anything omitted.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(id)) {
                _output.Write(1, id);
            }
            if (description != string.Empty) {
                _output.Write(2, description);
            }
            if (!String.IsNullOrEmpty(sku_id)) {
                _output.Write(3, sku_id);
            }
            if (!String.IsNullOrEmpty(requirement_id)) {
                _output.Write(4, requirement_id);
            }
            if (!String.IsNullOrEmpty(uiImage_id)) {
                _output.Write(5, uiImage_id);
            }
            if (infoDescription != string.Empty) {
                _output.Write(6, infoDescription);
            }
            if (!String.IsNullOrEmpty(shopPrefab_id)) {
                _output.Write(7, shopPrefab_id);
            }
            if (!String.IsNullOrEmpty(buttonPortrait_id)) {
                _output.Write(8, buttonPortrait_id);
            }
            _output.Write(9, items_id);
            if (dividerText != string.Empty) {
                _output.Write(16, dividerText);
            }
            if (tipText != string.Empty) {
                _output.Write(17, tipText);
            }
            if (bundleName != string.Empty) {
                _output.Write(18, bundleName);
            }
            if (calloutText != string.Empty) {
                _output.Write(19, calloutText);
            }
            if (dialogTitle != string.Empty) {
                _output.Write(20, dialogTitle);
            }
            if (extensions != null) {
                _output.Write(100, (ProtoItem[])extensions);
            }
        }
    }
}
