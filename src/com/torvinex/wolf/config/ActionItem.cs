/*
 * Describes one action item: a list of actions gated by a requirement, plus a negateRequirement
 * flag stored next to it. ReadKey fills the fields from keys 1 to 4 and Write emits them under the
 * same keys. The requirement ids are resolved lazily through GameConfig and cached in the private
 * fields.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class ActionItem : RakshaItem {
        
        #pragma warning disable 414, 3021

        private RequirementTemplate _requirement;
        private RequirementTemplate[] _requirementList;

        #pragma warning restore 414, 3021
        
        [DefaultValue("")]
        public string requirement_id = string.Empty;
        public BaseAction[] actions = new BaseAction[]{};
        [DefaultValue(false)]
        public bool negateRequirement = false;
        public string[] requirementList_id = new string[]{};
        
        public ActionItem() {}
        
        public ActionItem(RakshaRoot root) : base(root) {}

        [JsonIgnore]
        public RequirementTemplate requirement {
            get {
                // The lookup is redone only when _IsPropertyDirty flags the cache against
                // requirement_id. Otherwise the stored template is returned.
                if (_IsPropertyDirty(_requirement, requirement_id)) {
                    _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
                }
                return _requirement;
            }
        }

        [JsonIgnore]
        public RequirementTemplate[] requirementList {
            get {
                // The list is looked up only while the cache is null. Once it holds an array,
                // later edits to requirementList_id are not reflected.
                if (_requirementList == null) {
                    _requirementList = GetDb<GameConfig>().GetRequirementsList(requirementList_id);
                }
                return _requirementList;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    requirement_id = _input.ReadString();
                    break;
                
                case 2:
                    // BaseAction entries are created through the BaseAction.ReadAndCreate callback
                    // rather than from typeof(BaseAction) alone.
                    actions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate);
                    break;
                
                case 3:
                    negateRequirement = _input.ReadBool();
                    break;
                
                case 4:
                    requirementList_id = _input.ReadStrings();
                    break;
                
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            if (!string.IsNullOrEmpty(requirement_id)) { _output.Write(1, requirement_id); }
            if (actions != null) { _output.Write(2, actions); }
            // Only true is written. A reader that sees no key 3 keeps the false default, so both
            // states still round-trip.
            if ((negateRequirement)) { _output.Write(3, negateRequirement); }
            _output.Write(4, requirementList_id);
        }
    }
}
