/*
 * Holds a ClientContext as a requirement. Base fields are written first, then the context as key 1
 * inside a nested message under key 11. On reading, ReadKey rebuilds the context through
 * ClientContext.ReadAndCreate.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class ContextRequirement : RequirementTemplate
  {

    [DefaultValue(null)]
    public ClientContext context = null;

    public ContextRequirement() : base()
    {
    }

    public ContextRequirement(RakshaRoot root) : base(root)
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
            context = ClientContext.ReadAndCreate(_input);
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 11)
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
	_output.Write(11U, this);
	_rwself = false;
      }
      else
      {
        // A null context writes nothing under key 1; the nested message under key 11 is still
        // emitted, just empty.
        if(this.context != null)
        {
          _output.Write(1U, context);
        }
      }
    }
  }
}
