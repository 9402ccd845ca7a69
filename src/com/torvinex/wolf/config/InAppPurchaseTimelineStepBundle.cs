/*
 * Timeline step that offers a bundle and can name an in-progress dialog asset; both ids are
 * resolved through GameConfig and cached. Its own fields live in a nested message under key 10 of
 * the step record, as keys 1 and 2 inside that message, while the base step fields stay at the
 * outer level. The _rwself flag tells ReadKey and Write which of the two levels they are handling.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class InAppPurchaseTimelineStepBundle : InAppPurchaseTimelineStep
    {
        [DefaultValue("")]
        public String bundle_id = string.Empty;
        [DefaultValue("")]
        public String inProgressDialog_id = string.Empty;
        public InAppPurchaseTimelineStepBundle() : base() {
        }
        public InAppPurchaseTimelineStepBundle(RakshaRoot root) : base(root) {
        }
        private InAppPurchaseBundle _bundle;
        [JsonIgnore]
        public InAppPurchaseBundle bundle {
            get {
                if (_IsPropertyDirty(_bundle, this.bundle_id)) {
                    _bundle = GetDb<GameConfig>().GetInAppPurchaseBundleById(this.bundle_id);
                }
                return _bundle;
            }
        }
        private UnityAsset _inProgressDialog;
        [JsonIgnore]
        public UnityAsset inProgressDialog {
            get {
                if (_IsPropertyDirty(_inProgressDialog, this.inProgressDialog_id)) {
                    _inProgressDialog = GetDb<GameConfig>().GetUnityAssetById(this.inProgressDialog_id);
                }
                return _inProgressDialog;
            }
        }
        /// <summary>
        /// False while the outer step record is being handled and true while the nested key-10
        /// message is; it is set just before the nested call and cleared right after.
        /// </summary>
        bool _rwself;

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            if (!_rwself) {
                // Key 10 opens the nested message: the flag is raised so its inner keys 1 and 2
                // land in the switch below instead of being taken as base fields.
                if (_key == 10) {
                    _rwself = true;
                    _input.ReadObject(this);
                    _rwself = false;
                    return;
                }
                base.ReadKey( _key, _input);
                return;
            }
            switch (_key)
            {
            case 1:
                bundle_id = _input.ReadString();
                break;
            case 2:
                inProgressDialog_id = _input.ReadString();
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!_rwself) {
                // Base fields first, then this object again as the key-10 message; with the flag
                // set, Write emits only bundle_id and inProgressDialog_id for that inner message.
                base.Write(_output);
                _rwself = true;
                _output.Write(10, this);
                _rwself = false;
                return;
            }
            if (!String.IsNullOrEmpty(bundle_id)) {
                _output.Write(1, bundle_id);
            }
            if (!String.IsNullOrEmpty(inProgressDialog_id)) {
                _output.Write(2, inProgressDialog_id);
            }
        }
    }
}
