/*
 * Stores an alliance flag as three ids (background, foreground and emblem) and resolves each one
 * on demand. Background and foreground both use GetFlagColourById, and emblem uses GetEmblemById.
 * ReadKey fills the ids from keys 1 to 3, and Write sends back only the non-empty ones, so a flag
 * with all three ids empty writes nothing.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AllianceFlag : RakshaItem {
        
        #pragma warning disable 414, 3021

        private FlagColour _background;
        private FlagColour _foreground;
        private EmblemLayer _emblem;

        #pragma warning restore 414, 3021
        
        [DefaultValue("")]
        public string background_id = string.Empty;
        [DefaultValue("")]
        public string foreground_id = string.Empty;
        [DefaultValue("")]
        public string emblem_id = string.Empty;
        
        public AllianceFlag() {}
        
        public AllianceFlag(RakshaRoot root) : base(root) {}

        [JsonIgnore]
        public FlagColour background {
            get {
                // Re-resolved only when _IsPropertyDirty flags the cache against background_id.
                // Otherwise the stored FlagColour is returned.
                if (_IsPropertyDirty(_background, background_id)) {
                    _background = GetDb<GameConfig>().GetFlagColourById(background_id);
                }
                return _background;
            }
        }

        [JsonIgnore]
        public FlagColour foreground {
            get {
                // Uses the same colour lookup as background but its own cache, so the two colours
                // never overwrite each other.
                if (_IsPropertyDirty(_foreground, foreground_id)) {
                    _foreground = GetDb<GameConfig>().GetFlagColourById(foreground_id);
                }
                return _foreground;
            }
        }

        [JsonIgnore]
        public EmblemLayer emblem {
            get {
                // Emblems come from a separate lookup, GetEmblemById, and are cached like the
                // colours.
                if (_IsPropertyDirty(_emblem, emblem_id)) {
                    _emblem = GetDb<GameConfig>().GetEmblemById(emblem_id);
                }
                return _emblem;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    background_id = _input.ReadString();
                    break;
                
                case 2:
                    foreground_id = _input.ReadString();
                    break;
                
                case 3:
                    emblem_id = _input.ReadString();
                    break;
                
                // Keys other than 1 to 3 are skipped, so extra data does not break reading.
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // Each id is written only when non-empty. An absent key leaves the string.Empty
            // initializer in place on read.
            if (!string.IsNullOrEmpty(background_id)) { _output.Write(1, background_id); }
            if (!string.IsNullOrEmpty(foreground_id)) { _output.Write(2, foreground_id); }
            if (!string.IsNullOrEmpty(emblem_id)) { _output.Write(3, emblem_id); }
        }
    }
}
