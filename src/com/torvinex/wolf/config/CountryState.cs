/*
 * Pairs a country code with an enabled flag, read and written as keys 1 and 2. An empty code and a
 * false flag are both omitted on write, and a reader gets the same values back from the
 * initialisers.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
  // Class CountryState
  public class CountryState : RakshaItem
  {
    public CountryState()
    {
    }

    public CountryState(RakshaRoot root)
      : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          this.code = _input.ReadString();
          break;

        case 2:
          this.enabled = _input.ReadBool();
          break;

        // Unknown keys are skipped.
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!string.IsNullOrEmpty(this.code))
      {
        _output.Write(1u, this.code);
      }
      if (!this.enabled)
      {
        return;
      }
      _output.Write(2u, this.enabled);
    }

    [DefaultValue(false)]
    public bool enabled;

    [DefaultValue("")]
    public string code = string.Empty;
  }
}
