/*
 * Holds an attachment's id, its per-faction prefabs, its animation aliases and its extensions. The
 * last three are read as arrays of nested objects from keys 2, 3 and 100, alongside the id in key
 * 1. It has no lazy lookups; every value lives in the public fields.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.Collections.Generic;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AttachmentTemplate : RakshaItem {
        
        [DefaultValue("")]
        public string id = string.Empty;
        public FactionPrefab[] factionPrefab = new FactionPrefab[]{};
        public KeyValuePair[] animationAliases = new KeyValuePair[]{};
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
        
        public AttachmentTemplate() {}
        
        public AttachmentTemplate(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    id = _input.ReadString();
                    break;
                
                case 2:
                    factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab));
                    break;
                
                case 3:
                    // Aliases are read as nested KeyValuePair objects under key 3.
                    animationAliases = (KeyValuePair[])_input.ReadObjects(typeof(KeyValuePair));
                    break;
                
                case 100:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // The id is written only when non-empty, and each array only when non-null, so the
            // empty-array initializers are still written.
            if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
            if (factionPrefab != null) { _output.Write(2, factionPrefab); }
            if (animationAliases != null) { _output.Write(3, animationAliases); }
            if (extensions != null) { _output.Write(100, extensions); }
        }
    }
}
