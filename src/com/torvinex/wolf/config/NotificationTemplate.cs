/*
 * Config template for a notification, carried as a keyed message. ReadKey assigns each field from
 * its key number, and Write emits the same keys but leaves out default values, so a reader keeps
 * the constructor or initializer values for them. The requirement property turns requirement_id
 * into a RequirementTemplate through GameConfig and caches it. Nested NotificationAction and
 * EnvironmentString items, and the extension pairs, are read and written as child objects through
 * the same input and output.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class NotificationTemplate : RakshaItem {
    /// <summary>
    /// These defaults are the values Write leaves out, so a field skipped on write reads back as
    /// the value set here.
    /// </summary>
    public NotificationTemplate() {
      type = NotificationGroup.NotificationGroupUnknown;
      scheduleMinutes = 0F;
      scheduleTime = 0L;
      defaultAction = null;
      preference = NotificationPref.NotificationPrefUnknown;
    }
    public NotificationTemplate(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue(NotificationGroup.NotificationGroupUnknown)]
    public NotificationGroup type;
    [JsonIgnore]
    public RequirementTemplate requirement {
      get {
        // The RequirementTemplate is looked up again only when _IsPropertyDirty returns true for
        // _requirement and requirement_id; otherwise the cache is returned.
        if (_IsPropertyDirty(_requirement, requirement_id)) {
          _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
        }
        return _requirement;
      }
    }
    private RequirementTemplate _requirement;
    
    [DefaultValue("")]
    [JsonName("requirement")]
    public string requirement_id = string.Empty;
    
    [DefaultValue(0F)]
    public float scheduleMinutes;
    
    [DefaultValue(0L)]
    public long scheduleTime;
    
    [DefaultValue(null)]
    public NotificationAction defaultAction;
    
    [DefaultValue(NotificationPref.NotificationPrefUnknown)]
    public NotificationPref preference;
    
    [DefaultValue("")]
    public string id = string.Empty;
    
    [DefaultValue("")]
    public string title = string.Empty;
    
    [DefaultValue("")]
    public string subtitle = string.Empty;
    
    [DefaultValue("")]
    public string tickerText = string.Empty;
    
    [DefaultValue("")]
    public string imageDefunctFrampt = string.Empty;
    
    [DefaultValue("")]
    public string bigImage = string.Empty;
    
    [DefaultValue("")]
    public string bigTitle = string.Empty;
    
    [DefaultValue("")]
    public string bigLargeIcon = string.Empty;
    
    public NotificationAction[] actions = new NotificationAction[0];
    
    [DefaultValue("")]
    public string iosText = string.Empty;
    
    public EnvironmentString[] image = new EnvironmentString[0];
    
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      id = (string)_input.ReadString();
      break;
      case 2:
      // The group is read as an unsigned number and cast to the enum; a number with no named
      // member is kept as it is, because a C# enum cast does not check the value.
      type = (NotificationGroup)_input.ReadUint();
      break;
      case 3:
      title = (string)_input.ReadString();
      break;
      case 4:
      subtitle = (string)_input.ReadString();
      break;
      case 5:
      tickerText = (string)_input.ReadString();
      break;
      case 6:
      imageDefunctFrampt = (string)_input.ReadString();
      break;
      case 7:
      bigImage = (string)_input.ReadString();
      break;
      case 8:
      bigTitle = (string)_input.ReadString();
      break;
      case 9:
      bigLargeIcon = (string)_input.ReadString();
      break;
      case 10:
      actions = (NotificationAction[])_input.ReadObjects(typeof(NotificationAction));
      break;
      case 12:
      requirement_id = (string)_input.ReadString();
      break;
      case 13:
      scheduleMinutes = (float)_input.ReadFloat();
      break;
      case 14:
      // Read with ReadLongZ to match the WriteZ used for key 14 in Write; changing only one side
      // would misread the stored value.
      scheduleTime = (long)_input.ReadLongZ();
      break;
      case 15:
      iosText = (string)_input.ReadString();
      break;
      case 16:
      // defaultAction is a single nested object, unlike actions under key 10, which holds a list
      // of the same type.
      defaultAction = (NotificationAction)_input.ReadObject(typeof(NotificationAction));
      break;
      case 17:
      preference = (NotificationPref)_input.ReadUint();
      break;
      case 18:
      image = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString));
      break;
      case 99:
      extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if (!String.IsNullOrEmpty(id)) {
      _output.Write(1, (string)id);
      }
      // A group of NotificationGroupUnknown is not written, and a reader then keeps the
      // NotificationGroupUnknown the constructor sets; preference under key 17 follows the same
      // rule.
      if (type != NotificationGroup.NotificationGroupUnknown) {
      _output.Write(2, (uint)type);
      }
      // title, subtitle, tickerText, bigTitle and iosText are compared with string.Empty only, so
      // only the exact empty string is left out; the other strings use String.IsNullOrEmpty.
      if (title != string.Empty) {
      _output.Write(3, (string)title);
      }
      if (subtitle != string.Empty) {
      _output.Write(4, (string)subtitle);
      }
      if (tickerText != string.Empty) {
      _output.Write(5, (string)tickerText);
      }
      if (!String.IsNullOrEmpty(imageDefunctFrampt)) {
      _output.Write(6, (string)imageDefunctFrampt);
      }
      if (!String.IsNullOrEmpty(bigImage)) {
      _output.Write(7, (string)bigImage);
      }
      if (bigTitle != string.Empty) {
      _output.Write(8, (string)bigTitle);
      }
      if (!String.IsNullOrEmpty(bigLargeIcon)) {
      _output.Write(9, (string)bigLargeIcon);
      }
      // Arrays are left out only when null; an empty array is still passed to the output.
      if (actions != null) {
      _output.Write(10, (ProtoItem[])actions);
      }
      if (!String.IsNullOrEmpty(requirement_id)) {
      _output.Write(12, (string)requirement_id);
      }
      if (scheduleMinutes != 0F) {
      _output.Write(13, (float)scheduleMinutes);
      }
      if (scheduleTime != 0L) {
      // WriteZ pairs with ReadLongZ for key 14, and a scheduleTime of 0 is not written at all.
      _output.WriteZ(14, (long)scheduleTime);
      }
      if (iosText != string.Empty) {
      _output.Write(15, (string)iosText);
      }
      if (defaultAction != null) {
      _output.Write(16, (ProtoItem)defaultAction);
      }
      if (preference != NotificationPref.NotificationPrefUnknown) {
      _output.Write(17, (uint)preference);
      }
      if (image != null) {
      _output.Write(18, (ProtoItem[])image);
      }
      if (extensions != null) {
      _output.Write(99, (ProtoItem[])extensions);
      }
    }
  }
}
