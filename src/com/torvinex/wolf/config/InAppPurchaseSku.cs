/*
 * Describes one store product: an id, a name, per-environment product strings for Google Play and
 * the App Store, and an integer value. Fields round-trip through ReadKey and Write under keys 1 to
 * 5, with extensions under 100.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class InAppPurchaseSku : RakshaItem
    {
        [DefaultValue("")]
        public String id = string.Empty;
        [DefaultValue("")]
        public String name = string.Empty;
        /// <summary>
        /// One EnvironmentString array per store; ReadKey replaces the whole array on key 3 or 4,
        /// and Write emits it whenever it is non-null, even when empty.
        /// </summary>
        public EnvironmentString[] googlePlaySku = new EnvironmentString[] {};
        public EnvironmentString[] appStoreSku = new EnvironmentString[] {};
        [DefaultValue(0)]
        public Int32 nominalUsdCentsValue;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
        public InAppPurchaseSku() : base() {
        }
        public InAppPurchaseSku(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                name = _input.ReadString();
                break;
            case 3:
                googlePlaySku = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString));
                break;
            case 4:
                appStoreSku = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString));
                break;
            case 5:
                // Read with ReadIntZ to pair with the WriteZ call in Write; the two must change
                // together.
                nominalUsdCentsValue = _input.ReadIntZ();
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
            if (name != string.Empty) {
                _output.Write(2, name);
            }
            if (googlePlaySku != null) {
                _output.Write(3, (ProtoItem[])googlePlaySku);
            }
            if (appStoreSku != null) {
                _output.Write(4, (ProtoItem[])appStoreSku);
            }
            // Zero is the default and is not written, so a missing key 5 reads back as 0.
            if (nominalUsdCentsValue != 0) {
                _output.WriteZ(5, nominalUsdCentsValue);
            }
            if (extensions != null) {
                _output.Write(100, (ProtoItem[])extensions);
            }
        }
    }
}
