/*
 * Holds a DevicePlatform value as a requirement. After the base fields, the platform is written as
 * an unsigned number under key 1 inside a nested message under key 42.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class DevicePlatformRequirement : RequirementTemplate
  {

    [DefaultValue(DevicePlatform.UnknownPlatform)]
    public DevicePlatform Platform = DevicePlatform.UnknownPlatform;

    public DevicePlatformRequirement() : base()
    {
    }

    public DevicePlatformRequirement(RakshaRoot root) : base(root)
    {
    }

    bool _rwself = false;
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if(_rwself)
      {
        switch(_key)
        {
          case 1:
            // The number is cast straight to the enum, so a value that has no named member is kept
            // as it is.
            Platform = (DevicePlatform) _input.ReadUint();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 42)
      {
	_rwself = true;
	_input.ReadObject(this);
	_rwself = false;
      }
      else
      {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if(!_rwself)
      {
        base.Write(_output);
	_rwself = true;
	_output.Write(42U, this);
	_rwself = false;
      }
      else
      {
        // UnknownPlatform is the initial value and is not written.
        if(Platform != DevicePlatform.UnknownPlatform)
        {
          _output.Write(1U, (uint) Platform);
        }
      }
    }
  }
}
