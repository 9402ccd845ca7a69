/*
 * Wraps a Resource as a requirement. After the base fields, the Resource goes as key 1 inside a
 * nested message under key 5, so the Resource's own keys sit one level deeper.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class ResourceRequirement : RequirementTemplate
  {

    [DefaultValue(null)]
    public Resource resource = null;

    public ResourceRequirement() : base()
    {
    }

    public ResourceRequirement(RakshaRoot root) : base(root)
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
            resource = (Resource) _input.ReadObject(typeof(Resource));
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 5)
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
	_output.Write(5U, this);
	_rwself = false;
      }
      else
      {
        // A null resource writes nothing and reads back as the initial null.
        if(this.resource != null)
        {
          _output.Write(1U, resource);
        }
      }
    }
  }
}
