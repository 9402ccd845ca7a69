/*
 * Holds one alliance portal level together with its troop donation entries, read key by key in
 * ReadKey and written back in Write. It has no id lookups, so all of its data sits in the public
 * fields.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AlliancePortalTemplate : RakshaItem {
        
        public string id = string.Empty;
        /// <summary>
        /// DefaultValue(0L) matches the check in Write: a level of 0 is not written, and a reader
        /// then keeps 0.
        /// </summary>
        [DefaultValue(0L)]
        public uint portalLevel = 0;
        public TroopDonationTemplate[] troops = new TroopDonationTemplate[]{};
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
        
        public AlliancePortalTemplate() {}
        
        public AlliancePortalTemplate(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    id = _input.ReadString();
                    break;
                
                case 2:
                    portalLevel = _input.ReadUint();
                    break;
                
                case 4:
                    troops = (TroopDonationTemplate[])_input.ReadObjects(typeof(TroopDonationTemplate));
                    break;
                
                // extensions uses key 10 in this class, and Write must use the same number.
                case 10:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // id is written unconditionally, while portalLevel, troops and extensions each depend
            // on a check.
            _output.Write(1, id);
            if ((portalLevel != 0L)) { _output.Write(2, portalLevel); }
            if (troops != null) { _output.Write(4, troops); }
            if (extensions != null) { _output.Write(10, extensions); }
        }
    }
}
