/*
 * Name and value string pair used inside NotificationAction, stored under keys 2 and 3; any other
 * key is skipped on read.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class NotificationParameter : RakshaItem {
    public NotificationParameter() {
    }
    public NotificationParameter(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue("")]
    public string name = string.Empty;
    
    [DefaultValue("")]
    public string value = string.Empty;
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 2:
      name = (string)_input.ReadString();
      break;
      case 3:
      value = (string)_input.ReadString();
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Each string is written only when it is neither null nor empty, so a missing key reads back
      // as string.Empty from the initializer.
      if (!String.IsNullOrEmpty(name)) {
      _output.Write(2, (string)name);
      }
      if (!String.IsNullOrEmpty(value)) {
      _output.Write(3, (string)value);
      }
    }
  }
}
