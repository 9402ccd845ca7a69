/*
 * Holds the serializable config data for a set of game actions and rewards, each a subclass that
 * adds its own fields to those of BaseAction or BaseReward. Every subclass reads and writes in two
 * layers: the base fields are encoded flat, and the subclass's own fields go into one nested
 * message under a per-class tag, with a private _rwself flag choosing which layer ReadKey and
 * Write are handling. BaseReward.ReadAndCreate scans a reward message for one of those tags to
 * choose the concrete class, rewinds, and reads the whole message into it. Fields still equal to
 * their default are left out when writing. Several classes also resolve string id fields into
 * config objects through lazily cached GameConfig lookups.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
  /// <summary>
  /// Deploy zone action whose own fields travel inside the nested message under tag 28: x under key
  /// 1 and y under key 2, each a nested IntRange.
  /// </summary>
  public class SetDeployZone : BaseAction {
    [DefaultValue(null)]
    public IntRange x;
    [DefaultValue(null)]
    public IntRange y;

    /// <summary>
    /// False while handling the outer message (base fields plus the class tag); true only while the
    /// nested payload of this class is read or written. It is state on the instance, so one
    /// instance should not be read and written at the same time.
    /// </summary>
    private bool _rwself;

    public SetDeployZone () : base() {}
    public SetDeployZone (RakshaRoot root) : base(root) {}

    /// <summary>
    /// Called once per field key. Outside the nested payload, key 28 opens it and any other key
    /// goes to BaseAction. Inside it, keys 1 and 2 are this class's fields, and unknown keys are
    /// skipped, so newer fields do not break older readers.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            x = (IntRange)_input.ReadObject(typeof (IntRange));
            break;

          case 2:
            y = (IntRange)_input.ReadObject(typeof (IntRange));
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 28) {
        // Set before the nested read so that ReadObject's callbacks into ReadKey land in the
        // own-field branch, and cleared afterwards so that later outer keys such as base fields
        // reach BaseAction again.
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    /// <summary>
    /// Base fields are written first, then this object again as the payload of tag 28. That nested
    /// Write call comes back here with _rwself set and emits only the own fields.
    /// </summary>
    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(28u, this);
        _rwself = false;
      } else {
        // A null range is left out. On reading, a missing key leaves the field at its initial
        // null.
        if (x != null) {
          _output.Write(1u, x);
        }
        if (y != null) {
          _output.Write(2u, y);
        }
      }
    }
  }

  // End of SetDeployZone class

  public class SetHudAction : BaseAction {
    /// <summary>
    /// type uses key 5, canExit key 6 and hidden key 7 inside the nested payload under tag 16.
    /// Numbering here does not start at 1.
    /// </summary>
    [DefaultValue(HudType.NoHud)]
    public HudType type;
    [DefaultValue(true)]
    public bool canExit = true;
    [DefaultValue(false)]
    public bool hidden;

    private bool _rwself;

    public SetHudAction () : base() {}
    public SetHudAction (RakshaRoot root) : base(root) {}

    /// <summary>
    /// Same two-layer dispatch, with 16 as this class's tag. type is read as an unsigned number and
    /// cast to HudType, so a value with no named member still loads without error.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 5:
            type = (HudType)_input.ReadUint();
            break;

          case 6:
            canExit = _input.ReadBool();
            break;

          case 7:
            hidden = _input.ReadBool();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 16) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(16u, this);
        _rwself = false;
      } else {
        // The enum is written only when its numeric value is nonzero, so a zero-valued type is
        // never in the stream and comes back as the field's default.
        if ((int)type != 0) {
          _output.Write(5u, (uint)type);
        }
        // canExit defaults to true, so only false is written. When key 6 is missing, the field
        // keeps its true initializer.
        if (!canExit) {
          _output.Write(6u, canExit);
        }
        if (hidden) {
          _output.Write(7u, hidden);
        }
      }
    }
  }

  // End of SetHudAction class

  public class SetSwitchAction : BaseAction {
    /// <summary>
    /// Id of the PlayerSwitch this action sets, under key 1 of the payload tagged 13. The resolved
    /// switch is cached in _key.
    /// </summary>
    [DefaultValue("")]
    public string key_id = string.Empty;
    private PlayerSwitch _key;
    [DefaultValue(true)]
    public bool value = true;

    private bool _rwself;

    public SetSwitchAction () : base() {}
    public SetSwitchAction (RakshaRoot root) : base(root) {}

    [JsonIgnore]
    public PlayerSwitch key {
      // The lookup runs only when _IsPropertyDirty reports the cached object out of step with
      // key_id. Otherwise the cached switch is returned without touching GameConfig.
      get {
        if (_IsPropertyDirty(_key, key_id)) {
          _key = GetDb<GameConfig>().GetPlayerSwitcheById(key_id);
        }
        return _key;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            key_id = _input.ReadString();
            break;

          case 2:
            value = _input.ReadBool();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 13) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(13u, this);
        _rwself = false;
      } else {
        // An empty or null id is not written, and reading then leaves key_id as string.Empty.
        if (!string.IsNullOrEmpty(key_id)) {
          _output.Write(1u, key_id);
        }
        // value defaults to true, so only false is put on the wire.
        if (!value) {
          _output.Write(2u, value);
        }
      }
    }
  }

  // End of SetSwitchAction class

  public class SetTroopSelectionAction : BaseAction {
    /// <summary>
    /// Ids of the troop classes allowed in the selection. They are resolved as a whole into
    /// validClassList.
    /// </summary>
    public string[] validClassList_id = new string[0];
    private TroopClass[] _validClassList;
    [DefaultValue(BooleanOrDontCare.DontCare)]
    public BooleanOrDontCare resetClassList = BooleanOrDontCare.DontCare;

    private bool _rwself;

    public SetTroopSelectionAction () : base() {}
    public SetTroopSelectionAction (RakshaRoot root) : base(root) {}

    [JsonIgnore]
    public TroopClass[] validClassList {
      get {
        // The cache is filled only when it is null, so once read it is not reloaded even if
        // validClassList_id is replaced later.
        if (_validClassList == null) {
          _validClassList = GetDb<GameConfig>().GetTroopClassesList(validClassList_id);
        }
        return _validClassList;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            // The whole id array comes from key 1 in a single read, replacing the empty array set
            // at construction.
            validClassList_id = _input.ReadStrings();
            break;

          case 2:
            resetClassList = (BooleanOrDontCare)_input.ReadUint();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 45) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(45u, this);
        _rwself = false;
      } else {
        // Unlike the other fields in this document, the id array is written with no default or
        // null check.
        _output.Write(1u, validClassList_id);
        // DontCare is the default and is left out. Only an explicit choice is encoded, as the
        // enum's unsigned value under key 2.
        if (resetClassList != BooleanOrDontCare.DontCare) {
          _output.Write(2u, (uint)resetClassList);
        }
      }
    }
  }

  // End of SetTroopSelectionAction class

  public class WorldWaitAction : BaseAction {
    [DefaultValue(0f)]
    public float seconds;
    /// <summary>
    /// Child actions held by the wait action. They are written under key 2 of the payload tagged
    /// 19.
    /// </summary>
    public BaseAction[] actions = new BaseAction[0];
    [DefaultValue(true)]
    public bool worldBound = true;

    private bool _rwself;

    public WorldWaitAction () : base() {}
    public WorldWaitAction (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            seconds = _input.ReadFloat();
            break;

          case 2:
            // Elements are built through BaseAction.ReadAndCreate, so each entry can come back as
            // its concrete action subclass rather than a bare BaseAction.
            actions = (BaseAction[])_input.ReadObjects(typeof (BaseAction), BaseAction.ReadAndCreate);
            break;

          case 3:
            worldBound = _input.ReadBool();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 19) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(19u, this);
        _rwself = false;
      } else {
        // Zero seconds is the default and is omitted. A missing key 1 therefore reads back as 0.
        if (seconds != 0f) {
          _output.Write(1u, seconds);
        }
        if (actions != null) {
          _output.Write(2u, actions);
        }
        // worldBound defaults to true, so it is written only when false.
        if (!worldBound) {
          _output.Write(3u, worldBound);
        }
      }
    }
  }

  // End of WorldWaitAction class

  public class WorldVariableAction : BaseAction {
    [DefaultValue("")]
    public string key = string.Empty;
    /// <summary>
    /// The DefaultValue attribute names Add, but the field has no initializer. A freshly built
    /// object holds numeric 0, and Write omits the mode only when it is 0.
    /// </summary>
    [DefaultValue(WorldVariableMode.Add)]
    public WorldVariableMode mode;
    [DefaultValue(0f)]
    public float value;

    private bool _rwself;

    public WorldVariableAction () : base() {}
    public WorldVariableAction (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            key = _input.ReadString();
            break;

          case 2:
            mode = (WorldVariableMode)_input.ReadUint();
            break;

          case 3:
            value = _input.ReadFloat();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 18) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(18u, this);
        _rwself = false;
      } else {
        if (!string.IsNullOrEmpty(key)) {
          _output.Write(1u, key);
        }
        // Example: a mode whose numeric value is 2 is written as 2u under key 2 and read back by
        // the cast from ReadUint.
        if ((int)mode != 0) {
          _output.Write(2u, (uint)mode);
        }
        if (value != 0f) {
          _output.Write(3u, value);
        }
      }
    }
  }

  // End of WorldVariableAction class

  public class WorldPauseAction : BaseAction {
    [DefaultValue(false)]
    public bool pause;

    private bool _rwself;

    public WorldPauseAction () : base() {}
    public WorldPauseAction (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            pause = _input.ReadBool();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 20) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(20u, this);
        _rwself = false;
      } else {
        // Only a true pause is encoded under key 1 of the payload tagged 20. Absence means false.
        if (pause) {
          _output.Write(1u, pause);
        }
      }
    }
  }

  // End of WorldPauseAction class

  public class WorldGameEventAction : BaseAction {
    [DefaultValue(WorldGameEventType.Init)]
    public WorldGameEventType type;

    private bool _rwself;

    public WorldGameEventAction () : base() {}
    public WorldGameEventAction (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            type = (WorldGameEventType)_input.ReadUint();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 26) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(26u, this);
        _rwself = false;
      } else {
        // Written only for a nonzero enum value, under key 1 of the payload tagged 26.
        if ((int)type != 0) {
          _output.Write(1u, (uint)type);
        }
      }
    }
  }

  // End of WorldGameEventAction class

  public class AnalyticAction : BaseAction {
    [DefaultValue("")]
    public string eventName = string.Empty;
    public KeyValuePair[] parameters = new KeyValuePair[0];

    private bool _rwself;

    public AnalyticAction () : base() {}
    public AnalyticAction (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            eventName = _input.ReadString();
            break;

          case 2:
            // Parameters are read as plain KeyValuePair objects. No factory is passed, unlike the
            // action list in WorldWaitAction.
            parameters = (KeyValuePair[])_input.ReadObjects(typeof (KeyValuePair));
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 39) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(39u, this);
        _rwself = false;
      } else {
        if (!string.IsNullOrEmpty(eventName)) {
          _output.Write(1u, eventName);
        }
        // A non-null array is always written, even when empty. Only null is left out.
        if (parameters != null) {
          _output.Write(2u, parameters);
        }
      }
    }
  }

  // End of AnalyticAction class

  public class AskForPushPermissionAction : BaseAction {

    /// <summary>
    /// This class has no fields of its own, so its nested payload is always empty. The only thing
    /// it contributes to the stream is tag 48.
    /// </summary>
    private bool _rwself;

    public AskForPushPermissionAction () : base() {}
    public AskForPushPermissionAction (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          default:
            _input.Skip();
            break;
        }
      } else if (_key == 48) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    /// <summary>
    /// Tag 48 is still written with an empty body. Any nested keys met while reading are skipped.
    /// </summary>
    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(48u, this);
        _rwself = false;
      } else {
      }
    }
  }

  // End of AskForPushPermissionAction class

  public class ActivateUiAction : BaseAction {
    [DefaultValue("")]
    public string uiKey = string.Empty;
    [DefaultValue(false)]
    public bool show;

    private bool _rwself;

    public ActivateUiAction () : base() {}
    public ActivateUiAction (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            uiKey = _input.ReadString();
            break;

          case 2:
            show = _input.ReadBool();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 34) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(34u, this);
        _rwself = false;
      } else {
        if (!string.IsNullOrEmpty(uiKey)) {
          _output.Write(1u, uiKey);
        }
        // show defaults to false, so only true is written under key 2 of the payload tagged 34.
        if (show) {
          _output.Write(2u, show);
        }
      }
    }
  }

  // End of ActivateUiAction class

  public class AddUiPrefabAction : BaseAction {
    [DefaultValue("")]
    public string id = string.Empty;
    [DefaultValue("")]
    public string prefab_id = string.Empty;
    private UnityAsset _prefab;

    private bool _rwself;

    public AddUiPrefabAction () : base() {}
    public AddUiPrefabAction (RakshaRoot root) : base(root) {}

    [JsonIgnore]
    public UnityAsset prefab {
      get {
        // Resolves prefab_id to a UnityAsset through GameConfig only when the cached value is
        // reported dirty. id (key 1) is a separate string that this lookup does not use.
        if (_IsPropertyDirty(_prefab, prefab_id)) {
          _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
        }
        return _prefab;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            id = _input.ReadString();
            break;

          case 2:
            prefab_id = _input.ReadString();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 27) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(27u, this);
        _rwself = false;
      } else {
        // Each string is written only when non-empty, under keys 1 and 2 of the payload tagged 27.
        if (!string.IsNullOrEmpty(id)) {
          _output.Write(1u, id);
        }
        if (!string.IsNullOrEmpty(prefab_id)) {
          _output.Write(2u, prefab_id);
        }
      }
    }
  }

  // End of AddUiPrefabAction class

  public class BaseReward : RakshaItem, DerivedRakshaItem {
    /// <summary>
    /// Shared reward fields use keys 1, 2, 3, 7, 11 and 13. The other keys up to 23 are the tags of
    /// the subclass payloads.
    /// </summary>
    [DefaultValue(0f)]
    public float weight;
    [DefaultValue("")]
    public string message = string.Empty;
    [DefaultValue(0)]
    public int minRank;
    [DefaultValue(0)]
    public int maxRank;
    [DefaultValue(RewardSourceType.UnknownRewardSourceType)]
    public RewardSourceType sourceType;
    [DefaultValue("")]
    public string sourceId = string.Empty;

    public BaseReward () : base() {}
    public BaseReward (RakshaRoot root) : base(root) {}

    /// <summary>
    /// No _rwself flag here: BaseReward's own fields are always in the outer message. Subclasses
    /// call this for every key they do not handle themselves.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
        case 1:
          weight = _input.ReadFloat();
          break;

        case 2:
          message = _input.ReadString();
          break;

        case 3:
          // Ranks are read with ReadIntZ and written with WriteZ, a matched pair for both minRank
          // (key 3) and maxRank (key 7).
          minRank = _input.ReadIntZ();
          break;

        case 5:
          // Keys 5, 6, 8 to 10, 12, 14 and 16 to 23 are the subclass tags that ReadAndCreate maps
          // to classes. Reached here, the nested payload is read into this object through
          // ReadObject(this), instead of being skipped.
          _input.ReadObject(this);
          break;

        case 6:
          _input.ReadObject(this);
          break;

        case 7:
          maxRank = _input.ReadIntZ();
          break;

        case 8:
          _input.ReadObject(this);
          break;

        case 9:
          _input.ReadObject(this);
          break;

        case 10:
          _input.ReadObject(this);
          break;

        case 11:
          sourceType = (RewardSourceType)_input.ReadUint();
          break;

        case 12:
          _input.ReadObject(this);
          break;

        case 13:
          sourceId = _input.ReadString();
          break;

        case 14:
          _input.ReadObject(this);
          break;

        case 16:
          _input.ReadObject(this);
          break;

        case 17:
          _input.ReadObject(this);
          break;

        case 18:
          _input.ReadObject(this);
          break;

        case 19:
          _input.ReadObject(this);
          break;

        case 20:
          _input.ReadObject(this);
          break;

        case 21:
          _input.ReadObject(this);
          break;

        case 22:
          _input.ReadObject(this);
          break;

        case 23:
          _input.ReadObject(this);
          break;

        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Picks the concrete reward class from the first subclass tag found, then deserializes into
    /// it. For example, fields weight (1), then tag 6: key 1 is skipped, 6 creates a
    /// BattleBoosterReward, and the rewind lets weight be read into it as well. The new modifier
    /// hides an inherited static member of the same name.
    /// </summary>
    public static new BaseReward ReadAndCreate(ProtoInput _input) {
      // The checkpoint marks the message start. The scan below consumes fields, and
      // RestoreCheckpoint returns here so that no field is lost.
      ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
      BaseReward _value = null;
      while (_value == null) {
        // A header of 0 is treated as the end of the message. The loop stops there without having
        // found a subclass.
        int _fieldHeader = _input.ReadFieldHeader();
        if (_fieldHeader == 0) {
          break;
        }
        switch (_fieldHeader) {
          case 5:
            _value = new CurrencyReward();
            break;

          case 6:
            _value = new BattleBoosterReward();
            break;

          case 8:
            _value = new AllianceRoleReward();
            break;

          case 9:
            _value = new LeagueLevelReward();
            break;

          case 10:
            _value = new ChestReward();
            break;

          case 12:
            _value = new PlayerNameChangeReward();
            break;

          case 14:
            _value = new BuildingReward();
            break;

          case 16:
            _value = new SwitchReward();
            break;

          case 17:
            _value = new TroopSparkReward();
            break;

          case 18:
            _value = new PlayerXPReward();
            break;

          case 19:
            _value = new RefillStonesReward();
            break;

          case 20:
            _value = new AdminTroopXpReward();
            break;

          case 21:
            _value = new TroopUnlockReward();
            break;

          case 22:
            _value = new AllianceLeagueLevelReward();
            break;

          case 23:
            _value = new AllianceLeagueProgressReward();
            break;

          default:
            // Fields that are not subclass tags, including the shared base fields, are skipped
            // while scanning. The loop continues until a class is chosen.
            _input.Skip();
            break;
        }
      }
      // A message with no known subclass tag becomes a plain BaseReward, so the result is never
      // null.
      if (_value == null) {
        _value = new BaseReward();
      }
      // The rewind comes before the full read, so ReadObject replays every field, base ones
      // included, through the chosen instance's ReadKey.
      _input.RestoreCheckpoint(_checkpoint);
      _input.ReadObject(_value);
      return _value;
    }

    /// <summary>
    /// Writes only the flat shared fields, each left out at its default (0, empty string or numeric
    /// 0 enum). Subclasses call this before adding their tagged payload.
    /// </summary>
    public override void Write (ProtoOutput _output) {
      if (weight != 0f) {
        _output.Write(1u, weight);
      }
      if (!string.IsNullOrEmpty(message)) {
        _output.Write(2u, message);
      }
      // Example: minRank 0 and maxRank 5 emit only key 7. On reading, minRank keeps 0 because key
      // 3 is absent.
      if (minRank != 0) {
        _output.WriteZ(3u, minRank);
      }
      if (maxRank != 0) {
        _output.WriteZ(7u, maxRank);
      }
      if ((int)sourceType != 0) {
        _output.Write(11u, (uint)sourceType);
      }
      if (!string.IsNullOrEmpty(sourceId)) {
        _output.Write(13u, sourceId);
      }
    }
  }

  // End of BaseReward class

  public class AllianceLeagueLevelReward : BaseReward {
    [DefaultValue(0)]
    public int level;

    private bool _rwself;

    public AllianceLeagueLevelReward () : base() {}
    public AllianceLeagueLevelReward (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            // level lives at key 1 inside tag 22, zigzag-read. It is written only when nonzero.
            level = _input.ReadIntZ();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 22) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(22u, this);
        _rwself = false;
      } else {
        if (level != 0) {
          _output.WriteZ(1u, level);
        }
      }
    }
  }

  // End of AllianceLeagueLevelReward class

  public class BattleBoosterReward : BaseReward {
    [DefaultValue("")]
    public string boost_id = string.Empty;
    private BattleBoost _boost;

    private bool _rwself;

    public BattleBoosterReward () : base() {}
    public BattleBoosterReward (RakshaRoot root) : base(root) {}

    [JsonIgnore]
    public BattleBoost boost {
      get {
        // The boost is looked up by boost_id only when the cache is reported dirty, and the result
        // is kept for later calls.
        if (_IsPropertyDirty(_boost, boost_id)) {
          _boost = GetDb<GameConfig>().GetBoostById(boost_id);
        }
        return _boost;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            boost_id = _input.ReadString();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 6) {
        // Tag 6 is the same value that ReadAndCreate maps to BattleBoosterReward. The nested
        // fields here hold only boost_id at key 1.
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(6u, this);
        _rwself = false;
      } else {
        if (!string.IsNullOrEmpty(boost_id)) {
          _output.Write(1u, boost_id);
        }
      }
    }
  }

  // End of BattleBoosterReward class

  public class AdminTroopXpReward : BaseReward {
    [DefaultValue("")]
    public string troopUpgradePath_id = string.Empty;
    private TroopUpgradePath _troopUpgradePath;
    /// <summary>
    /// xp has no DefaultValue attribute and no zero check on writing, matching the always-written
    /// key 2 below.
    /// </summary>
    public int xp;

    private bool _rwself;

    public AdminTroopXpReward () : base() {}
    public AdminTroopXpReward (RakshaRoot root) : base(root) {}

    [JsonIgnore]
    public TroopUpgradePath troopUpgradePath {
      get {
        if (_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id)) {
          _troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id);
        }
        return _troopUpgradePath;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          case 1:
            troopUpgradePath_id = _input.ReadString();
            break;

          case 2:
            xp = _input.ReadIntZ();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 20) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(20u, this);
        _rwself = false;
      } else {
        if (!string.IsNullOrEmpty(troopUpgradePath_id)) {
          _output.Write(1u, troopUpgradePath_id);
        }
        // Written even when xp is 0, so a reader always finds key 2 in this payload.
        _output.WriteZ(2u, xp);
      }
    }
  }

  // End of AdminTroopXpReward class

  public class RefillStonesReward : BaseReward {

    private bool _rwself;

    public RefillStonesReward () : base() {}
    public RefillStonesReward (RakshaRoot root) : base(root) {}

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          default:
            _input.Skip();
            break;
        }
      } else if (_key == 19) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    /// <summary>
    /// There are no own fields. Tag 19 is written with an empty payload, and ReadAndCreate's
    /// mapping of 19 is what makes this class come back on reading.
    /// </summary>
    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(19u, this);
        _rwself = false;
      } else {
      }
    }
  }

  // End of RefillStonesReward class

  public class TroopUnlockReward : BaseReward {
    [DefaultValue("")]
    public string troopUpgradePath_id = string.Empty;
    private TroopUpgradePath _troopUpgradePath;

    private bool _rwself;

    public TroopUnlockReward () : base() {}
    public TroopUnlockReward (RakshaRoot root) : base(root) {}

    [JsonIgnore]
    public TroopUpgradePath troopUpgradePath {
      get {
        if (_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id)) {
          _troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id);
        }
        return _troopUpgradePath;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          // The id is at key 2 of the payload tagged 21. Key 1 is not used by this class and is
          // skipped.
          case 2:
            troopUpgradePath_id = _input.ReadString();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 21) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(21u, this);
        _rwself = false;
      } else {
        if (!string.IsNullOrEmpty(troopUpgradePath_id)) {
          _output.Write(2u, troopUpgradePath_id);
        }
      }
    }
  }

  // End of TroopUnlockReward class

  public class TroopSparkReward : BaseReward {
    [DefaultValue("")]
    public string troopUpgradePath_id = string.Empty;
    private TroopUpgradePath _troopUpgradePath;
    [DefaultValue(0)]
    public int spark;
    [DefaultValue(0)]
    public int sparkChunkCount;

    private bool _rwself;

    public TroopSparkReward () : base() {}
    public TroopSparkReward (RakshaRoot root) : base(root) {}

    [JsonIgnore]
    public TroopUpgradePath troopUpgradePath {
      get {
        if (_IsPropertyDirty(_troopUpgradePath, troopUpgradePath_id)) {
          _troopUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(troopUpgradePath_id);
        }
        return _troopUpgradePath;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          // spark and sparkChunkCount use keys 2 and 3 and the path id key 4, all inside tag 17.
          // Key 1 is not read here.
          case 2:
            spark = _input.ReadIntZ();
            break;

          case 3:
            sparkChunkCount = _input.ReadIntZ();
            break;

          case 4:
            troopUpgradePath_id = _input.ReadString();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 17) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        _output.Write(17u, this);
        _rwself = false;
      } else {
        // Each int is written only when nonzero. Missing keys leave spark and sparkChunkCount at
        // 0.
        if (spark != 0) {
          _output.WriteZ(2u, spark);
        }
        if (sparkChunkCount != 0) {
          _output.WriteZ(3u, sparkChunkCount);
        }
        if (!string.IsNullOrEmpty(troopUpgradePath_id)) {
          _output.Write(4u, troopUpgradePath_id);
        }
      }
    }
  }

  // End of TroopSparkReward class

  public class BuildingReward : BaseReward {
    [DefaultValue("")]
    public string building_id = string.Empty;
    private BuildingTemplate _building;

    private bool _rwself;

    public BuildingReward () : base() {}
    public BuildingReward (RakshaRoot root) : base(root) {}

    [JsonIgnore]
    public BuildingTemplate building {
      get {
        if (_IsPropertyDirty(_building, building_id)) {
          _building = GetDb<GameConfig>().GetBuildingById(building_id);
        }
        return _building;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
        switch (_key) {
          // The building id uses key 2 of the payload tagged 14. Any other nested key, including
          // 1, is skipped.
          case 2:
            building_id = _input.ReadString();
            break;

          default:
            _input.Skip();
            break;
        }
      } else if (_key == 14) {
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      } else {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write (ProtoOutput _output) {
      if (!_rwself) {
        base.Write(_output);
        _rwself = true;
        // Base fields precede the tag-14 payload, the same order ReadAndCreate's rewind-and-read
        // path handles without depending on it.
        _output.Write(14u, this);
        _rwself = false;
      } else {
        if (!string.IsNullOrEmpty(building_id)) {
          _output.Write(2u, building_id);
        }
      }
    }
  }

  // End of BuildingReward class
}
