/*
 * Timeline step that waits on a requirement, resolved from waitUntil_id through GameConfig and
 * cached. It follows the bundle step's layout: base fields at the outer level and its single field
 * as key 1 inside a nested message under key 11, with _rwself switching ReadKey and Write between
 * the two levels.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class InAppPurchaseTimelineStepWait : InAppPurchaseTimelineStep
    {
        [DefaultValue("")]
        public String waitUntil_id = string.Empty;
        public InAppPurchaseTimelineStepWait() : base() {
        }
        public InAppPurchaseTimelineStepWait(RakshaRoot root) : base(root) {
        }
        private RequirementTemplate _waitUntil;
        [JsonIgnore]
        public RequirementTemplate waitUntil {
            get {
                if (_IsPropertyDirty(_waitUntil, this.waitUntil_id)) {
                    _waitUntil = GetDb<GameConfig>().GetRequirementById(this.waitUntil_id);
                }
                return _waitUntil;
            }
        }
        bool _rwself;

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            if (!_rwself) {
                // Key 11 carries the nested message; inside it, key 1 means waitUntil_id, not the
                // base id.
                if (_key == 11) {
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
                waitUntil_id = _input.ReadString();
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The outer pass writes the base fields, then writes this object under key 11 with the
            // flag set, so only waitUntil_id goes into that message.
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(11, this);
                _rwself = false;
                return;
            }
            if (!String.IsNullOrEmpty(waitUntil_id)) {
                _output.Write(1, waitUntil_id);
            }
        }
    }
}
