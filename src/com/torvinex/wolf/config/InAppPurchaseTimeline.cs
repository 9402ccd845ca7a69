/*
 * Defines a purchase-offer timeline: a gating requirement id, an ordered list of step ids and
 * whether the sequence may repeat. The requirement and steps properties resolve those ids through
 * GameConfig on first use, and ReadKey and Write map the fields to keys 1, 3, 4, 5 and 100.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class InAppPurchaseTimeline : RakshaItem
    {
        [DefaultValue("")]
        public String id = string.Empty;
        [DefaultValue("")]
        public String requirement_id = string.Empty;
        /// <summary>
        /// Step ids in order; resolved in a single call by the steps property and always written
        /// under key 4, even when empty.
        /// </summary>
        public String[] steps_id = new String[] {};
        /// <summary>
        /// Defaults to true and is written only when false, so a stream without key 5 reads back as
        /// repeatable.
        /// </summary>
        [DefaultValue(true)]
        public Boolean repeatable = true;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
        public InAppPurchaseTimeline() : base() {
        }
        public InAppPurchaseTimeline(RakshaRoot root) : base(root) {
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
        private InAppPurchaseTimelineStep[] _steps;
        [JsonIgnore]
        public InAppPurchaseTimelineStep[] steps {
            get {
                // Cached after the first non-null lookup, so edits to steps_id made after that are
                // not seen; a null result is looked up again on every access.
                if (_steps == null) {
                    _steps = GetDb<GameConfig>().GetInAppPurchaseBundleTimelineStepsList(this.steps_id);
                }
                return _steps;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            // This type has no key 2; a key 2 in the stream falls to the default branch and is
            // skipped.
            case 1:
                id = _input.ReadString();
                break;
            case 3:
                requirement_id = _input.ReadString();
                break;
            case 4:
                steps_id = _input.ReadStrings();
                break;
            case 5:
                repeatable = _input.ReadBool();
                break;
            case 100:
                extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(id)) {
                _output.Write(1, id);
            }
            if (!String.IsNullOrEmpty(requirement_id)) {
                _output.Write(3, requirement_id);
            }
            _output.Write(4, steps_id);
            if (!repeatable) {
                _output.Write(5, repeatable);
            }
            if (extensions != null) {
                _output.Write(100, (ProtoItem[])extensions);
            }
        }
    }
}
