/*
 * Defines a contest: its id, name, type and currency, its ordered stages, enrollment and display
 * requirements, rewards, room size and timing, matchmaking distance, a type-specific config, and
 * dialog references. ReadKey and Write map each member to a fixed key. Write skips values equal to
 * the field initialisers, so a reader falls back to the same defaults. The nested config is
 * created through ContestConfigTemplate.ReadAndCreate, and rewards and actions through their own
 * factories, so concrete subtypes are restored. Requirement and asset references are kept as ids
 * and resolved through GameConfig when the property is read.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
  // Class ContestTemplate
  public class ContestTemplate : RakshaItem
  {
    public ContestTemplate()
    {
    }

    public ContestTemplate(RakshaRoot root)
      : base(root)
    {
    }

    // Property enrollRequirements
    [JsonIgnore]
    public RequirementTemplate enrollRequirements
    {
      // Resolved through GetRequirementById only when _IsPropertyDirty reports the cached value
      // stale for enrollRequirements_id. The other requirement and asset properties here follow
      // the same pattern with their own ids.
      get
      {
        if (_IsPropertyDirty(_enrollRequirements, this.enrollRequirements_id))
        {
          this._enrollRequirements = this.GetDb<GameConfig>().GetRequirementById(this.enrollRequirements_id);
        }
        return _enrollRequirements;
      }
    }

    // Property mainDialogPrefab
    [JsonIgnore]
    public UnityAsset mainDialogPrefab
    {
      get
      {
        if (_IsPropertyDirty(_mainDialogPrefab, this.mainDialogPrefab_id))
        {
          this._mainDialogPrefab = this.GetDb<GameConfig>().GetUnityAssetById(this.mainDialogPrefab_id);
        }
        return _mainDialogPrefab;
      }
    }

    // Property displayRequirements
    [JsonIgnore]
    public RequirementTemplate displayRequirements
    {
      get
      {
        if (_IsPropertyDirty(_displayRequirements, this.displayRequirements_id))
        {
          this._displayRequirements = this.GetDb<GameConfig>().GetRequirementById(this.displayRequirements_id);
        }
        return _displayRequirements;
      }
    }

    // Property warRequirements
    [JsonIgnore]
    public RequirementTemplate warRequirements
    {
      get
      {
        if (_IsPropertyDirty(_warRequirements, this.warRequirements_id))
        {
          this._warRequirements = this.GetDb<GameConfig>().GetRequirementById(this.warRequirements_id);
        }
        return _warRequirements;
      }
    }

    // Property unavailableNotEnrolledDialog
    [JsonIgnore]
    public UnityAsset unavailableNotEnrolledDialog
    {
      get
      {
        if (_IsPropertyDirty(_unavailableNotEnrolledDialog, this.unavailableNotEnrolledDialog_id))
        {
          this._unavailableNotEnrolledDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.unavailableNotEnrolledDialog_id);
        }
        return _unavailableNotEnrolledDialog;
      }
    }

    // Property forfeitDialog
    [JsonIgnore]
    public UnityAsset forfeitDialog
    {
      get
      {
        if (_IsPropertyDirty(_forfeitDialog, this.forfeitDialog_id))
        {
          this._forfeitDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.forfeitDialog_id);
        }
        return _forfeitDialog;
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
          // Stages are read as plain ContestStage objects, in stream order, without a factory.
          this.stages = (ContestStage[])_input.ReadObjects(typeof(ContestStage));
          break;

        case 3:
          this.currency = (ResourceType) _input.ReadUint();
          break;

        case 4:
          this.name = _input.ReadString();
          break;

        case 5:
          this.type = (ContestType) _input.ReadUint();
          break;

        case 6:
          this.enrollRequirements_id = _input.ReadString();
          break;

        case 7:
          // Returns a PersonalTournamentConfig, AllianceWarConfig, KingdomLeagueConfig or
          // EliteModeConfig, depending on which payload key the nested message contains, or a bare
          // ContestConfigTemplate if it contains none.
          this.contestConfig = ContestConfigTemplate.ReadAndCreate(_input);
          break;

        case 8:
          this.enrollRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), new Func<ProtoInput, object>(BaseReward.ReadAndCreate));
          break;

        case 9:
          this.mainDialogPrefab_id = _input.ReadString();
          break;

        case 10:
          this.minScoreRequired = _input.ReadUint();
          break;

        case 11:
          this.displayRequirements_id = _input.ReadString();
          break;

        case 12:
          this.maxParticipantsPerRoom = _input.ReadUint();
          break;

        case 13:
          // Signed Z-form value; keep it paired with WriteZ in Write.
          this.legacyRoomOpenTimeMins = _input.ReadIntZ();
          break;

        case 16:
          // Actions are polymorphic; BaseAction.ReadAndCreate picks the concrete type per element.
          this.moreInfoAction = (BaseAction[])_input.ReadObjects(typeof(BaseAction), new Func<ProtoInput, object>(BaseAction.ReadAndCreate));
          break;

        case 17:
          this.roomOpenTimeSecs = (EnvironmentSeconds[])_input.ReadObjects(typeof(EnvironmentSeconds));
          break;

        case 18:
          this.warRequirements_id = _input.ReadString();
          break;

        case 19:
          this.maskingEnabled = _input.ReadBool();
          break;

        case 20:
          this.unavailableNotEnrolledDialog_id = _input.ReadString();
          break;

        case 21:
          this.forfeitDialog_id = _input.ReadString();
          break;

        case 22:
          this.matchmakingDistance = _input.ReadFloat();
          break;

        case 100:
          this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
          break;

        // Keys 14 and 15 and any unknown key are skipped, so a stream that carries them still
        // reads.
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // Fields are emitted in ascending key order, with extensions under key 100 last.
      if (!string.IsNullOrEmpty(this.id))
      {
        _output.Write(1u, this.id);
      }
      if (this.stages != null)
      {
        _output.Write(2u, this.stages);
      }
      if (this.currency != 0)
      {
        _output.Write(3u, (uint) this.currency);
      }
      if (this.name != string.Empty)
      {
        _output.Write(4u, this.name);
      }
      if (this.type != 0)
      {
        _output.Write(5u, (uint) this.type);
      }
      if (!string.IsNullOrEmpty(this.enrollRequirements_id))
      {
        _output.Write(6u, this.enrollRequirements_id);
      }
      // A null config writes nothing, and a reader then keeps the null initialiser.
      if (this.contestConfig != null)
      {
        _output.Write(7u, this.contestConfig);
      }
      if (this.enrollRewards != null)
      {
        _output.Write(8u, this.enrollRewards);
      }
      if (!string.IsNullOrEmpty(this.mainDialogPrefab_id))
      {
        _output.Write(9u, this.mainDialogPrefab_id);
      }
      // Non-zero defaults are omitted only at exactly their initial values. For example,
      // maxParticipantsPerRoom 8 writes nothing, while 10 is written under key 12.
      if (this.minScoreRequired != 1u)
      {
        _output.Write(10u, this.minScoreRequired);
      }
      if (!string.IsNullOrEmpty(this.displayRequirements_id))
      {
        _output.Write(11u, this.displayRequirements_id);
      }
      if (this.maxParticipantsPerRoom != 8u)
      {
        _output.Write(12u, this.maxParticipantsPerRoom);
      }
      if (this.legacyRoomOpenTimeMins != 0)
      {
        _output.WriteZ(13u, this.legacyRoomOpenTimeMins);
      }
      if (this.moreInfoAction != null)
      {
        _output.Write(16u, this.moreInfoAction);
      }
      if (this.roomOpenTimeSecs != null)
      {
        _output.Write(17u, this.roomOpenTimeSecs);
      }
      if (!string.IsNullOrEmpty(this.warRequirements_id))
      {
        _output.Write(18u, this.warRequirements_id);
      }
      if (this.maskingEnabled)
      {
        _output.Write(19u, this.maskingEnabled);
      }
      if (!string.IsNullOrEmpty(this.unavailableNotEnrolledDialog_id))
      {
        _output.Write(20u, this.unavailableNotEnrolledDialog_id);
      }
      if (!string.IsNullOrEmpty(this.forfeitDialog_id))
      {
        _output.Write(21u, this.forfeitDialog_id);
      }
      // This is an exact float comparison against the same 0.1f literal as the initialiser, so the
      // default is never written. Any other value, however close, is written under key 22.
      if (this.matchmakingDistance != 0.1f)
      {
        _output.Write(22u, this.matchmakingDistance);
      }
      if (this.extensions == null)
      {
        return;
      }
      _output.Write(100u, this.extensions);
    }

    [DefaultValue(ResourceType.NA)]
    public ResourceType currency;

    [DefaultValue(ContestType.ContestTypeUnknown)]
    public ContestType type;

    [DefaultValue("")]
    public string id = string.Empty;

    /// <summary>
    /// Write skips this only when it is null, so an empty array is still passed to the output under
    /// key 2.
    /// </summary>
    public ContestStage[] stages = new ContestStage[0];

    [DefaultValue("")]
    public string name = string.Empty;

    [DefaultValue("")]
    public string enrollRequirements_id = string.Empty;

    public BaseReward[] enrollRewards = new BaseReward[0];

    /// <summary>
    /// Stays null when the stream has no key 7, so readers of this field must allow for null.
    /// </summary>
    [DefaultValue(null)]
    public ContestConfigTemplate contestConfig = null;

    [DefaultValue("")]
    public string mainDialogPrefab_id = string.Empty;

    [DefaultValue(1)]
    public uint minScoreRequired = 1u;

    [DefaultValue("")]
    public string displayRequirements_id = string.Empty;

    [DefaultValue(8)]
    public uint maxParticipantsPerRoom = 8u;

    [DefaultValue(0)]
    public int legacyRoomOpenTimeMins;

    public BaseAction[] moreInfoAction = new BaseAction[0];

    public EnvironmentSeconds[] roomOpenTimeSecs = new EnvironmentSeconds[0];

    [DefaultValue("")]
    public string warRequirements_id = string.Empty;

    [DefaultValue(false)]
    public bool maskingEnabled;

    [DefaultValue("")]
    public string unavailableNotEnrolledDialog_id = string.Empty;

    [DefaultValue("")]
    public string forfeitDialog_id = string.Empty;

    [DefaultValue(0.1f)]
    public float matchmakingDistance = 0.1f;

    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

    private RequirementTemplate _enrollRequirements;

    private UnityAsset _mainDialogPrefab;

    private RequirementTemplate _displayRequirements;

    private RequirementTemplate _warRequirements;

    private UnityAsset _unavailableNotEnrolledDialog;

    private UnityAsset _forfeitDialog;
  }
}
