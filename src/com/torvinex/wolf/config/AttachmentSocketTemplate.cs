/*
 * Pairs an attachment id with a socket name. The attachment property resolves the id through
 * GetAttachmentById and caches the result until _IsPropertyDirty flags it against attachment_id.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AttachmentSocketTemplate : RakshaItem {
        
        #pragma warning disable 414, 3021

        private AttachmentTemplate _attachment;

        #pragma warning restore 414, 3021
        
        [DefaultValue("")]
        public string attachment_id = string.Empty;
        [DefaultValue("")]
        public string socketName = string.Empty;
        
        public AttachmentSocketTemplate() {}
        
        public AttachmentSocketTemplate(RakshaRoot root) : base(root) {}

        [JsonIgnore]
        public AttachmentTemplate attachment {
            get {
                // The lookup runs again only when the cached attachment is flagged against
                // attachment_id.
                if (_IsPropertyDirty(_attachment, attachment_id)) {
                    _attachment = GetDb<GameConfig>().GetAttachmentById(attachment_id);
                }
                return _attachment;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    attachment_id = _input.ReadString();
                    break;
                
                case 2:
                    socketName = _input.ReadString();
                    break;
                
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // Each string is left out when empty, so a socket with both strings empty writes
            // nothing and reads back as two empty strings.
            if (!string.IsNullOrEmpty(attachment_id)) { _output.Write(1, attachment_id); }
            if (!string.IsNullOrEmpty(socketName)) { _output.Write(2, socketName); }
        }
    }
}
