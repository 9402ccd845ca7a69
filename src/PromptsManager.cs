/*
 * Owns the one prompt shown at a time and decides whether a prompt or dialogue action opens a new
 * prompt, refills the current one, or is skipped. Once-only prompts are remembered for this
 * manager's lifetime, and dialogues are remembered by name. Before each context evaluation the
 * prompts are marked invalidated. If neither that evaluation nor any sequence run since produced a
 * prompt, the next Update closes the current prompt when it opts into closing on invalidation.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class PromptsManager : ISessionManaged
{
	private IActionPrompt CurrentPrompt;
	private HashSet<PromptAction> oncePromptsShown = new HashSet<PromptAction>();
	private HashSet<string> dialoguesShown = new HashSet<string>();

	/// <summary>
	/// Set in HandlePreEvaluate and consumed in Update; the two flags together decide whether the
	/// current prompt is closed.
	/// </summary>
	private bool invalidated;
	private bool hadPromptSinceInvalidate;

	public PromptsManager()
	{
		Session.Instance.Context.PreEvaluate += this.HandlePreEvaluate;
		Session.Instance.Context.Evaluated += this.HandleEvaluated;
	}

	private void HandlePreEvaluate()
	{
		Logger.DebugCh("actions", "Pre-evaluate invalidation of prompts");

		this.invalidated = true;
		this.hadPromptSinceInvalidate = false;
	}

	private void HandleEvaluated(List<BaseAction> actions)
	{
		if (actions != null)
		{
			var hadPrompt = actions.Exists(a => a is PromptAction || a is DialogueAction);
			if (hadPrompt)
			{
				Logger.DebugCh("actions", "Evaluate yielded a new prompt - hadPromptSinceInvalidate");
				this.hadPromptSinceInvalidate = true;
			}
		}
	}

	public void RunPromptSequence(ActionSequence sequence)
	{
		var promptAction = ActionPromptOverlay.GetPromptAction(sequence);
		if (promptAction == null)
		{
			Logger.ErrorCh("actions", "RunPromptSequence is not expecting: " + sequence.Current);
			return;
		}

		// A once prompt is recorded before it is shown, and a repeat advances the sequence without
		// showing anything.
		if (promptAction.once && this.oncePromptsShown.Contains(promptAction))
		{
			Logger.InfoCh("actions", "Not showing prompt again as it was already seen in this session.");
			sequence.Next();
			return;
		}

		if (promptAction.once)
		{
			this.oncePromptsShown.Add(promptAction);
		}

		RunSequenceCommon(sequence);
	}

	/// <summary>
	/// Opens the dialog only when no valid prompt is current; otherwise it returns false and the
	/// dialog is not shown.
	/// </summary>
	public bool RunDialogDirect(DialogScript dialog, Action postShowAction)
	{
		if (this.CurrentPrompt == null || !this.CurrentPrompt.IsValid())
		{
			CurrentPrompt = DialoguePromptOverlay.Create(dialog, postShowAction);
			return true;
		}
		return false;
	}

	public void RunDialogueSequence(ActionSequence sequence)
	{
		var dialogueAction = sequence.Current as DialogueAction;
		if (dialogueAction != null && dialogueAction.dialogueScript != null)
		{
			var dialogue = dialogueAction.dialogueScript.dialogue;
			// An empty or null dialogue name counts as already shown, so such an action is
			// skipped. A missing script falls through to be shown.
			if (this.HasBeenShown(dialogue))
			{
				sequence.Next();
				return;
			}
		}

		RunSequenceCommon(sequence);
	}

	public void MarkAsShown(string dialogue)
	{
		if (!string.IsNullOrEmpty(dialogue))
		{
			this.dialoguesShown.Add(dialogue);
		}
	}

	public bool HasBeenShown(string dialogue)
	{
		if (string.IsNullOrEmpty(dialogue))
		{
			return true;
		}
		return this.dialoguesShown.Contains(dialogue);
	}

	public void ClearSeenDialogues()
	{
		dialoguesShown.Clear();
	}

	private void RunSequenceCommon(ActionSequence sequence)
	{
		// Setting this flag here stops the next Update from closing the prompt that is about to
		// appear.
		this.hadPromptSinceInvalidate = true;

		var repopulated = false;

		if (this.CurrentPrompt != null && this.CurrentPrompt.IsValid())
		{
			// A valid prompt is reused when it accepts the new sequence. Otherwise it is closed
			// and replaced, and CreatePrompt returns null for other action types, which leaves no
			// current prompt.
			repopulated = this.CurrentPrompt.TryRepopulate(sequence);
		}

		if (!repopulated)
		{
			this.CloseCurrent();
			this.CurrentPrompt = this.CreatePrompt(sequence);
		}
	}

	/// <summary>
	/// The reference is cleared only when the prompt is valid, so an invalid reference stays in
	/// place.
	/// </summary>
	public void CloseCurrent()
	{
		if (this.CurrentPrompt != null && this.CurrentPrompt.IsValid())
		{
			this.CurrentPrompt.Close();
			this.CurrentPrompt = null;
		}
	}

	public bool HasOpenPrompt()
	{
		return this.CurrentPrompt != null && !this.CurrentPrompt.IsClosed();
	}

	public IActionPrompt GetCurrent()
	{
		return this.CurrentPrompt;
	}

	/// <summary>
	/// Trace: PreEvaluate sets invalidated to true and the other flag to false. An evaluation with
	/// no prompt or dialogue action leaves the other flag false, so this call closes a prompt that
	/// gets closed by context invalidation.
	/// </summary>
	public void Update()
	{
		if (this.invalidated)
		{
			this.invalidated = false;

			if (!this.hadPromptSinceInvalidate)
			{
				if (this.CurrentPrompt != null && this.CurrentPrompt.IsValid() && this.CurrentPrompt.GetsClosedByContextInvalidation())
				{
					this.CloseCurrent();
				}
			}
		}
	}

	private IActionPrompt CreatePrompt(ActionSequence sequence)
	{
		IActionPrompt prompt = null;

		if (sequence.Current is PromptAction)
		{
			prompt = ActionPromptOverlay.Create(sequence);
		}
		else if (sequence.Current is DialogueAction)
		{
			prompt = DialoguePromptOverlay.Create(sequence);
		}

		return prompt;
	}

	#region ISessionManaged implementation

	public void Dispose()
	{
	}

	#endregion
}
