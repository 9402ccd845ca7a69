using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The game's UI root: the one SARootUI that HUDs, overlays and dialogs are added to. It is made
/// on first use, kept across scene loads, and dims the scene behind open dialogs with its
/// background.
/// </summary>
public class RootUI : SARootUI
{
	private static RootUI instance;

	/// <summary>
	/// Shown behind dialogs when the scene cannot be blurred.
	/// </summary>
	public Texture GenericBackground;

	/// <summary>
	/// Seconds the dialog background takes to fade in.
	/// </summary>
	public float BackgroundFadeIn = 0.25f;

	/// <summary>
	/// Seconds a dialog takes to fade in and out (0 shows or removes it at once), and the scale it
	/// grows from and shrinks to (1 for none).
	/// </summary>
	public float DialogFadeIn = 0.2f;
	public float DialogFadeInScale = 1f;
	public float DialogFadeOut = 0.2f;
	public float DialogFadeOutScale = 1f;

	[SerializeField] private UIWidget background;

	private bool backgroundVisible = true;

	public static RootUI Instance
	{
		get
		{
			if (!instance)
			{
				instance = UnityEngine.Object.FindObjectOfType<RootUI>();
				if (!instance)
				{
					instance = Create();
				}
			}
			return instance;
		}
	}

	public static bool Exists
	{
		get { return instance; }
	}

	public static bool HasInstance()
	{
		return instance;
	}

	/// <summary>
	/// An NGUI root with its UI camera, kept across scene loads.
	/// </summary>
	private static RootUI Create()
	{
		var go = new GameObject("RootUI");
		go.AddComponent<UIRoot>();
		var root = go.AddComponent<RootUI>();
		var cameraGo = NGUITools.AddChild(go);
		cameraGo.name = "UICamera";
		cameraGo.AddComponent<Camera>();
		root.Camera = cameraGo.AddComponent<UICamera>();
		root.PersistBetweenScenes();
		return root;
	}

	protected override void Awake()
	{
		base.Awake();
		if (!instance)
		{
			instance = this;
		}
	}

	public float BackgroundAlpha
	{
		get { return background ? background.alpha : 0f; }
		set
		{
			if (background)
			{
				background.alpha = value;
			}
		}
	}

	/// <summary>
	/// The background shows only while a dialog is open and nothing else hides it.
	/// </summary>
	public void SetBackgroundVisible(bool visible)
	{
		backgroundVisible = visible;
		UpdateBackground();
	}

	private void UpdateBackground()
	{
		GameObjectUtils.SetActiveIfExists(background, backgroundVisible && HasDialog);
	}

	protected override void OnFirstDialogQueue()
	{
		base.OnFirstDialogQueue();
		UpdateBackground();
	}

	protected override void OnLastDialogQueueClosed()
	{
		base.OnLastDialogQueueClosed();
		UpdateBackground();
	}

	public static GameObject AddPrefab(UnityEngine.Object prefab)
	{
		return prefab ? Instance.Add(prefab) : null;
	}

	public static T AddPrefab<T>(UnityEngine.Object prefab) where T : Component
	{
		var go = AddPrefab(prefab);
		return go ? go.GetComponent<T>() : null;
	}

	public static GameObject AddDialogPrefab(UnityEngine.Object prefab)
	{
		return prefab ? Instance.AddDialog(prefab) : null;
	}

	public static T AddDialogPrefab<T>(UnityEngine.Object prefab) where T : Component
	{
		var go = AddDialogPrefab(prefab);
		return go ? go.GetComponent<T>() : null;
	}

	/// <summary>
	/// Shows the prefab of the config's dialog template of the type, the baked config's where the
	/// shared config has none; null without one.
	/// </summary>
	public static T ShowDialogOfType<T>(string dialogType) where T : Component
	{
		DialogTemplate template = Config.Shared.GetDialogById(dialogType) ?? Config.SharedBaked.GetDialogById(dialogType);
		return template == null ? null : AddDialogPrefab<T>(ResourceLoader.Instance.Load(template.prefab));
	}

	public static T LoadShowDialog<T>(Func<GameConfig, UnityAsset> assetResolver) where T : Component
	{
		return AddDialogPrefab<T>(ResourceLoader.Instance.LoadWithFallback(assetResolver));
	}

	/// <summary>
	/// True when a dialog of the type is open on top or waiting in the queue.
	/// </summary>
	public static bool IsDialogQueued<T>() where T : SABaseDialog
	{
		if (!instance)
		{
			return false;
		}
		if (instance.currentDialog is T && !instance.currentDialog.IsClosed)
		{
			return true;
		}
		return instance.queuedDialogs.Exists(d => d is T && !d.IsClosed);
	}

	/// <summary>
	/// Removes every dialog and HUD, persisted or not, as the app restarts.
	/// </summary>
	public static void RemoveElements()
	{
		if (!instance)
		{
			return;
		}
		if (instance.currentDialog)
		{
			Destroy(instance.currentDialog.gameObject);
		}
		foreach (var dialog in instance.queuedDialogs)
		{
			if (dialog)
			{
				Destroy(dialog.gameObject);
			}
		}
		instance.queuedDialogs.Clear();
		GameObjectUtils.DestroyChildren(instance.HudsHolder);
	}

	/// <summary>
	/// A touch is taken by the UI when a blocking dialog is up or the touch hits a UI element.
	/// </summary>
	public static bool IsTouchBlockedByUI(bool ignorePassThrough = false)
	{
		return instance && (instance.HasBlockingDialog() || IsTouchHittingUI(ignorePassThrough));
	}

	public SABaseDialog GetCurrentDialog()
	{
		return currentDialog;
	}

	public void CloseCurrentDialog()
	{
		if (currentDialog && !currentDialog.IsClosed)
		{
			currentDialog.Close();
		}
	}

	/// <summary>
	/// Closes the open dialog and every queued one except the first queued, which then comes back
	/// on top.
	/// </summary>
	public void CloseAllButBottomDialog()
	{
		if (queuedDialogs.Count == 0)
		{
			return;
		}
		CloseCurrentDialog();
		for (int i = queuedDialogs.Count - 1; i > 0; i--)
		{
			var dialog = queuedDialogs[i];
			queuedDialogs.RemoveAt(i);
			if (dialog && !dialog.IsClosed)
			{
				dialog.Close();
			}
		}
	}

	/// <summary>
	/// Takes a dialog off screen without closing it, so RestoreDialog can show it again as it was.
	/// </summary>
	public void StashDialog(SABaseDialog dialog)
	{
		if (!dialog)
		{
			return;
		}
		if (currentDialog == dialog)
		{
			// LateUpdate sees no current dialog and brings up the next queued one.
			currentDialog = null;
		}
		queuedDialogs.Remove(dialog);
		dialog.gameObject.SetActive(false);
	}

	public void RestoreDialog(SABaseDialog dialog)
	{
		if (!dialog)
		{
			return;
		}
		dialog.gameObject.SetActive(true);
		if (currentDialog == null)
		{
			OnFirstDialogQueue();
		}
		ProcessAddedDialog(dialog.gameObject);
	}

	/// <summary>
	/// A dialogue shown outside the dialog queue gets the same background as a dialog.
	/// </summary>
	public void OpeningDialogOutside()
	{
		OnFirstDialogQueue();
	}

	public void ClosingDialogOutside()
	{
		if (!HasDialog)
		{
			OnLastDialogCloseStarted();
			OnLastDialogQueueClosed();
		}
	}

	/// <summary>
	/// Lays out every label under the UI once, so their fonts are ready before they are first seen.
	/// </summary>
	public void PreloadFonts()
	{
		foreach (var label in GetComponentsInChildren<UILabel>(true))
		{
			label.ProcessText();
		}
	}
}
