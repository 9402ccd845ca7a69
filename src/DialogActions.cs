/*
 * Runs UI actions from action sequences: it opens dialogs, shows news stories, closes dialogs, and
 * adds or removes UI prefabs. Opening a dialog holds the sequence until that dialog closes, and
 * any other outcome advances it at once. Prefabs added with an id are kept in a dictionary, so a
 * later removal action can find them by key, or remove every tracked one when it gives no key.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class DialogActions
{
	// for tracking UI elements that were created by the actions framework
	// the dialog manager also handles showing and closing dialogs but it takes
	// some additional logic to wrap it up in this way
	private Dictionary<string, GameObject> uiObjectsById = new Dictionary<string, GameObject>();

	/// <summary>
	/// Every path that gets past the type check either calls sequence.Next right away or attaches
	/// it to the dialog's Closed event. A wrong action type logs an error and returns without
	/// advancing.
	/// </summary>
	public void OpenDialogAction(ActionSequence sequence)
	{
		var openDialog = sequence.Current as OpenDialogAction;
		if (openDialog == null)
		{
			Logger.ErrorCh("actions", "OpenDialogActionSeq is not expecting: " + sequence.Current);
			return;
		}

		BaseDialog dialog = null;

		// IAP-dependent dialogs are skipped entirely when disableIAPs resolves to true; the
		// default is false.
		if (openDialog.dialog == DialogChoice.IAPDependant)
		{
			if (ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
			{
				sequence.Next();
				return;
			}
		}

		if (openDialog.dialogAsset != null)
		{
			Object dialogPrefab = ResourceLoader.Instance.Load(openDialog.dialogAsset);

			if (dialogPrefab)
			{
				GameObject newDialog = RootUI.AddDialogPrefab(dialogPrefab);
				dialog = newDialog.GetComponent<BaseDialog>();
			}
		}

		// When both an asset and a tutorial slide are set, dialog ends up as the slide, so only
		// the slide's Closed event advances the sequence.
		if (openDialog.tutorialSlide != null)
		{
			dialog = TutorialSlideDialog.ShowDialog(openDialog.tutorialSlide);
		}

		// backwards compatibility
		if (dialog == null)
		{
            // These enum choices are used only when neither the asset nor the slide produced a
            // dialog.
            switch (openDialog.dialog)
            {
                case DialogChoice.NameVillage:
                    dialog = NamePlayerDialog.Show();
                    break;
                case DialogChoice.PersonalFlag:
                    dialog = AvatarDialog.ShowAvatarOrLegacyFlagCreator();
                    break;
            }
		}

		if (dialog != null)
		{
			// Return here so the sequence waits for the close instead of falling through to the
			// Next call below.
			dialog.Closed += obj => sequence.Next();
			return;
		}

		// didn't know what to do with that dialog, continue the sequence
		sequence.Next();
	}

	public void ShowNewsFeedStoryAction(ShowNewsFeedStoryAction action)
	{
		var story = Config.NewsConfig.GetStoryById(action.storyId);

		if (story != null)
		{
			Session.Instance.StartCoroutine(NewsFeed.ShowAlertTask(story));
		}
	}

	/// <summary>
	/// Unless allDialogs is set, only the topmost dialog is closed, and only when it carries a
	/// component of the type given by action.dialog.
	/// </summary>
	public void CloseDialogAction(CloseDialogAction action)
	{
		if (action.allDialogs)
		{
			RootUI.Instance.CloseAllDialogs();
		}
		else
		{
			var currentDialog = RootUI.Instance.GetCurrentDialog();
			if (currentDialog != null && currentDialog.GetComponent(action.dialog) != null)
			{
				currentDialog.Close();
			}
		}
	}

	public void AddUiPrefabAction(AddUiPrefabAction action)
	{
		var rawObj = ResourceLoader.Instance.Load(action.prefab);
		var prefab = rawObj as GameObject;

		if (prefab)
		{
			GameObject created;
			// Prefabs that carry a BaseDialog go through the dialog path, and all others are added
			// as plain UI.
			if (prefab.GetComponent<BaseDialog>())
			{
				created = RootUI.AddDialogPrefab(prefab);
			}
			else
			{
				created = RootUI.AddPrefab(prefab);
			}

			// Objects are tracked only when the action gives an id. Reusing an id overwrites the
			// entry, and the earlier object stays on screen with no key left to remove it.
			if (created && !string.IsNullOrEmpty(action.id))
			{
				uiObjectsById[action.id] = created;
			}
		}
	}

	/// <summary>
	/// An empty key removes every tracked object and clears the map. A specific key removes that
	/// object but leaves its entry in the dictionary.
	/// </summary>
	public void RemoveUiPrefabAction(RemoveUiPrefabAction action)
	{
		if (string.IsNullOrEmpty(action.key))
		{
			foreach (var go in uiObjectsById)
			{
				Remove(go.Value);
			}
			uiObjectsById.Clear();
		}
		else if (uiObjectsById.ContainsKey(action.key))
		{
			Remove(uiObjectsById[action.key]);
		}
	}

	/// <summary>
	/// The null check uses Unity's equality, so objects that were already destroyed are skipped. A
	/// handler on the object gets to close itself, for example by playing an animation.
	/// </summary>
	void Remove(GameObject go)
	{
		if (go == null)
		{
			return;
		}

		//See if UIActionHander has an animation
		var ah = go.GetComponent(typeof(IUIActionHandler)) as IUIActionHandler;
		if (ah != null)
		{
			ah.Close();
		}
		else //delete instantly
		{
			Object.Destroy(go);
		}
	}
}
