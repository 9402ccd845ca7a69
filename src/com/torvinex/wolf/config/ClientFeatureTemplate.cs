/*
 * Holds a client feature record: an id, a flag for non-debug builds, an optional requirement
 * reference resolved lazily through GameConfig, and string key/value extensions, all read and
 * written as numbered fields.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
  // Class ClientFeatureTemplate
  public class ClientFeatureTemplate : RakshaItem
  {
    public ClientFeatureTemplate()
    {
    }

    public ClientFeatureTemplate(RakshaRoot root)
      : base(root)
    {
    }

    // Property requirement
    [JsonIgnore]
    public RequirementTemplate requirement
    {
      get
      {
        // Looked up by requirement_id only when _IsPropertyDirty reports the cached template
        // stale; otherwise the cached value is returned.
        if (_IsPropertyDirty(_requirement, this.requirement_id))
        {
          this._requirement = this.GetDb<GameConfig>().GetRequirementById(this.requirement_id);
        }
        return _requirement;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          this.id = _input.ReadString();
          break;

        case 2:
          this.enabledNonDebug = _input.ReadBool();
          break;

        case 4:
          this.requirement_id = _input.ReadString();
          break;

        case 100:
          this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
          break;

        // Key 3 and any unknown key are skipped.
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // id is written unconditionally, even when empty. The fields below are omitted at their
      // defaults: false, an empty string, or null for extensions.
      _output.Write(1u, this.id);
      if (this.enabledNonDebug)
      {
        _output.Write(2u, this.enabledNonDebug);
      }
      if (!string.IsNullOrEmpty(this.requirement_id))
      {
        _output.Write(4u, this.requirement_id);
      }
      if (this.extensions != null)
      {
        _output.Write(100u, this.extensions);
      }
    }
    [DefaultValue(false)]
    public bool enabledNonDebug;

    [DefaultValue("")]
    public string requirement_id = string.Empty;

    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

    public string id = string.Empty;

    private RequirementTemplate _requirement;
  }
}
