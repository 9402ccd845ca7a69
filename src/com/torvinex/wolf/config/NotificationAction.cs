/*
 * Config action for a notification: text, an image name and a list of named parameters under keys
 * 2, 3 and 4 of the keyed message; ReadKey skips every other key, key 1 included.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class NotificationAction : RakshaItem {
    public NotificationAction() {
    }
    public NotificationAction(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue("")]
    public string text = string.Empty;
    
    [DefaultValue("")]
    public string image = string.Empty;
    
    public NotificationParameter[] parameters = new NotificationParameter[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 2:
      text = (string)_input.ReadString();
      break;
      case 3:
      image = (string)_input.ReadString();
      break;
      case 4:
      parameters = (NotificationParameter[])_input.ReadObjects(typeof(NotificationParameter));
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Null or empty strings are not written, so on read they keep their string.Empty
      // initializers; a null parameters array is left out, while an empty one is still passed to
      // the output.
      if (!String.IsNullOrEmpty(text)) {
      _output.Write(2, (string)text);
      }
      if (!String.IsNullOrEmpty(image)) {
      _output.Write(3, (string)image);
      }
      if (parameters != null) {
      _output.Write(4, (ProtoItem[])parameters);
      }
    }
  }
}
