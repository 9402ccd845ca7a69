/*
 * Carries one advertising tracking id with its id type and a last-use time, converted to and from
 * raksha's field-numbered form. Write sends all three fields on every call, so an empty id or a
 * zero time still appears in the output. ReadKey maps the fields back and skips unknown numbers.
 */
using raksha;

namespace com.torvinex.wolf.model
{
    public class AdsTrackingId : ProtoItem
    {
        public string id = string.Empty;

        public AdsIdType idType = AdsIdType.IDFA;

        public long recentUsedTime;

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    id = _input.ReadString ();
                    break;
                case 2:
                    // The wire uint is cast to AdsIdType with no check, so a number outside the
                    // enum is kept as is.
                    idType = (AdsIdType)_input.ReadUint ();
                    break;
                case 3:
                    recentUsedTime = _input.ReadLong ();
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            _output.Write (1u, id);
            _output.Write (2u, (uint)idType);
            _output.Write (3u, recentUsedTime);
        }


        public AdsTrackingId ()
        {
        }
    }
}
