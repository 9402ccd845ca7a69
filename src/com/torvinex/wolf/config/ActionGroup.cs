/*
 * Holds one action group that is read from and written to the keyed binary stream. ReadKey is
 * called once per key to fill the public fields, and Write emits the same fields under the same
 * key numbers (1 to 6 and 1000), so the two methods must agree. Linked configs are stored as id
 * strings. The JsonIgnore properties turn those ids into objects through lookups on the GameConfig
 * returned by GetDb, and keep the results in the private cache fields.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class ActionGroup : RakshaItem {
        
        #pragma warning disable 414, 3021

        /// <summary>
        /// Cached requirement object. It is refreshed whenever _IsPropertyDirty reports it against
        /// requirement_id.
        /// </summary>
        private RequirementTemplate _requirement;
        private FactionConfig _requireFaction;
        /// <summary>
        /// Cached requirement array. It is filled once and looked up again only while it is still
        /// null.
        /// </summary>
        private RequirementTemplate[] _requirementList;

        #pragma warning restore 414, 3021
        
        public string id = string.Empty;
        [DefaultValue("")]
        public string requirement_id = string.Empty;
        public ActionItem[] actionItems = new ActionItem[]{};
        public uint[] abGroups = new uint[]{};
        [DefaultValue("")]
        public string requireFaction_id = string.Empty;
        /// <summary>
        /// These ids are resolved as a whole list into requirementList, and Write passes them on
        /// without any check.
        /// </summary>
        public string[] requirementList_id = new string[]{};
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
        
        public ActionGroup() {}
        
        public ActionGroup(RakshaRoot root) : base(root) {}

        [JsonIgnore]
        public RequirementTemplate requirement {
            get {
                // The lookup runs only when _IsPropertyDirty flags the cached object against
                // requirement_id, so repeated reads reuse one lookup result.
                if (_IsPropertyDirty(_requirement, requirement_id)) {
                    _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
                }
                return _requirement;
            }
        }

        [JsonIgnore]
        public FactionConfig requireFaction {
            get {
                if (_IsPropertyDirty(_requireFaction, requireFaction_id)) {
                    _requireFaction = GetDb<GameConfig>().GetFactionConfigById(requireFaction_id);
                }
                return _requireFaction;
            }
        }

        [JsonIgnore]
        public RequirementTemplate[] requirementList {
            get {
                // The list is looked up only while the cache is null. After a non-null array is
                // stored, later changes to requirementList_id are not picked up. A null result is
                // looked up again on the next read.
                if (_requirementList == null) {
                    _requirementList = GetDb<GameConfig>().GetRequirementsList(requirementList_id);
                }
                return _requirementList;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    id = _input.ReadString();
                    break;
                
                case 2:
                    requirement_id = _input.ReadString();
                    break;
                
                case 3:
                    actionItems = (ActionItem[])_input.ReadObjects(typeof(ActionItem));
                    break;
                
                case 4:
                    abGroups = _input.ReadUints();
                    break;
                
                case 5:
                    requireFaction_id = _input.ReadString();
                    break;
                
                case 6:
                    requirementList_id = _input.ReadStrings();
                    break;
                
                case 1000:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                
                // Unknown keys are skipped, so data that carries extra keys still loads.
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // id is passed to Write without an empty check, unlike requirement_id on the next
            // line.
            _output.Write(1, id);
            // An empty requirement_id is left out, and a reader then keeps the string.Empty
            // initializer.
            if (!string.IsNullOrEmpty(requirement_id)) { _output.Write(2, requirement_id); }
            if (actionItems != null) { _output.Write(3, actionItems); }
            // abGroups and requirementList_id go to Write without a null check, unlike the object
            // arrays around them.
            _output.Write(4, abGroups);
            if (!string.IsNullOrEmpty(requireFaction_id)) { _output.Write(5, requireFaction_id); }
            _output.Write(6, requirementList_id);
            if (extensions != null) { _output.Write(1000, extensions); }
        }
    }
}
