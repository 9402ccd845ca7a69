/*
 * Describes one stage of a contest: its type, UI asset ids, rewards granted on success, an honour
 * adjustment, perk ids, duration records and extensions. ReadKey and Write map each member to a
 * fixed numeric key. Write omits most members at their defaults, so only set values are stored.
 * Asset, dialog and perk references are kept as ids and turned into objects through GameConfig
 * when the matching property is read.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
  // Class ContestStage
  public class ContestStage : RakshaItem
  {
    public ContestStage()
    {
    }

    public ContestStage(RakshaRoot root)
      : base(root)
    {
    }

    // Property canvasHudPanel
    [JsonIgnore]
    public UnityAsset canvasHudPanel
    {
      get
      {
        if (_IsPropertyDirty(_canvasHudPanel, this.canvasHudPanel_id))
        {
          this._canvasHudPanel = this.GetDb<GameConfig>().GetUnityAssetById(this.canvasHudPanel_id);
        }
        return _canvasHudPanel;
      }
    }

    // Property uiPanel
    [JsonIgnore]
    public UnityAsset uiPanel
    {
      get
      {
        if (_IsPropertyDirty(_uiPanel, this.uiPanel_id))
        {
          this._uiPanel = this.GetDb<GameConfig>().GetUnityAssetById(this.uiPanel_id);
        }
        return _uiPanel;
      }
    }

    // Property perks
    [JsonIgnore]
    public PerkTemplate[] perks
    {
      get
      {
        // Unlike the asset properties, perks is cached once it is non-null and is never looked up
        // again, so later changes to perks_id do not show here. The lookup is repeated only while
        // the cached value is null.
        if (this._perks == null)
        {
          this._perks = this.GetDb<GameConfig>().GetPerksList(this.perks_id);
        }
        return _perks;
      }
    }

    // Property notificationDialog
    [JsonIgnore]
    public UnityAsset notificationDialog
    {
      get
      {
        if (_IsPropertyDirty(_notificationDialog, this.notificationDialog_id))
        {
          this._notificationDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.notificationDialog_id);
        }
        return _notificationDialog;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          this.id = _input.ReadString();
          break;

        case 4:
          // The enum travels as an unsigned integer. The cast does not check the range, so an
          // unknown number stays as an unnamed enum value.
          this.type = (ContestStageType) _input.ReadUint();
          break;

        case 6:
          this.canvasHudPanel_id = _input.ReadString();
          break;

        case 7:
          // Rewards are polymorphic: BaseReward.ReadAndCreate picks the concrete reward type for
          // each element.
          this.stageSuccessfulRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), new Func<ProtoInput, object>(BaseReward.ReadAndCreate));
          break;

        case 8:
          this.uiPanel_id = _input.ReadString();
          break;

        case 10:
          // Signed value read in the Z form; Write pairs it with WriteZ under the same key, so
          // both sides must change together.
          this.postHonourAdjust = _input.ReadIntZ();
          break;

        case 11:
          this.perks_id = _input.ReadStrings();
          break;

        case 12:
          this.envDurationSeconds = (EnvironmentSeconds[])_input.ReadObjects(typeof(EnvironmentSeconds));
          break;

        case 13:
          this.notificationDialog_id = _input.ReadString();
          break;

        case 100:
          this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
          break;

        // Keys 2, 3, 5 and 9 and any unknown key are skipped.
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!string.IsNullOrEmpty(this.id))
      {
        _output.Write(1u, this.id);
      }
      // Type 0, the value of an unset field, is not written.
      if (this.type != 0)
      {
        _output.Write(4u, (uint) this.type);
      }
      if (!string.IsNullOrEmpty(this.canvasHudPanel_id))
      {
        _output.Write(6u, this.canvasHudPanel_id);
      }
      if (this.stageSuccessfulRewards != null)
      {
        _output.Write(7u, this.stageSuccessfulRewards);
      }
      if (!string.IsNullOrEmpty(this.uiPanel_id))
      {
        _output.Write(8u, this.uiPanel_id);
      }
      if (this.postHonourAdjust != 0)
      {
        _output.WriteZ(10u, this.postHonourAdjust);
      }
      // perks_id is passed to the output even when empty, whereas the other arrays are skipped
      // when null.
      _output.Write(11u, this.perks_id);
      if (this.envDurationSeconds != null)
      {
        _output.Write(12u, this.envDurationSeconds);
      }
      if (!string.IsNullOrEmpty(this.notificationDialog_id))
      {
        _output.Write(13u, this.notificationDialog_id);
      }
      if (this.extensions == null)
      {
        return;
      }
      _output.Write(100u, this.extensions);
    }

    [DefaultValue("")]
    public string id = string.Empty;

    [DefaultValue(ContestStageType.ContestStageUnknown)]
    public ContestStageType type;

    [DefaultValue("")]
    public string canvasHudPanel_id = string.Empty;

    public BaseReward[] stageSuccessfulRewards = new BaseReward[0];

    [DefaultValue("")]
    public string uiPanel_id = string.Empty;

    [DefaultValue(0)]
    public int postHonourAdjust;

    public string[] perks_id = new string[0];

    public EnvironmentSeconds[] envDurationSeconds = new EnvironmentSeconds[0];

    [DefaultValue("")]
    public string notificationDialog_id = string.Empty;

    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

    private UnityAsset _canvasHudPanel;

    private UnityAsset _uiPanel;

    private PerkTemplate[] _perks;

    private UnityAsset _notificationDialog;
  }
}
