/*
 * Keeps an ordered stack of ClientContext values whose last entry is the current context, and
 * reevaluates the configured action groups against it. Pushing a context, or removing the top one,
 * starts a two-step countdown. Update advances that countdown only while the transition is not
 * fading in or faded in. When it reaches zero, ReevaluateContext asks the ActionGroupDecider for
 * matching items, runs their actions through the session's ActionsRunner and raises Evaluated. A
 * config change drops the decider so it is rebuilt from the new action groups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using comms;
using System.Linq;
using com.torvinex.profiler;

public class SessionClientContext : ISessionManaged
{
	public event Action PreEvaluate;
	public event Action<List<BaseAction>> Evaluated;
	public event Action<ClientContext> OnNewContext;
	public event Action OnNewContextNoArg;
	
	/// <summary>
	/// Null when the stack is empty.
	/// </summary>
	public ClientContext Context { get { return ContextStack.LastOrDefault(); } }

	public DateTime lastInvalidatedAt { get; private set; }

	private ActionGroupDecider decider;
	private int invalidateCountdown = 0;
	private Session session;

	public SessionClientContext()
	{
		// The constructor subscribes to config changes, and Dispose removes that handler.
		Config.GameHandle.ConfigChanged += HandleNewConfig;
	}

	public void SetSession(Session session)
	{
		this.session = session;
	}

	private readonly List<ClientContext> ContextStack = new List<ClientContext>();

	public void PushContext(ClientContext context)
	{
		// Remove then Add moves an existing context to the top instead of duplicating it. Every
		// push invalidates and raises the new-context events, even when the context was already on
		// top.
		ContextStack.Remove(context);
		ContextStack.Add(context);

		Logger.InfoCh("actions", "PushContext: " + Context);

		InvalidateContext();
		TriggerNewContext();
	}

	void TriggerNewContext()
	{
		if (OnNewContext != null)
			OnNewContext(Context);

		if (OnNewContextNoArg != null)
			OnNewContextNoArg();
	}

	public void RemoveContext(ClientContext context)
	{
		var index = ContextStack.IndexOf(context);
		if(index != -1)
		{
			ContextStack.RemoveAt(index);
			// Only removing the top entry changes the current context. For example, with [A, B,
			// C], removing C at index 2 leaves a count of 2, so the context is reevaluated for B.
			// Removing B at index 1 also leaves a count of 2, which does not match, so nothing is
			// raised.
			if(ContextStack.Count == index)
			{
				InvalidateContext();
				TriggerNewContext();
			}

		}
	}

	public void HandleNewConfig()
	{
		decider = null;
	}

	public void InvalidateContext()
	{
		// The first eligible Update lowers the count to 1 and the second lowers it to 0 and
		// reevaluates. Invalidating again during the countdown restarts it at 2.
		invalidateCountdown = 2;
		lastInvalidatedAt = ServerTime.Instance.GetCurrentTime();
	}

	public void Update()
	{
		if (invalidateCountdown > 0 && Transition.State != TranstionState.FadingIn && Transition.State != TranstionState.FadedIn)
		{
			invalidateCountdown--;
			if (invalidateCountdown == 0)
			{
				ReevaluateContext();
			}
		}
	}

	public bool IsContextValid()
	{
		return invalidateCountdown == 0;
	}

	/// <summary>
	/// Returned when the decider reports actions but the callback produced no sequence.
	/// </summary>
	private ActionSequence LastSequence;

	public ActionSequence ReevaluateContext()
	{
		Logger.InfoCh("actions", "ReevaluateContext: " + Context);
		LoadTimeProfiler.StartDebugRecord("tutorial-evaluate", false);

		if (decider == null)
			decider = new ActionGroupDecider(Config.Shared.actionGroups);

		if (PreEvaluate != null)
		{
			PreEvaluate();
		}
		ActionSequence sequence = null;
		var haveActions = false;
		// Without a profile and a world, haveActions stays false and the decider's last actions
		// are cleared below.
		if (session.Profile != null && session.Profile.World != null)
		{
			var activeTutorialGroup = (uint)session.Profile.Info.TutorialGroup;

			RequirementContext requirementContext = Session.Instance.RequirementContext;
			// For each chosen item, the callback logs its requirement ids and sends an analytics
			// event with the group id and the item's position in the group. It then runs the
			// item's actions, so if several items fire, sequence ends up holding the last one run.
			haveActions = decider.Decide(activeTutorialGroup, requirementContext, (actionItem, group) =>
				{
					//tell the action group logger that we have decided & what actions we are given
					var requirementId = actionItem.requirement == null ? string.Empty : actionItem.requirement.id;

					if(actionItem.requirementList != null && actionItem.requirementList.Count() > 0)
					{
						requirementId += "," + string.Join(",", actionItem.requirementList.Select(r => r.id).ToArray());
					}
					Logger.InfoCh("actions", "Run actions (with requirement: "+requirementId+")");
					string eventName = "tutorialgroup.action";
					Dictionary<string, string> eventParameters = new Dictionary<string, string>();
					eventParameters.Add("ig_item_group", group.id);
					eventParameters.Add("ig_item", Array.IndexOf(group.actionItems, actionItem).ToString());

					Analytics.TrackEvent(eventName, eventParameters);

					sequence = session.Actions.Run(actionItem.actions);
				});
		}
		if(!haveActions)
		{
			decider.ClearLastActions();
			LastSequence = null;
		} else
		{
			if(sequence == null)
			{
				Logger.DebugCh("actions", "Have actions, no sequence. Using previous one. TREX-2916");
				sequence = LastSequence;
			} else
			{
				LastSequence = sequence;
			}
		}

		if (Evaluated != null)
		{
			// Subscribers get a new list copied from the decider's last actions, or null if there
			// are none.
			Evaluated(decider.LastActions == null ? null : decider.LastActions.ToList());
		}


		LoadTimeProfiler.EndDebugRecord("tutorial-evaluate", false);

		return sequence;
	}

	public void Dispose()
	{
		Config.GameHandle.ConfigChanged -= HandleNewConfig;
	}

	public bool Contains(System.Predicate<ClientContext> predicate)
	{
		return ContextStack.Exists(predicate);
	}

	public string GetContextTrackingString()
	{
		return GetContextTrackingString(Context);
	}

	/// <summary>
	/// Builds the type name plus suffixes for the known context kinds. For example, a
	/// MyCanvasContext in edit mode with selected set gives "MyCanvasContext_edit_selected". With
	/// no context but an active transition, it returns the transition's tracking name, an
	/// underscore and its state. Otherwise it returns "unknown".
	/// </summary>
	public static string GetContextTrackingString(ClientContext Context)
	{
		string ContextString = "unknown";
		if(Context != null)
    {
      ContextString = Context.GetType().Name;

      if (Context is PreWorldLoadContext)
      {
        var preWorldLoadContext = (PreWorldLoadContext)Context;
        ContextString += "_" + preWorldLoadContext.worldType;
      }
      else if (Context is MyCanvasContext)
      {
        var myCanvasContext = (MyCanvasContext)Context;
        if (myCanvasContext.editMode)
        {
          ContextString += "_edit";
        }
        if (myCanvasContext.selected != BooleanOrDontCare.DontCare)
        {
          ContextString += "_selected";
        }
        if (myCanvasContext.buildingSelectedTest != null && !string.IsNullOrEmpty(myCanvasContext.buildingSelectedTest.upgradePath_id))
        {
          ContextString += "_b_" + myCanvasContext.buildingSelectedTest.upgradePath_id;
        }
      }
      else if (Context is InShopContext)
      {
        var inShopContext = (InShopContext)Context;
        if (!String.IsNullOrEmpty(inShopContext.inShopCategory_id))
        {
          ContextString += "_" + inShopContext.inShopCategory_id;
        }
      }
      else if (Context is InBattleContext)
      {
        var inBattleContect = (InBattleContext)Context;
        ContextString += "_" + inBattleContect.inBattleStage;
      }
      else if (Context is DialogTypeContext)
      {
        var dialogTypeContext = (DialogTypeContext)Context;
        ContextString += "_" + dialogTypeContext.dialogClass;
 	    if (!String.IsNullOrEmpty(dialogTypeContext.content))
        {
          ContextString += "_" + dialogTypeContext.content;
        }
      }
    }

		// no context. special case transition in action.
		else if (Transition.IsTransitionActive())
		{
		  ContextString = Transition.TransitionTrackingName () + "_" + Transition.State;
		}
		return ContextString;
	}
}
