/*
 * Switches between normal and edit-mode visuals from the world editor's state; the edit visual
 * shows only in edit mode with exactly one selection. Without an editor it stays in normal mode.
 */
using UnityEngine;

public class SelectionEffect : WorldDependent
{
	public GameObject NormalMode;
	public GameObject EditMode;
	private WorldEditor editor;

	private void Start()
	{
		if (World != null)
		{
			editor = World.Editor;
			if (editor != null)
			{
				editor.EditModeChanged += HandleEditModeChanged;
				editor.SelectionsChanged += HandleSelectionsChanged;
				HandleEditModeChanged(editor.EditMode);
			}
			else
			{
				HandleEditModeChanged(false);
			}
		}
	}

	private void HandleSelectionsChanged()
	{
		if (editor.Selections.Count > 1 && EditMode)
		{
			EditMode.SetActive(false);
		}
	}

	private void HandleEditModeChanged(bool editmode)
	{
		if (NormalMode)
		{
			NormalMode.SetActive(!editmode);
		}
		if (EditMode)
		{
			// Short-circuits on editmode, so the false call made without an editor never reads
			// editor.
			EditMode.SetActive(editmode && editor.Selections.Count == 1);
		}
	}

	private void OnDestroy()
	{
		if (editor != null)
		{
			editor.EditModeChanged -= HandleEditModeChanged;
			editor.SelectionsChanged -= HandleSelectionsChanged;
		}
	}
}
