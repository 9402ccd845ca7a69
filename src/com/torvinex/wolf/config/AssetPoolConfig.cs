/*
 * Holds a pool id, two sizes (one per level of detail) and extensions, which are moved to and from
 * the stream under keys 1, 2, 3 and 1000.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AssetPoolConfig : RakshaItem {
        
        [DefaultValue("")]
        public string id = string.Empty;
        [DefaultValue(0)]
        public int sizeHighLOD = 0;
        [DefaultValue(0)]
        public int sizeLowLOD = 0;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
        
        public AssetPoolConfig() {}
        
        public AssetPoolConfig(RakshaRoot root) : base(root) {}

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    id = _input.ReadString();
                    break;
                
                case 2:
                    // Both sizes are read with ReadIntZ here and written with WriteZ in Write, and
                    // the pair must match.
                    sizeHighLOD = _input.ReadIntZ();
                    break;
                
                case 3:
                    sizeLowLOD = _input.ReadIntZ();
                    break;
                
                case 1000:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                
                // Any other key is skipped.
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
            // Sizes of 0 are not written, and a reader then keeps the 0 initializer.
            if ((sizeHighLOD != 0)) { _output.WriteZ(2, sizeHighLOD); }
            if ((sizeLowLOD != 0)) { _output.WriteZ(3, sizeLowLOD); }
            if (extensions != null) { _output.Write(1000, extensions); }
        }
    }
}
