/*
 * Turns a dialogue text into a run of PromptAction items and shows them one after another as
 * prompt overlays. Start parses the DialogScript given to Create, or else the script of the
 * DialogueAction current in the parent sequence, and drives the items through a BaseActionsRunner
 * whose handler reuses or creates ActionPromptOverlay objects. Update waits for the items to end,
 * advances the parent sequence and closes. Closing runs one frame later: it calls the close
 * callbacks, closes every overlay, removes the blur and destroys the GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class DialoguePromptOverlay : MonoBehaviour, IActionPrompt {
	/// <summary>
	/// Captures the text inside a leading bracket tag; for "[knight:wave] Hello" group 1 is
	/// "knight:wave".
	/// </summary>
	static Regex lineRegex = new Regex(@"^\[([^\]]+)\]");

	ActionSequence sequence;
	DialogueAction action;
	ActionSequence dialogueItemSequence;
	BaseActionsRunner runner;
	IActionPrompt currentPrompt;
	DialogScript dialogScript;

	bool closed;
	System.Action actionOnClose;
	System.DateTime startTime;

	/// <summary>
	/// Every overlay created by RunPromptSequence; these are the reuse candidates, and PerformClose
	/// closes them all.
	/// </summary>
	List<ActionPromptOverlay> visiblePrompts = new List<ActionPromptOverlay>();

	public void Set(ActionSequence sequence) {
		this.sequence = sequence;
		// The as-cast leaves action null when the current item is not a DialogueAction, and Start
		// then has no script from it.
		action = sequence.Current as DialogueAction;
	}

	public void Set(DialogScript script) {
		this.dialogScript = script;
	}

	void Start() {
		startTime = ServerTime.Instance.GetCurrentTime();

		runner = new BaseActionsRunner();
		// Every parsed item is a PromptAction, so this one handler renders the whole dialogue.
		runner.Register<PromptAction>(RunPromptSequence);

		ICollection<BaseAction> actions = null;
		if (dialogScript != null) {
			actions = ParseDialogue(this.dialogScript.dialogue);
		} else if (action != null && action.dialogueScript != null) {
			actions = ParseDialogue(this.action.dialogueScript.dialogue);
		}

		if (actions != null && actions.Count > 0) {
			// Blur//
			try {
				if (GameFeatures.Instance.UI_BlurDialogueBackground && RootUI.Exists)
					RootUI.Instance.OpeningDialogOutside();
			} catch (Exception e) {
				Logger.WarnCh("prompts", "Error triggering background blur for dialogue prompt. " + e);
				GameFeatures.Instance.UI_BlurDialogueBackground = false;
			}

			dialogueItemSequence = new ActionSequence(runner, actions.GetEnumerator());
			dialogueItemSequence.Next();
		} else {
			// With nothing to show, the parent sequence is advanced at once so it does not wait on
			// an empty dialogue.
			if (sequence != null)
				sequence.Next();
			Close();
		}
	}

	public static ICollection<BaseAction> ParseDialogue(string dialogueTranslationId, bool rethrowExceptions = false) {
		if (string.IsNullOrEmpty(dialogueTranslationId))
			return null;

		// Translate lines
		string dialogue = Lang.TranWithoutDebug(dialogueTranslationId);
		
		return ParseTranslatedDialogue(dialogueTranslationId, dialogue, rethrowExceptions);	
	}

	/// <summary>
	/// Each line of the split text yields exactly one PromptAction, blank lines included, unless
	/// rethrowExceptions lets an error escape. A line starting with a bracket tag names a new
	/// speaker; any other line continues the previous speaker.
	/// </summary>
	public static List<BaseAction> ParseTranslatedDialogue(string dialogueTranslationId, string dialogue, bool rethrowExceptions) {
		List<BaseAction> actions = new List<BaseAction>();
		PromptAction lastPrompt = null;
		DialogueActionType lastType = null;

		string[] lines = dialogue.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			DialogueActionType type = null;
			PromptAction prompt = null;

			string line = lines[i];
			line = line.Trim('\t', ' ');

			var m = lineRegex.Match(line);

			string characterName = null;
			string lineText = null;
			string prefabId = null;
			string animationTrigger = string.Empty;
			bool speakRemotely = false;
			float childOffsetY = 0F;
			FactionConfig characterFaction = null;

			try {
				// Take the tagged line "[knight:wave,mage] Hello[LineBreak]there". Only the first
				// id before a comma is used, so characterId becomes "knight", animationTrigger
				// becomes "wave", and lineText becomes "Hello", a newline, then "there". The split
				// at the first ']' keeps any later brackets in the text.
				if (m.Success && m.Groups.Count > 1) {
					// This is a new character!
					string[] characters = m.Groups[1].Value.Split(',');
					if (characters.Length == 0)
						throw new Exception(string.Format("Dialogue '{0}': {1}", dialogueTranslationId, "No character specified!"));

					// Make sure we have some dialogue.
					var lineSplit = line.Split(new char[] { ']' }, 2);
					if (lineSplit.Length <= 1)
						throw new Exception(string.Format("Dialogue '{0}': {1}", dialogueTranslationId, "Dialogue is missing!"));
					lineText = lineSplit[1].Trim();

					// Replace newlines.
					lineText = lineText.Replace("[LineBreak]", "\n");

					// Use the first character in the list
					string characterId = characters[0].Trim();
					var split = characterId.Split(':');
					if (split.Length > 1) {
						characterId = split[0];
						animationTrigger = split[1];
					}
					
					// Get vars from template
					var template = TroopUtils.GetCharacterTemplate(characterId);
					if (template == null)
						throw new Exception(string.Format("Dialogue '{0}': {1}", dialogueTranslationId, string.Format("Character '{0}' is missing!", characterId)));

					characterName = Lang.TranWithoutDebug(template.name);
					prefabId = TroopUtils.GetPrefabId(template);
					characterFaction = Config.Shared.GetFactionConfigById(template.faction_id);
					childOffsetY = template.portraitHeight;

					// Ids containing "npc" (case-sensitive) never speak remotely, and without a
					// profile the flag stays false. For the player's faction or no faction, the
					// line is remote unless the player owns a troop with that identity id
					// (ignoring case) above level 0. Other factions are never remote.
					if (characterId != null && characterId.Contains("npc"))
						speakRemotely = false;
					else if (Session.HasProfile) {
						List<TroopLevelTO> troops = Session.Instance.Profile.Troops.GetTroopLevels();

						if (characterFaction == null || characterFaction.id == Session.Instance.Profile.GetFactionConfig().id) {
							speakRemotely = true;
							foreach (TroopLevelTO troop in troops) {
								TroopTemplate troopTemp = TroopUtils.GetTemplate(troop);
								if (String.Compare(troopTemp.troopUpgradePath.troopIdentity.id, characterId, true) == 0 && troopTemp.level > 0) {
									speakRemotely = false;
									break;
								}
							}
						} else {
							speakRemotely = false;
						}
					}
				} else {
					// This is a continuation so inherit the last character.
					if (lastPrompt == null)
						throw new Exception(string.Format("Dialogue '{0}': {1}", dialogueTranslationId, "No character specified!"));

					// An untagged first line has no speaker and ends in the catch. Otherwise it
					// inherits prefab, name (strings[1]), remote flag and faction; animation
					// trigger and childOffsetY stay at their empty and zero defaults.
					prefabId = lastPrompt.childPrefab_id;
					characterName = lastPrompt.strings.ElementAtClamped(1);
					speakRemotely = lastPrompt.speakingRemotely;
					characterFaction = lastPrompt.faction;

					// Replace newlines.
					lineText = line.Replace("[LineBreak]", "\n");

					// This will inherit the last type.
					type = lastType;
				}
			} catch (Exception e) {
				// With rethrowExceptions false the error is logged and its message becomes the
				// speaker name, so the faulty line still shows instead of stopping the dialogue.
				if (rethrowExceptions)
					throw e;
				Logger.WarnCh("prompts", e.Message);
				characterName = e.Message;
			}

			if (type == null) {
				// A new speaker takes the opposite of the previous type when one is set, else the
				// configured default; continuation lines already took lastType. Tagged A, tagged
				// B, untagged C give default, default.opposite, then the same type again.
				type = lastType != null && lastType.opposite != null ? lastType.opposite : Config.Shared.uiConfig.defaultDialogueType;
			}

			// The line text is at index 0 and the speaker name at index 1, which continuation
			// lines read back.
			var newPrompt = new PromptAction {
				childPrefab_id = prefabId,
				prefab_id = type.prefab.id,
				pause = true,
				once = true,
				tappable = true,
				speakingRemotely = speakRemotely,
				faction_id = characterFaction != null ? characterFaction.id : null,
				childOffsetY = childOffsetY,
				strings = new string[] { lineText, characterName },
				prefabAnimationTrigger = animationTrigger,
			};

			prompt = newPrompt;
			actions.Add(prompt);
			
			lastPrompt = prompt;
			lastType = type;
		}

		return actions;
	}

	void RunPromptSequence(ActionSequence seq) {
		PromptAction promptAction = ActionPromptOverlay.GetPromptAction(seq);
		if (promptAction == null) {
			Logger.ErrorCh("actions", ErrorCodes.Actions, "RunPromptSequence is not expecting: " + this.sequence.Current);
			return;
		}

		bool recycled = false;

		// The first non-null visible overlay whose TryRepopulate accepts the item becomes current
		// and is brought forward; the others are left as they are.
		foreach (var prompt in visiblePrompts) {
			if (prompt != null) {
				recycled = prompt.TryRepopulate(seq);
				if (recycled) {
					Logger.DebugCh("prompts", "Reusing prompt " + prompt + " prefab " + prompt.PromptAction.prefab, prompt);
					currentPrompt = prompt;
					prompt.BringToForeground();
					break;
				}
			}
		}

		if (!recycled) {
			var prompt = ActionPromptOverlay.Create(seq);
			prompt.keepCharacter = true;
			Logger.DebugCh("prompts", "No prompt to reuse for ", prompt.PromptAction.prefab, seq);
			// The text was already translated during parsing, so the new overlay's labels are
			// marked exempt from further localisation.
			prompt.MarkLabelsLocalisationExempts();

			currentPrompt = prompt;
			visiblePrompts.Add(prompt);
		}
	}

	public void CloseCurrent() {
		if (currentPrompt != null) {
			currentPrompt.Close();
			currentPrompt = null;
		}
	}

	public bool TryRepopulate(ActionSequence sequence) {
		return false;
	}

	public static DialoguePromptOverlay Create(ActionSequence sequence) {
		var go = new GameObject("DialoguePromptOverlay");
		var prompt = go.AddComponent<DialoguePromptOverlay>();
		prompt.transform.SetParent(RootUI.Instance.transform);
		prompt.Set(sequence);

		return prompt;
	}

	public static DialoguePromptOverlay Create(DialogScript script, System.Action postShowAction) {
		var go = new GameObject("DialoguePromptOverlay");
		var prompt = go.AddComponent<DialoguePromptOverlay>();
		prompt.transform.SetParent(RootUI.Instance.transform);
		prompt.Set(script);
		// The action is stored as a close callback, so it runs from PerformClose rather than on
		// showing.
		prompt.SetPostShowAction(postShowAction);

		return prompt;
	}

	void SetPostShowAction(System.Action postShowAction) {
		if (postShowAction != null)
			this.actionOnClose += postShowAction;
	}
	
	public bool BlocksDeployment() {
		return !closed;
	}

	void Update() {
		// dialogueItemSequence is nulled below, so later frames skip this block while the deferred
		// close is pending.
		if (dialogueItemSequence != null && dialogueItemSequence.Ended) {
			if (action != null && action.dialogueScript != null) {
				// Only action-driven dialogues are recorded as shown; scripts passed to Create are
				// not.
				Session.Instance.Prompts.MarkAsShown(action.dialogueScript.dialogue);
			}

			if (sequence != null) {
				sequence.Next();
			}
			dialogueItemSequence = null;
			Close();
		}
	}

	/// <summary>
	/// Closing is deferred one frame. Close may be called more than once, and the closed flag
	/// keeps PerformClose to a single run.
	/// </summary>
	public virtual void Close() {
		StartCoroutine(CloseNextFrame());
	}

	IEnumerator CloseNextFrame() {
		yield return null;

		PerformClose();
	}

	private void PerformClose() {
		if (this && !closed) {
			Logger.InfoCh("prompts", "Closing dialogue " + name + ": ", this);

			closed = true;

			if (actionOnClose != null)
				actionOnClose();

			foreach (var prompt in visiblePrompts) {
				if (prompt != null) {
					prompt.Close();
					if (prompt == currentPrompt)
						currentPrompt = null;
				}
			}

			// Covers a current overlay that is not in visiblePrompts; the loop above already
			// cleared it if it was listed.
			if (currentPrompt != null && currentPrompt.IsValid())
				currentPrompt.Close();
			
			currentPrompt = null;

			// Unblur//
			try {
				if (GameFeatures.Instance.UI_BlurDialogueBackground && RootUI.Exists)
					RootUI.Instance.ClosingDialogOutside();
			} catch (Exception e) {
				Logger.WarnCh("prompts", "Error triggering background blur for dialogue prompt. " + e);
			}
			Destroy(gameObject);
		}
	}

	public bool IsValid() {
		return this != null && !closed;
	}

	public bool GetsClosedByContextInvalidation() {
		if (dialogScript != null)
			return false;

		// Closed when Start ran at or before the session context's last invalidation, that is,
		// when startTime is not later than lastInvalidatedAt.
		return !(startTime > Session.Instance.Context.lastInvalidatedAt);
	}

	public bool IsClosed() {
		return closed;
	}

	public override string ToString() {
		string result = "Dialogue Prompt Overlay: ";
		if (action != null && action.dialogueScript != null && !string.IsNullOrEmpty(action.dialogueScript.dialogue)) {
			result += action.dialogueScript.dialogue;
		}
		return result;
	}
}
