/*
 * Maps action types to handlers and starts ActionSequences over action arrays. The Action<T>
 * overload wraps a plain callback that runs and then advances the sequence at once. The
 * ActionSequence overload stores a handler that decides for itself when to call Next. Registering
 * the same type again replaces the earlier handler.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class BaseActionsRunner
{
    private Dictionary<Type, System.Action<ActionSequence>> typeToCallback = new System.Collections.Generic.Dictionary<System.Type, System.Action<ActionSequence>>();
    
    public void Register<T>(System.Action<T> callback) where T : BaseAction
    {
      System.Action<ActionSequence> handler = delegate(ActionSequence sequence)
      {
        // The cast fails only if the current action is not a T; the error path then logs and does
        // not advance.
        var action = sequence.Current as T;
        if (action != null)
        {
          Logger.InfoCh("actions", "Run action " + action);
          callback(action);
          // Advancing right after the callback means a run of plain callbacks completes within one
          // Run call, each Next nested inside the previous one.
          sequence.Next();
        }
        else
        {
          Logger.ErrorCh("actions", ErrorCodes.Actions, "Action run sequence out of sync... Not expecting: " + action + " from handler: " + typeof(T));
        }
      };

      typeToCallback[typeof (T)] = handler;
    }

    public void Register<T>(System.Action<ActionSequence> handler) where T : BaseAction
    {
      typeToCallback[typeof (T)] = handler;
    }

    public ActionSequence Run(BaseAction[] actions)
    {
      if (actions != null)
      {
        // The first action starts immediately; a null array gives null instead of a sequence.
        var sequence = new ActionSequence(this, ArrayUtils.GetEnumeratorT(actions));
        sequence.Next();

        return sequence;
      }

      return null;
    }

    public System.Action<ActionSequence> GetHandler(Type t)
    {
      System.Action<ActionSequence> callback = null;
      // Returns null for an unregistered type, which ActionSequence logs as an error.
      typeToCallback.TryGetValue(t, out callback);
      return callback;
    }
}
