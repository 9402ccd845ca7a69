/*
 * Holds the four dialog asset ids of the elite-mode contest config and stores them as a nested
 * message under key 7 of the contest-config record. ReadKey and Write work at two levels, selected
 * by _rwself. The outer level sends other keys to ContestConfigTemplate, and key 7 sets the flag
 * and re-enters this object so the nested keys 1 to 4 reach the inner branch. The dialog
 * properties resolve their ids through GameConfig when read.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
  // Class EliteModeConfig
  public class EliteModeConfig : ContestConfigTemplate
  {
    public EliteModeConfig()
    {
    }

    public EliteModeConfig(RakshaRoot root)
      : base(root)
    {
    }

    // Property stageBegunDialog
    [JsonIgnore]
    public UnityAsset stageBegunDialog
    {
      get
      {
        // Looked up by stageBegunDialog_id only when _IsPropertyDirty reports the cache stale; the
        // other three dialog properties behave the same way.
        if (_IsPropertyDirty(_stageBegunDialog, this.stageBegunDialog_id))
        {
          this._stageBegunDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.stageBegunDialog_id);
        }
        return _stageBegunDialog;
      }
    }

    // Property wonStageDialog
    [JsonIgnore]
    public UnityAsset wonStageDialog
    {
      get
      {
        if (_IsPropertyDirty(_wonStageDialog, this.wonStageDialog_id))
        {
          this._wonStageDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.wonStageDialog_id);
        }
        return _wonStageDialog;
      }
    }

    // Property lostStageDialog
    [JsonIgnore]
    public UnityAsset lostStageDialog
    {
      get
      {
        if (_IsPropertyDirty(_lostStageDialog, this.lostStageDialog_id))
        {
          this._lostStageDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.lostStageDialog_id);
        }
        return _lostStageDialog;
      }
    }

    // Property invitationDialog
    [JsonIgnore]
    public UnityAsset invitationDialog
    {
      get
      {
        if (_IsPropertyDirty(_invitationDialog, this.invitationDialog_id))
        {
          this._invitationDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.invitationDialog_id);
        }
        return _invitationDialog;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if (this._rwself)
      {
        switch (_key)
        {
          case 1:
            this.stageBegunDialog_id = _input.ReadString();
            break;

          case 2:
            this.wonStageDialog_id = _input.ReadString();
            break;

          case 3:
            this.lostStageDialog_id = _input.ReadString();
            break;

          case 4:
            this.invitationDialog_id = _input.ReadString();
            break;

          // Unknown inner keys are skipped.
          default:
            _input.Skip();
            break;
        }
      }
      else if (_key == 7)
      {
        // With the flag set, ReadObject(this) routes the nested keys through the branch above.
        // Clearing it afterwards restores the outer meanings, where key 4 is another subclass's
        // payload rather than invitationDialog_id.
        this._rwself = true;
        _input.ReadObject(this);
        this._rwself = false;
      }
      else
      {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!this._rwself)
      {
        // Outer call: the base writes nothing. This object is then written as the key-7 field with
        // the flag set, so the nested Write emits only keys 1 to 4.
        base.Write(_output);
        this._rwself = true;
        _output.Write(7u, this);
        this._rwself = false;
        return;
      }
      if (!string.IsNullOrEmpty(this.stageBegunDialog_id))
      {
        _output.Write(1u, this.stageBegunDialog_id);
      }
      if (!string.IsNullOrEmpty(this.wonStageDialog_id))
      {
        _output.Write(2u, this.wonStageDialog_id);
      }
      if (!string.IsNullOrEmpty(this.lostStageDialog_id))
      {
        _output.Write(3u, this.lostStageDialog_id);
      }
      // Empty dialog ids are omitted, and a reader keeps the empty-string initialisers.
      if (string.IsNullOrEmpty(this.invitationDialog_id))
      {
        return;
      }
      _output.Write(4u, this.invitationDialog_id);
    }

    [DefaultValue("")]
    public string stageBegunDialog_id = string.Empty;

    [DefaultValue("")]
    public string wonStageDialog_id = string.Empty;

    [DefaultValue("")]
    public string lostStageDialog_id = string.Empty;

    [DefaultValue("")]
    public string invitationDialog_id = string.Empty;

    private UnityAsset _stageBegunDialog;

    private UnityAsset _wonStageDialog;

    private UnityAsset _lostStageDialog;

    private UnityAsset _invitationDialog;

    private bool _rwself;
  }
}
