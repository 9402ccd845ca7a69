/*
 * Holds three deferred callback queues, for the canvas HUD, for non-battle moments and for player
 * XP. Callers fill them with a priority and an optional id, and the pop methods drain them one
 * callback per call. A pop runs a callback only when its queue is non-empty, no dialog is in the
 * way and the session's scenes are not travelling or transitioning. The XP queue also waits until
 * no prompt is open. Each pop returns true only when it ran a callback.
 */
using System;
using UnityEngine;

public class SessionCallbackQueues
{
	private readonly CallbackQueue<Action<CanvasHud>> canvasCallbackQueue = new CallbackQueue<Action<CanvasHud>>();
	private readonly CallbackQueue<Action> nonBattleCallbackQueue = new CallbackQueue<Action>();
	private readonly CallbackQueue<Action> playerXPCallbackQueue = new CallbackQueue<Action>();

	public enum CanvasPriority
	{
		Standard = 0,
	}

	public enum NonBattlePriority
	{
		Reward = -1,
		Standard = 0, //this is the "don't care, just some standard test"
		HeavyDialog= 1,
	}

	public void QueueCanvas(Action<CanvasHud> callback, string id = null, SessionCallbackQueues.CanvasPriority priority = SessionCallbackQueues.CanvasPriority.Standard)
	{
		canvasCallbackQueue.Enqueue(callback, (int)priority, id);
	}

	/// <summary>
	/// Enqueues exactly like QueueCanvas, except that the id is required.
	/// </summary>
	public void QueueCanvasUnique(Action<CanvasHud> callback, string id, SessionCallbackQueues.CanvasPriority priority = SessionCallbackQueues.CanvasPriority.Standard)
	{
		canvasCallbackQueue.Enqueue(callback, (int)priority, id);
	}

	public bool PopCanvasQueue(CanvasHud hud)
	{
		// The canvas queue waits on any dialog, while the other two queues wait only on blocking
		// dialogs.
		if (canvasCallbackQueue.Count > 0 && !RootUI.Instance.HasDialog && !Session.Instance.Scenes.TravellingOrTransitioning)
		{
			var it = canvasCallbackQueue.Dequeue();
			// A dequeued null is consumed and reported as false.
			if (it != null)
			{
				it(hud);
				return true;
			}
		}
		return false;
	}

	public void QueueNonBattle(Action callback, string index = null, SessionCallbackQueues.NonBattlePriority priority = SessionCallbackQueues.NonBattlePriority.Standard)
	{
		nonBattleCallbackQueue.Enqueue(callback, (int)priority, index);
	}

	public bool PopNonBattleQueue()
	{
		if (nonBattleCallbackQueue.Count > 0 && !RootUI.Instance.HasBlockingDialog() && !Session.Instance.Scenes.TravellingOrTransitioning)
		{
			var it = nonBattleCallbackQueue.Dequeue();
			if(it != null)
			{
				it();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reports whether anything is pending, without running a callback or checking the gates.
	/// </summary>
	public bool QueryNonBattleQueue()
	{
		return nonBattleCallbackQueue.Count > 0;
	}

	public void QueuePlayerXP(Action callback)
	{
		// XP callbacks always use priority 0 and no id.
		playerXPCallbackQueue.Enqueue(callback, 0, null);
	}

	public bool PopPlayerXPQueue()
	{
		if (playerXPCallbackQueue.Count > 0 && !RootUI.Instance.HasBlockingDialog() && !Session.Instance.Scenes.TravellingOrTransitioning  && !Session.Instance.Prompts.HasOpenPrompt())
		{
			var it = playerXPCallbackQueue.Dequeue();
			if (it != null)
			{
				it();
				return true;
			}
		}
		return false;
	}
}
