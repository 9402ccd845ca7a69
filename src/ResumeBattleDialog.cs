/*
 * Waits until the session context is valid, then runs the configured resume actions once and
 * closes when they end. Show itself opens a generic BasicDialog with the resume text.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class ResumeBattleDialog : BaseDialog
{
	private static BaseAction[] PromptActions
	{
		get { return Config.UIConfig.resumeBattleActions; }
	}

	private ActionSequence actionSequence;
	private bool started = false;

	public static BaseDialog Show()
	{
		return BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
		{
			Title = Lang.Tran("resumebattle-title", "Resume Battle"),
			Headline = Lang.Tran("resumebattle-headline", "Battle interrupted!"),
			Body = Lang.Tran("resumebattle-desc", "Your battle was interrupted, but do not fear, it shall resume!")
		});
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void ApplyContext()
	{
	}

	protected override void Update()
	{
		base.Update();
		// The started flag keeps the action sequence from being run more than once.
		if (!started && Session.Instance.Context.IsContextValid())
		{
			if (PromptActions.Length > 0)
			{
				actionSequence = Session.Instance.Actions.Run(PromptActions);
			}
			started = true;
		}
	}

	private void LateUpdate()
	{
		if (started)
		{
			// With no actions configured the sequence stays null, so the dialog closes on the
			// first LateUpdate after starting.
			if (actionSequence == null || actionSequence.Ended)
			{
				Close();
			}
		}
	}
}
