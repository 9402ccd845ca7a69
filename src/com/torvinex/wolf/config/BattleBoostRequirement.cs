/*
 * A requirement with no fields of its own. Write emits the base fields and then an empty nested
 * message under key 30, and ReadKey skips every key found inside that message.
 */
using raksha;

namespace com.torvinex.wolf.config {
  public class BattleBoostRequirement : RequirementTemplate
  {

    public BattleBoostRequirement() : base()
    {
    }

    public BattleBoostRequirement(RakshaRoot root) : base(root)
    {
    }

    bool _rwself = false;
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if(_rwself)
      {
        switch(_key)
        {
          // There are no own keys here, so anything inside the nested message is skipped rather
          // than stored.
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 30)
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
	_output.Write(30U, this);
	_rwself = false;
      }
    }
  }
}
