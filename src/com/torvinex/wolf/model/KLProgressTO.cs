/*
 * Wraps a list of per-alliance progress entries and a fixtures object for the keyed stream. Key 1
 * carries the entry array, key 2 the fixtures, and any other key is skipped on read. Write leaves
 * out whichever of the two is null.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
public class KLProgressTO : ProtoItem {
    public const int KEY_KLPROGRESSITEMS = 1;
    public const int KEY_FIXTURES = 2;
    /// <summary>
    /// Starts as an empty array rather than null, so callers can loop over it even when key 1 never
    /// arrives.
    /// </summary>
    public KLProgressItemTO[] klProgressItems = new KLProgressItemTO[0];
    [DefaultValueAttribute(null)]
    public FixturesTO fixtures;
    public KLProgressTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_KLPROGRESSITEMS:
            klProgressItems = (KLProgressItemTO[])_input.ReadObjects(typeof(KLProgressItemTO));
            break;
        case KEY_FIXTURES:
            fixtures = (FixturesTO)_input.ReadObject(typeof(FixturesTO));
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        if (klProgressItems != null) {
            _output.Write((uint)KEY_KLPROGRESSITEMS, klProgressItems);
        }
        if (fixtures != null) {
            _output.Write((uint)KEY_FIXTURES, fixtures);
        }
    }
}
}
