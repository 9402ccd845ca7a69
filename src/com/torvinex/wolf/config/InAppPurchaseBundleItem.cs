/*
 * A single entry of a bundle: an id plus one reward object, read and written under keys 1, 10 and
 * 100.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class InAppPurchaseBundleItem : RakshaItem
    {
        [DefaultValue("")]
        public String id = string.Empty;
        [DefaultValue(null)]
        public BaseReward reward;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
        public InAppPurchaseBundleItem() : base() {
        }
        public InAppPurchaseBundleItem(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                id = _input.ReadString();
                break;
            case 10:
                // Built through BaseReward.ReadAndCreate rather than ReadObject with a fixed type,
                // so the concrete object is whatever that factory creates from the stream.
                reward = BaseReward.ReadAndCreate(_input);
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
            // reward starts null and is omitted when unset, so a reader also sees null.
            if (reward != null) {
                _output.Write(10, reward);
            }
            if (extensions != null) {
                _output.Write(100, (ProtoItem[])extensions);
            }
        }
    }
}
