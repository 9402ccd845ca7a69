/*
 * Stores a list of event reward ids with a required event point count, converted to and from
 * raksha's field-numbered form. ReadKey fills fields 1, 2 and 100 and skips other numbers. Write
 * sends the id array on every call, the point count only when it is non-zero, and the extensions
 * only when they are non-null.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.liveconfig
{
    public class TotaliserReward : RakshaItem
    {
        public string[] eventRewardIds = new string[0];

        [DefaultValue(0)]
        public int eventPointsRequired;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            var key = _key;
            switch (key) {
                case 1: {
                        var _value_1 = _input.ReadStrings ();
                        this.eventRewardIds = (_value_1);
                        break;
                    }
                case 2: {
                        // Read with the Z call so that it pairs with the WriteZ call that Write
                        // uses for field 2.
                        var _value_2 = _input.ReadIntZ ();
                        this.eventPointsRequired = (_value_2);
                        break;
                    }
                case 100: {
                        var _value_100 = (StringKeyStringValuePair[])_input.ReadObjects (typeof(StringKeyStringValuePair));
                        this.extensions = (_value_100);
                        break;
                    }
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            _output.Write (1u, eventRewardIds);
            // A requirement of 0 is left out, and a reader gets 0 from the field's own default.
            if (eventPointsRequired != 0)
                _output.WriteZ (2u, eventPointsRequired);
            if (extensions != null)
                _output.Write (100u, extensions);
        }


        public TotaliserReward ()
        {
        }

        public TotaliserReward (RakshaRoot root) : base (root)
        {
        }
    }
}
