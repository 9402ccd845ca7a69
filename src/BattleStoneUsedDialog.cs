/*
 * Shows the player's stone count while an animation plays. On a "spend" event it displays one
 * fewer stone and forwards the event to listeners. End runs when the clip reaches EndTime, when
 * the animation stops, or on an "ended" event, and it fires Finished at most once.
 */
using System;
using UnityEngine;

public class BattleStoneUsedDialog : BaseDialog
{
	[SerializeField] private UILabel stonesLabel = null;

	public Action<string> AnimationEventTriggered;
	public Action Finished;
	public bool HasFinished { get; private set; }
	public Animation Animation;
	public float EndTime = 1.2f;

	public override bool PlaySounds
	{
		get { return false; }
	}

	protected override void Start()
	{
		base.Start();
		PopulateUtil.Populate(this.stonesLabel, "x" + this.GetStones());
	}

	protected override void Update()
	{
		base.Update();

		// Once HasFinished is set, this check stops further End calls.
		if (Animation != null && !HasFinished)
		{
			if (Animation.isPlaying)
			{
				if (Animation[Animation.clip.name].time >= EndTime)
				{
					this.End();
				}
			}
			else
			{
				this.End();
			}
		}
	}

	public void OnAnimationEvent(string eventName)
	{
		if (eventName == "ended")
		{
			this.End();
		}
		else if (eventName == "spend")
		{
			// Displays the count minus one, never going below zero.
			PopulateUtil.Populate(this.stonesLabel, "x" + Mathf.Max(0, this.GetStones() - 1));
			if (this.AnimationEventTriggered != null)
			{
				this.AnimationEventTriggered(eventName);
			}
		}
	}

	private void End()
	{
		if (!this.HasFinished)
		{
			this.HasFinished = true;
			if (this.Finished != null)
			{
				this.Finished();
				// Clearing the callback stops it from firing again.
				this.Finished = null;
			}
		}
	}

	private int GetStones()
	{
		return Session.Instance.Profile.Resources.Get(com.torvinex.wolf.config.ResourceType.Stones);
	}

	public override void CloseFromEscKey()
	{
		// Disable closing via back/esc
	}

	public static BattleStoneUsedDialog Show()
	{
		return null;
	}
}
