/*
 * Holds the alliance-war settings of a contest config: five UI asset ids, a starting morale and a
 * strike limit, stored as a nested message under key 5 of the shared contest-config record.
 * ReadKey and Write each work at two levels, and the _rwself flag picks the level. At the outer
 * level, other keys go to ContestConfigTemplate, and key 5 sets the flag and re-enters this same
 * object so the nested keys reach the inner branch. The asset properties turn their ids into
 * objects through GameConfig when first read and cache the result.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
  // Class AllianceWarConfig
  public class AllianceWarConfig : ContestConfigTemplate
  {
    public AllianceWarConfig()
    {
    }

    public AllianceWarConfig(RakshaRoot root)
      : base(root)
    {
    }

    // Property declarePanel
    [JsonIgnore]
    public UnityAsset declarePanel
    {
      // The asset is looked up by declarePanel_id only when _IsPropertyDirty reports the cached
      // value stale for that id; otherwise the cached field is returned. The other four panel
      // properties follow the same pattern with their own ids.
      get
      {
        if (_IsPropertyDirty(_declarePanel, this.declarePanel_id))
        {
          this._declarePanel = this.GetDb<GameConfig>().GetUnityAssetById(this.declarePanel_id);
        }
        return _declarePanel;
      }
    }

    // Property waitingPanel
    [JsonIgnore]
    public UnityAsset waitingPanel
    {
      get
      {
        if (_IsPropertyDirty(_waitingPanel, this.waitingPanel_id))
        {
          this._waitingPanel = this.GetDb<GameConfig>().GetUnityAssetById(this.waitingPanel_id);
        }
        return _waitingPanel;
      }
    }

    // Property prepPanel
    [JsonIgnore]
    public UnityAsset prepPanel
    {
      get
      {
        if (_IsPropertyDirty(_prepPanel, this.prepPanel_id))
        {
          this._prepPanel = this.GetDb<GameConfig>().GetUnityAssetById(this.prepPanel_id);
        }
        return _prepPanel;
      }
    }

    // Property inProgressPanel
    [JsonIgnore]
    public UnityAsset inProgressPanel
    {
      get
      {
        if (_IsPropertyDirty(_inProgressPanel, this.inProgressPanel_id))
        {
          this._inProgressPanel = this.GetDb<GameConfig>().GetUnityAssetById(this.inProgressPanel_id);
        }
        return _inProgressPanel;
      }
    }

    // Property postPanel
    [JsonIgnore]
    public UnityAsset postPanel
    {
      get
      {
        if (_IsPropertyDirty(_postPanel, this.postPanel_id))
        {
          this._postPanel = this.GetDb<GameConfig>().GetUnityAssetById(this.postPanel_id);
        }
        return _postPanel;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if (this._rwself)
      {
        switch (_key)
        {
          case 1:
            this.declarePanel_id = _input.ReadString();
            break;

          case 2:
            this.waitingPanel_id = _input.ReadString();
            break;

          case 3:
            this.prepPanel_id = _input.ReadString();
            break;

          case 4:
            this.inProgressPanel_id = _input.ReadString();
            break;

          // Inside the nested message, key 5 means postPanel_id, not the outer payload key; only
          // the flag tells the two apart.
          case 5:
            this.postPanel_id = _input.ReadString();
            break;

          case 6:
            this.initialMorale = _input.ReadUint();
            break;

          case 8:
            this.maxStrikes = _input.ReadUint();
            break;

          // Inner key 7 and any other unknown key are skipped.
          default:
            _input.Skip();
            break;
        }
      }
      else if (_key == 5)
      {
        // Setting the flag before ReadObject(this) sends the nested fields to the branch above.
        // Clearing it afterwards restores the outer key meanings for the rest of the record.
        this._rwself = true;
        _input.ReadObject(this);
        this._rwself = false;
      }
      else
      {
        // The base handles the other subclasses' payload keys 4, 6 and 7.
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!this._rwself)
      {
        // Outer call: the base writes nothing. This object is then written as the key-5 field with
        // the flag set, so the recursive Write emits only the inner fields below.
        base.Write(_output);
        this._rwself = true;
        _output.Write(5u, this);
        this._rwself = false;
        return;
      }
      if (!string.IsNullOrEmpty(this.declarePanel_id))
      {
        _output.Write(1u, this.declarePanel_id);
      }
      if (!string.IsNullOrEmpty(this.waitingPanel_id))
      {
        _output.Write(2u, this.waitingPanel_id);
      }
      if (!string.IsNullOrEmpty(this.prepPanel_id))
      {
        _output.Write(3u, this.prepPanel_id);
      }
      if (!string.IsNullOrEmpty(this.inProgressPanel_id))
      {
        _output.Write(4u, this.inProgressPanel_id);
      }
      if (!string.IsNullOrEmpty(this.postPanel_id))
      {
        _output.Write(5u, this.postPanel_id);
      }
      // Values equal to the initialisers are omitted, and a reader gets them back from those
      // initialisers. For example, maxStrikes 3 writes nothing, while maxStrikes 4 is written
      // under key 8.
      if (this.initialMorale != 5u)
      {
        _output.Write(6u, this.initialMorale);
      }
      if (this.maxStrikes == 3u)
      {
        return;
      }
      _output.Write(8u, this.maxStrikes);
    }

    [DefaultValue("")]
    public string declarePanel_id = string.Empty;

    [DefaultValue("")]
    public string waitingPanel_id = string.Empty;

    [DefaultValue("")]
    public string prepPanel_id = string.Empty;

    [DefaultValue("")]
    public string inProgressPanel_id = string.Empty;

    [DefaultValue("")]
    public string postPanel_id = string.Empty;

    [DefaultValue(5)]
    public uint initialMorale = 5u;

    [DefaultValue(3)]
    public uint maxStrikes = 3u;

    private UnityAsset _declarePanel;

    private UnityAsset _waitingPanel;

    private UnityAsset _prepPanel;

    private UnityAsset _inProgressPanel;

    private UnityAsset _postPanel;

    /// <summary>
    /// True only while the nested message is being read or written; it selects which key numbering
    /// ReadKey and Write use.
    /// </summary>
    private bool _rwself;
  }
}
