/*
 * Holds a quest id and a QuestStates value as a requirement, and looks up the id in GameConfig to
 * get a QuestTemplate when quest is read. After the base fields, the id (key 1) and the state (key
 * 2) go into a nested message under key 29.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class QuestStateRequirement : RequirementTemplate
  {

    [DefaultValue("")]
    public string quest_id = string.Empty;
    QuestTemplate _quest;
    [JsonIgnore]
    public QuestTemplate quest {
      get {
        // The lookup runs again whenever _IsPropertyDirty reports the cached quest out of step
        // with quest_id.
        if(_IsPropertyDirty(_quest, quest_id))
        {
          _quest = GetDb<GameConfig>().GetQuestById(quest_id);
        }
        return _quest;
      }
    }
    [DefaultValue(QuestStates.Hidden)]
    public QuestStates state = QuestStates.Hidden;

    public QuestStateRequirement() : base()
    {
    }

    public QuestStateRequirement(RakshaRoot root) : base(root)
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
            quest_id = _input.ReadString();
            break;
          case 2:
            state = (QuestStates) _input.ReadUint();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 29)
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
	_output.Write(29U, this);
	_rwself = false;
      }
      else
      {
        if(!string.IsNullOrEmpty(quest_id))
        {
          _output.Write(1U, quest_id);
        }
        // Hidden is the initial value and is not written, so a message without key 2 leaves state
        // at Hidden.
        if(state != QuestStates.Hidden)
        {
          _output.Write(2U, (uint) state);
        }
      }
    }
  }
}
