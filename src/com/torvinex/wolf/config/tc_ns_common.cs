/*
 * Defines configuration records that move to and from a keyed binary stream through the Raksha
 * library: each class reads one field per numeric key in ReadKey, skips keys it does not know, and
 * in Write emits only the fields that differ from their initial values. String fields ending in
 * _id hold references that read-only properties resolve lazily through GetDb<GameConfig>() and
 * cache in private fields. The action classes form a tagged family: BaseAction.ReadAndCreate looks
 * ahead for the first subtype tag, builds that subclass, rewinds, and reads the whole message into
 * it. Each action subclass nests its own fields in a sub-message under its tag, and a private
 * _rwself flag lets one ReadKey and one Write serve both the outer and the nested level.
 */
namespace com.torvinex.wolf.config {

using Raksha = raksha;
#pragma warning disable 1591

/// <summary>
/// Carries a music list, one UI sound reference and string extensions; extensions use key 100 here,
/// while AvatarTemplate uses 1000 for the same kind of field.
/// </summary>
public class AudioConfig : raksha.RakshaItem {
  public StringKeyUnityAssetValuePair[] Music = new StringKeyUnityAssetValuePair[0];
  
  /// <summary>
  /// Cache behind the uisfx property; it is never written to the stream, only rebuilt from
  /// uisfx_id.
  /// </summary>
  private UnityAsset _uisfx;
  [System.ComponentModel.DefaultValueAttribute("")]
  public string uisfx_id = string.Empty;
  
  public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
  
  /// <summary>
  /// Ignored by JsonFx so JSON output carries only uisfx_id, keeping the id as the single stored
  /// form of the reference.
  /// </summary>
  [JsonFx.Json.JsonIgnoreAttribute]
  public UnityAsset uisfx {
    get {
      // Looks the asset up again only when _IsPropertyDirty reports the cache out of step with
      // uisfx_id, so repeated reads with an unchanged id reuse one lookup result.
      if (this._IsPropertyDirty(_uisfx, uisfx_id)) {
        _uisfx = GetDb<GameConfig>().GetUnityAssetById(uisfx_id);
      }
      return _uisfx;
    }
  }
  
  public AudioConfig() {
  }
  
  public AudioConfig(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  /// <summary>
  /// Key numbers here must match those used in Write; a key read with the wrong reader would
  /// desynchronise the rest of the message.
  /// </summary>
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    switch (_key) {
    case 1:
      this.Music = ((StringKeyUnityAssetValuePair[])(_input.ReadObjects(typeof(StringKeyUnityAssetValuePair))));
      break;
    case 2:
      this.uisfx_id = _input.ReadString();
      break;
    case 100:
      this.extensions = ((StringKeyStringValuePair[])(_input.ReadObjects(typeof(StringKeyStringValuePair))));
      break;
    default:
      // Unknown keys are skipped rather than rejected, so streams carrying extra fields still
      // load, with those fields dropped.
      _input.Skip();
      break;
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    // A null array is left out; reading a message without key 1 keeps the empty array from the
    // initializer, so null turns into an empty array after a round trip.
    if (this.Music != null) {
      _output.Write(1, ((Raksha::ProtoItem[])(this.Music)));
    }
    // Empty ids are left out and absent ids read back as string.Empty, so null and "" both come
    // back as "".
    if (!string.IsNullOrEmpty(this.uisfx_id)) {
      _output.Write(2, this.uisfx_id);
    }
    if (this.extensions != null) {
      _output.Write(100, ((Raksha::ProtoItem[])(this.extensions)));
    }
  }
}

/// <summary>
/// Portrait record linking an image asset and a faction by id, with two flags and extensions under
/// key 1000.
/// </summary>
public class AvatarTemplate : raksha.RakshaItem {
  private UnityAsset _image;
  
  public string id = string.Empty;
  
  [System.ComponentModel.DefaultValueAttribute("")]
  public string image_id = string.Empty;
  
  [System.ComponentModel.DefaultValueAttribute(false)]
  public bool hidden = false;
  
  [System.ComponentModel.DefaultValueAttribute(false)]
  public bool female = false;
  
  private FactionConfig _faction;
  
  [System.ComponentModel.DefaultValueAttribute("")]
  public string faction_id = string.Empty;
  
  public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
  
  [JsonFx.Json.JsonIgnoreAttribute]
  public UnityAsset image {
    get {
      if (this._IsPropertyDirty(_image, image_id)) {
        _image = GetDb<GameConfig>().GetUnityAssetById(image_id);
      }
      return _image;
    }
  }
  
  [JsonFx.Json.JsonIgnoreAttribute]
  public FactionConfig faction {
    get {
      // Same lazy pattern as image: faction_id is the stored value and this property only mirrors
      // it through GameConfig.GetFactionConfigById.
      if (this._IsPropertyDirty(_faction, faction_id)) {
        _faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
      }
      return _faction;
    }
  }
  
  public AvatarTemplate() {
  }
  
  public AvatarTemplate(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  /// <summary>
  /// Keys 1 to 5 are the fixed fields; extensions sit at 1000, leaving the gap for new fields
  /// without renumbering.
  /// </summary>
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    switch (_key) {
    case 1:
      this.id = _input.ReadString();
      break;
    case 2:
      this.image_id = _input.ReadString();
      break;
    case 3:
      this.hidden = _input.ReadBool();
      break;
    case 4:
      this.female = _input.ReadBool();
      break;
    case 5:
      this.faction_id = _input.ReadString();
      break;
    case 1000:
      this.extensions = ((StringKeyStringValuePair[])(_input.ReadObjects(typeof(StringKeyStringValuePair))));
      break;
    default:
      _input.Skip();
      break;
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    // Unlike every other string in this document, id is written with no emptiness check, so key 1
    // is present even when id is "".
    _output.Write(1, this.id);
    if (!string.IsNullOrEmpty(this.image_id)) {
      _output.Write(2, this.image_id);
    }
    // Flags are written only when true; a missing key reads as the false initial value, so false
    // costs no bytes.
    if (this.hidden) {
      _output.Write(3, this.hidden);
    }
    if (this.female) {
      _output.Write(4, this.female);
    }
    if (!string.IsNullOrEmpty(this.faction_id)) {
      _output.Write(5, this.faction_id);
    }
    if (this.extensions != null) {
      _output.Write(1000, ((Raksha::ProtoItem[])(this.extensions)));
    }
  }
}

/// <summary>
/// Root of the action family and the fallback instance when no subtype tag is found; it has no
/// fields of its own.
/// </summary>
public class BaseAction : raksha.RakshaItem, Raksha.DerivedRakshaItem {
  public BaseAction() {
  }
  
  public BaseAction(Raksha::RakshaRoot root) : 
      base(root) {
  }

  /// <summary>
  /// Subclasses forward every tag that is not theirs to this method, so a tag for another subtype
  /// has its nested payload read into this same object, where its inner keys run through ReadKey
  /// again; tags 30 and 43 have no case and are skipped like any unknown key.
  /// </summary>
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    switch (_key){
      case 10:  _input.ReadObject(this); break;
      case 11:  _input.ReadObject(this); break;
      case 12:  _input.ReadObject(this); break;
      case 13:  _input.ReadObject(this); break;
      case 14:  _input.ReadObject(this); break;
      case 15:  _input.ReadObject(this); break;
      case 16:  _input.ReadObject(this); break;
      case 17:  _input.ReadObject(this); break;
      case 18:  _input.ReadObject(this); break;
      case 19:  _input.ReadObject(this); break;
      case 20:  _input.ReadObject(this); break;
      case 21:  _input.ReadObject(this); break;
      case 22:  _input.ReadObject(this); break;
      case 23:  _input.ReadObject(this); break;
      case 24:  _input.ReadObject(this); break;
      case 25:  _input.ReadObject(this); break;
      case 26:  _input.ReadObject(this); break;
      case 27:  _input.ReadObject(this); break;
      case 28:  _input.ReadObject(this); break;
      case 29:  _input.ReadObject(this); break;
      case 31:  _input.ReadObject(this); break;
      case 32:  _input.ReadObject(this); break;
      case 33:  _input.ReadObject(this); break;
      case 34:  _input.ReadObject(this); break;
      case 35:  _input.ReadObject(this); break;
      case 36:  _input.ReadObject(this); break;
      case 37:  _input.ReadObject(this); break;
      case 38:  _input.ReadObject(this); break;
      case 39:  _input.ReadObject(this); break;
      case 40:  _input.ReadObject(this); break;
      case 41:  _input.ReadObject(this); break;
      case 42:  _input.ReadObject(this); break;
      case 44:  _input.ReadObject(this); break;
      case 45:  _input.ReadObject(this); break;
      case 46:  _input.ReadObject(this); break;
      case 47:  _input.ReadObject(this); break;
      case 48:  _input.ReadObject(this); break;
      case 49:  _input.ReadObject(this); break;
      case 50:  _input.ReadObject(this); break;
      case 51:  _input.ReadObject(this); break;
      case 52:  _input.ReadObject(this); break;
      case 53:  _input.ReadObject(this); break;
      case 54:  _input.ReadObject(this); break;
      case 55:  _input.ReadObject(this); break;
      case 56:  _input.ReadObject(this); break;
      case 57:  _input.ReadObject(this); break;
      default:        _input.Skip(); break;
    }
  }

  /// <summary>
  /// Picks the concrete action type from the stream, then reads the full message into it; for
  /// example, headers 99 then 25 skip the payload of 99, create an OpenDialogAction, rewind, and
  /// read both fields again into it, where 99 is skipped and 25 fills the dialog fields.
  /// </summary>
  public static BaseAction ReadAndCreate(Raksha::ProtoInput _input) {
    // The checkpoint marks the start so the look-ahead below can consume headers and payloads and
    // still let the chosen item read everything from the beginning.
    Raksha::ProtoInput.CheckpointItem cp = _input.StartCheckPoint();
    BaseAction item = null;
    // Stops at the first recognised tag, so if several subtype tags appear, only the earliest one
    // decides the type.
    while (item == null) {
      int _key = _input.ReadFieldHeader();
      // Key 0 ends the scan, which happens when the message has no more fields.
      if (_key == 0) { break; }
      switch (_key){
        case 10:  item = new HighlightUiAction(); break;
        case 11:  item = new HighlightBuildingAction(); break;
        case 12:  item = new PromptAction(); break;
        case 13:  item = new SetSwitchAction(); break;
        case 14:  item = new GotoHomeworldAction(); break;
        case 15:  item = new GotoCampaignAction(); break;
        case 16:  item = new SetHudAction(); break;
        case 17:  item = new WorldAbilityAction(); break;
        case 18:  item = new WorldVariableAction(); break;
        case 19:  item = new WorldWaitAction(); break;
        case 20:  item = new WorldPauseAction(); break;
        case 21:  item = new PanCameraAction(); break;
        case 22:  item = new LockCameraAction(); break;
        case 23:  item = new ShakeCameraAction(); break;
        case 24:  item = new HighlightWorldAction(); break;
        case 25:  item = new OpenDialogAction(); break;
        case 26:  item = new WorldGameEventAction(); break;
        case 27:  item = new AddUiPrefabAction(); break;
        case 28:  item = new SetDeployZone(); break;
        case 29:  item = new ZoomCameraAction(); break;
        case 31:  item = new WaitAction(); break;
        case 32:  item = new InvalidateContextAction(); break;
        case 33:  item = new RemoveUiPrefabAction(); break;
        case 34:  item = new ActivateUiAction(); break;
        case 35:  item = new ManaAction(); break;
        case 36:  item = new CloseDialogAction(); break;
        case 37:  item = new ShowNewsFeedStoryAction(); break;
        case 38:  item = new GotoShopAction(); break;
        case 39:  item = new AnalyticAction(); break;
        case 40:  item = new DemonstrateDragAction(); break;
        case 41:  item = new GotoWorldMapAction(); break;
        case 42:  item = new UseBoostAction(); break;
        case 44:  item = new WorldBattleParamsAction(); break;
        case 45:  item = new SetTroopSelectionAction(); break;
        case 46:  item = new RandomNameAction(); break;
        case 47:  item = new EndBattleAction(); break;
        case 48:  item = new AskForPushPermissionAction(); break;
        case 49:  item = new GotoURLAction(); break;
        case 50:  item = new StoreDirectionAction(); break;
        case 51:  item = new FakeBattleTimeAction(); break;
        case 52:  item = new ShowReplayAction(); break;
        case 53:  item = new SpawnCanvasEnvironmentalVfxAction(); break;
        case 54:  item = new DialogueAction(); break;
        case 55:  item = new StartBattleAction(); break;
        case 56:  item = new WorldDeployTroopAction(); break;
        case 57:  item = new ClaimTutorialGiftAction(); break;
        // Unrecognised keys have their payload skipped so the next header can be read.
        default:        _input.Skip(); break;
      }
    }
    if (item == null) {
      // With no subtype tag at all, the message still yields a plain BaseAction rather than null.
      item = new BaseAction();
    }
    // Rewinding must happen before ReadObject; otherwise the fields already consumed during the
    // look-ahead, including the subtype tag itself, would be lost to the new item.
    _input.RestoreCheckpoint(cp);
    _input.ReadObject(item);
    return item;
  }
  
  /// <summary>
  /// Writes nothing, so a subclass calling base.Write first adds no bytes before its tagged
  /// sub-message.
  /// </summary>
  public override void Write(Raksha::ProtoOutput _output) {
  }
}

/// <summary>
/// Nested fields sit under tag 10, the same number ReadAndCreate maps to this class, which is how
/// the type is recovered on read.
/// </summary>
public class HighlightUiAction : BaseAction {
  /// <summary>
  /// True only while this object is reading or writing its own sub-message; it routes ReadKey and
  /// Write to the own-field branch at that inner level.
  /// </summary>
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute("")]
  public string key = string.Empty;
  
  public HighlightUiAction() {
  }
  
  public HighlightUiAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    // At the inner level the keys are this class's own field numbers, which start again from 1 and
    // so do not clash with the outer subtype tags.
    if (_rwself) {
      switch (_key) {
      case 1:
        this.key = _input.ReadString();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 10) {
      // The flag is raised before the nested read so any ReadKey calls made for keys inside tag 10
      // take the branch above, then lowered so later outer keys are dispatched as tags again.
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      // Any other outer tag goes to BaseAction, which treats known subtype tags as nested messages
      // and skips the rest.
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      // Writing this object under tag 10 calls back into Write; with the flag raised that inner
      // call takes the field branch instead of nesting again.
      _rwself = true;
      _output.Write(10, this);
      _rwself = false;
    }
    else if (!string.IsNullOrEmpty(this.key)) {
      _output.Write(1, this.key);
    }
  }
}

/// <summary>
/// World point under tag 24; its field keys start at 2.
/// </summary>
public class HighlightWorldAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(0F)]
  public float x = 0F;
  
  [System.ComponentModel.DefaultValueAttribute(0F)]
  public float y = 0F;
  
  public HighlightWorldAction() {
  }
  
  public HighlightWorldAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 2:
        this.x = _input.ReadFloat();
        break;
      case 3:
        this.y = _input.ReadFloat();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 24) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(24, this);
      _rwself = false;
    }
    else {
      // Zero is left out and reads back as the initial 0F; since -0F != 0F is false, negative zero
      // is also left out and returns as positive zero.
      if (this.x != 0F) {
        _output.Write(2, this.x);
      }
      if (this.y != 0F) {
        _output.Write(3, this.y);
      }
    }
  }
}

/// <summary>
/// Has no fields, so its tag 32 alone carries the meaning.
/// </summary>
public class InvalidateContextAction : BaseAction {
  private bool _rwself;
  
  public InvalidateContextAction() {
  }
  
  public InvalidateContextAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    // Every inner key is skipped because there is nothing to fill.
    if (_rwself) {
      switch (_key) {
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 32) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  /// <summary>
  /// The inner Write call with the flag raised emits no fields, so the output is tag 32 wrapping an
  /// empty sub-message.
  /// </summary>
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(32, this);
      _rwself = false;
    }
  }
}

/// <summary>
/// Camera zoom under tag 29; both floats are written only when non-zero, as in
/// HighlightWorldAction.
/// </summary>
public class ZoomCameraAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(0F)]
  public float seconds = 0F;
  
  [System.ComponentModel.DefaultValueAttribute(0F)]
  public float height = 0F;
  
  public ZoomCameraAction() {
  }
  
  public ZoomCameraAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 2:
        this.seconds = _input.ReadFloat();
        break;
      case 3:
        this.height = _input.ReadFloat();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 29) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(29, this);
      _rwself = false;
    }
    else {
      if (this.seconds != 0F) {
        _output.Write(2, this.seconds);
      }
      if (this.height != 0F) {
        _output.Write(3, this.height);
      }
    }
  }
}

/// <summary>
/// Camera lock under tag 22; the flag is stored only when true.
/// </summary>
public class LockCameraAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(false)]
  public bool locked = false;
  
  public LockCameraAction() {
  }
  
  public LockCameraAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 1:
        this.locked = _input.ReadBool();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 22) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(22, this);
      _rwself = false;
    }
    else if (this.locked) {
      _output.Write(1, this.locked);
    }
  }
}

/// <summary>
/// Mana change under tag 35, with add defaulting to true.
/// </summary>
public class ManaAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(0)]
  public int value = 0;
  
  /// <summary>
  /// Because the initial value is true, the write side stores add only when it is false; a message
  /// without key 2 reads back as true.
  /// </summary>
  [System.ComponentModel.DefaultValueAttribute(true)]
  public bool add = true;
  
  public ManaAction() {
  }
  
  public ManaAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 1:
        // value is read with ReadIntZ and written with WriteZ; the two must stay paired, since
        // reading it with another integer reader would decode a different number.
        this.value = _input.ReadIntZ();
        break;
      case 2:
        this.add = _input.ReadBool();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 35) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(35, this);
      _rwself = false;
    }
    else {
      if (this.value != 0) {
        _output.WriteZ(1, this.value);
      }
      if (!this.add) {
        _output.Write(2, this.add);
      }
    }
  }
}

/// <summary>
/// Dialog opening under tag 25, naming a dialog by enum and optionally an asset and a tutorial
/// slide by id.
/// </summary>
public class OpenDialogAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(DialogChoice.NoDialog)]
  public DialogChoice dialog = DialogChoice.NoDialog;
  
  private UnityAsset _dialogAsset;
  
  [System.ComponentModel.DefaultValueAttribute("")]
  public string dialogAsset_id = string.Empty;
  
  private TutorialSlide _tutorialSlide;
  
  [System.ComponentModel.DefaultValueAttribute("")]
  public string tutorialSlide_id = string.Empty;
  
  [JsonFx.Json.JsonIgnoreAttribute]
  public UnityAsset dialogAsset {
    get {
      if (this._IsPropertyDirty(_dialogAsset, dialogAsset_id)) {
        _dialogAsset = GetDb<GameConfig>().GetUnityAssetById(dialogAsset_id);
      }
      return _dialogAsset;
    }
  }
  
  [JsonFx.Json.JsonIgnoreAttribute]
  public TutorialSlide tutorialSlide {
    get {
      if (this._IsPropertyDirty(_tutorialSlide, tutorialSlide_id)) {
        _tutorialSlide = GetDb<GameConfig>().GetTutorialSlideById(tutorialSlide_id);
      }
      return _tutorialSlide;
    }
  }
  
  public OpenDialogAction() {
  }
  
  public OpenDialogAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 1:
        // The enum is stored as its unsigned integer value; a cast in C# does not check the
        // number, so a value outside DialogChoice still loads as an unnamed enum value.
        this.dialog = ((DialogChoice)(_input.ReadUint()));
        break;
      case 2:
        this.dialogAsset_id = _input.ReadString();
        break;
      case 3:
        this.tutorialSlide_id = _input.ReadString();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 25) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(25, this);
      _rwself = false;
    }
    else {
      // NoDialog is the initial value and is left out, so a message without key 1 reads back as
      // NoDialog.
      if (this.dialog != DialogChoice.NoDialog) {
        _output.Write(1, ((uint)(this.dialog)));
      }
      if (!string.IsNullOrEmpty(this.dialogAsset_id)) {
        _output.Write(2, this.dialogAsset_id);
      }
      if (!string.IsNullOrEmpty(this.tutorialSlide_id)) {
        _output.Write(3, this.tutorialSlide_id);
      }
    }
  }
}

/// <summary>
/// Camera pan under tag 21 toward either coordinates or an entity selector, with duration and zoom
/// height.
/// </summary>
public class PanCameraAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(0F)]
  public float x = 0F;
  
  [System.ComponentModel.DefaultValueAttribute(0F)]
  public float y = 0F;
  
  [System.ComponentModel.DefaultValueAttribute(null)]
  public EntitySelector selector = null;
  
  [System.ComponentModel.DefaultValueAttribute(0F)]
  public float seconds = 0F;
  
  [System.ComponentModel.DefaultValueAttribute(0F)]
  public float zoomHeight = 0F;
  
  public PanCameraAction() {
  }
  
  public PanCameraAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 2:
        this.x = _input.ReadFloat();
        break;
      case 3:
        this.y = _input.ReadFloat();
        break;
      case 4:
        // The selector is read as a nested message of the fixed type EntitySelector, not through a
        // type-choosing factory.
        this.selector = ((EntitySelector)(_input.ReadObject(typeof(EntitySelector))));
        break;
      case 5:
        this.seconds = _input.ReadFloat();
        break;
      case 6:
        this.zoomHeight = _input.ReadFloat();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 21) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(21, this);
      _rwself = false;
    }
    else {
      if (this.x != 0F) {
        _output.Write(2, this.x);
      }
      if (this.y != 0F) {
        _output.Write(3, this.y);
      }
      // A null selector is left out and reads back as null, matching its DefaultValue attribute.
      if (this.selector != null) {
        _output.Write(4, this.selector);
      }
      if (this.seconds != 0F) {
        _output.Write(5, this.seconds);
      }
      if (this.zoomHeight != 0F) {
        _output.Write(6, this.zoomHeight);
      }
    }
  }
}

/// <summary>
/// Building highlight under tag 11 whose only field is a nested BuildingSelector.
/// </summary>
public class HighlightBuildingAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(null)]
  public BuildingSelector selector = null;
  
  public HighlightBuildingAction() {
  }
  
  public HighlightBuildingAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 1:
        this.selector = ((BuildingSelector)(_input.ReadObject(typeof(BuildingSelector))));
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 11) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(11, this);
      _rwself = false;
    }
    else if (this.selector != null) {
      _output.Write(1, this.selector);
    }
  }
}

/// <summary>
/// Tutorial gift claim under tag 57, the highest tag ReadAndCreate knows.
/// </summary>
public class ClaimTutorialGiftAction : BaseAction {
  private bool _rwself;
  
  private TutorialGift _gift;
  
  [System.ComponentModel.DefaultValueAttribute("")]
  public string gift_id = string.Empty;
  
  [System.ComponentModel.DefaultValueAttribute(false)]
  public bool showDialog = false;
  
  [JsonFx.Json.JsonIgnoreAttribute]
  public TutorialGift gift {
    get {
      // Resolved through GameConfig.GetTutorialGiftById and cached in _gift until _IsPropertyDirty
      // reports gift_id changed.
      if (this._IsPropertyDirty(_gift, gift_id)) {
        _gift = GetDb<GameConfig>().GetTutorialGiftById(gift_id);
      }
      return _gift;
    }
  }
  
  public ClaimTutorialGiftAction() {
  }
  
  public ClaimTutorialGiftAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 1:
        this.gift_id = _input.ReadString();
        break;
      case 2:
        this.showDialog = _input.ReadBool();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 57) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(57, this);
      _rwself = false;
    }
    else {
      if (!string.IsNullOrEmpty(this.gift_id)) {
        _output.Write(1, this.gift_id);
      }
      if (this.showDialog) {
        _output.Write(2, this.showDialog);
      }
    }
  }
}

/// <summary>
/// Dialog closing under tag 36, naming the dialog as a plain string that no property resolves.
/// </summary>
public class CloseDialogAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute("")]
  public string dialog = string.Empty;
  
  [System.ComponentModel.DefaultValueAttribute(false)]
  public bool allDialogs = false;
  
  public CloseDialogAction() {
  }
  
  public CloseDialogAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 1:
        this.dialog = _input.ReadString();
        break;
      case 2:
        this.allDialogs = _input.ReadBool();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 36) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(36, this);
      _rwself = false;
    }
    else {
      if (!string.IsNullOrEmpty(this.dialog)) {
        _output.Write(1, this.dialog);
      }
      if (this.allDialogs) {
        _output.Write(2, this.allDialogs);
      }
    }
  }
}

/// <summary>
/// Drag demonstration under tag 40 between two drag points, drawn with a sprite resolved from
/// sprite_id.
/// </summary>
public class DemonstrateDragAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(null)]
  public DragPoint start = null;
  
  [System.ComponentModel.DefaultValueAttribute(null)]
  public DragPoint finish = null;
  
  private ScalingSprite _sprite;
  
  [System.ComponentModel.DefaultValueAttribute("")]
  public string sprite_id = string.Empty;
  
  [JsonFx.Json.JsonIgnoreAttribute]
  public ScalingSprite sprite {
    get {
      if (this._IsPropertyDirty(_sprite, sprite_id)) {
        _sprite = GetDb<GameConfig>().GetScalingSpriteById(sprite_id);
      }
      return _sprite;
    }
  }
  
  public DemonstrateDragAction() {
  }
  
  public DemonstrateDragAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 1:
        // Drag points are built through DragPoint.ReadAndCreate instead of ReadObject with a fixed
        // type, so the instance comes from that factory.
        this.start = DragPoint.ReadAndCreate(_input);
        break;
      case 2:
        this.finish = DragPoint.ReadAndCreate(_input);
        break;
      case 3:
        this.sprite_id = _input.ReadString();
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 40) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(40, this);
      _rwself = false;
    }
    else {
      if (this.start != null) {
        _output.Write(1, this.start);
      }
      if (this.finish != null) {
        _output.Write(2, this.finish);
      }
      if (!string.IsNullOrEmpty(this.sprite_id)) {
        _output.Write(3, this.sprite_id);
      }
    }
  }
}

/// <summary>
/// Dialogue under tag 54 holding a nested script; its single field uses inner key 8.
/// </summary>
public class DialogueAction : BaseAction {
  private bool _rwself;
  
  [System.ComponentModel.DefaultValueAttribute(null)]
  public DialogScript dialogueScript = null;
  
  public DialogueAction() {
  }
  
  public DialogueAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 8:
        this.dialogueScript = ((DialogScript)(_input.ReadObject(typeof(DialogScript))));
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 54) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(54, this);
      _rwself = false;
    }
    else if (this.dialogueScript != null) {
      _output.Write(8, this.dialogueScript);
    }
  }
}

/// <summary>
/// Battle ending under tag 47 with a three-way outcome field.
/// </summary>
public class EndBattleAction : BaseAction {
  private bool _rwself;
  
  /// <summary>
  /// The initial value is True, not the enum's first member, so the wire format treats True as the
  /// value that needs no bytes.
  /// </summary>
  [System.ComponentModel.DefaultValueAttribute(BooleanOrDontCare.True)]
  public BooleanOrDontCare attackerWon = BooleanOrDontCare.True;
  
  public EndBattleAction() {
  }
  
  public EndBattleAction(Raksha::RakshaRoot root) : 
      base(root) {
  }
  
  protected override void ReadKey(int _key, Raksha::ProtoInput _input) {
    if (_rwself) {
      switch (_key) {
      case 1:
        this.attackerWon = ((BooleanOrDontCare)(_input.ReadUint()));
        break;
      default:
        _input.Skip();
        break;
      }
    }
    else if (_key == 47) {
      _rwself = true;
      _input.ReadObject(this);
      _rwself = false;
    }
    else {
      base.ReadKey(_key, _input);
    }
  }
  
  public override void Write(Raksha::ProtoOutput _output) {
    if (!_rwself) {
      base.Write(_output);
      _rwself = true;
      _output.Write(47, this);
      _rwself = false;
    }
    else if (this.attackerWon != BooleanOrDontCare.True) {
      _output.Write(1, ((uint)(this.attackerWon)));
    }
  }
}
}
