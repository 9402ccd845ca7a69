/*
 * Steps through a sequence of actions one at a time. For each action it finds the runner's handler
 * for the action's exact runtime type and calls it with this sequence. Handlers call Next
 * themselves to advance. A null action or a missing handler leaves the sequence where it is
 * without setting Ended.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class ActionSequence
{
  private BaseActionsRunner runner;
  private IEnumerator<BaseAction> sequence;

  public ActionSequence(BaseActionsRunner runner, IEnumerator<BaseAction> sequence)
  {
    this.runner = runner;
    this.sequence = sequence;
  }

  /// <summary>
  /// Set only when the enumerator has no more actions.
  /// </summary>
  public bool Ended { get; private set; }

  public BaseAction Current
  {
    get { return sequence.Current; }
  }

  public void Next()
  {
    if (sequence.MoveNext())
    {
      var action = sequence.Current;
      if (action != null)
      {
        // The dictionary lookup uses the exact type, so a handler registered for a base action
        // type does not match a subclass.
        var runFunc = runner.GetHandler(action.GetType());
        if (runFunc != null)
        {
          runFunc(this);
        }
        else
        {
          Logger.ErrorCh("actions", ErrorCodes.Actions, "Failed to find action runner for ", action);
        }
      }
    }
    else
    {
      Ended = true;
    }
  }
}
