/*
 * Freezes the scene behind dialogs that ask for a blurred background. While enabled it follows
 * RootUI's dialog events and compares the showing dialog's HasBlurredBackground with the current
 * state. To blur, it renders the registered cameras once into BackgroundUIBlur's render source, or
 * shows RootUI's generic background where blur is unsupported, then disables those cameras and
 * pauses the world. To unblur, it re-enables the cameras, unpauses the world and fades the blur
 * out. SetCameras must be called first; without cameras the blur and remove paths do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraBackgroundUIBlur : MonoBehaviour
{
	private List<Camera> cameras;

	private BackgroundUIBlur uiBackgroundBlur;

	private bool camerasDisabled;

	private bool isBlurred;

	public CameraBackgroundUIBlur()
	{
	}

	public void SetCameras(List<Camera> cameras)
	{
		this.cameras = cameras;
		// Sorts the caller's list in place by ascending depth, so cameras render into the shared
		// texture in their normal order. The float difference is cast to int, so depths less than
		// 1 apart compare as equal.
		cameras.Sort((Camera c1, Camera c2) => (int)(c1.depth - c2.depth));
	}

	private void OnDestroy()
	{
		if (this.uiBackgroundBlur)
		{
			UnityEngine.Object.Destroy(this.uiBackgroundBlur.gameObject);
			this.uiBackgroundBlur = null;
		}
	}

	private void OnDialogOpened(SABaseDialog dialog)
	{
		// Dialogs that are not a BaseDialog become null and count as not wanting blur.
		BaseDialog baseDialog = dialog as BaseDialog;
		this.UpdateForDialog(baseDialog);
	}

	private void OnDisable()
	{
		if (RootUI.Exists)
		{
			RootUI instance = RootUI.Instance;
			instance.DialogOpened -= new Action<SABaseDialog>(this.OnDialogOpened);
			instance.DialogRevealed -= new Action<SABaseDialog>(this.OnDialogOpened);
			instance.LastDialogCloseStarted -= new Action(this.RemoveBlur);
		}
		// Removing the blur immediately on disable keeps the cameras from staying off and the
		// world from staying paused once events are no longer received.
		this.RemoveBlurImmediate();
	}

	private void OnEnable()
	{
		if (RootUI.Exists)
		{
			RootUI instance = RootUI.Instance;
			instance.DialogOpened += new Action<SABaseDialog>(this.OnDialogOpened);
			instance.DialogRevealed += new Action<SABaseDialog>(this.OnDialogOpened);
			instance.LastDialogCloseStarted += new Action(this.RemoveBlur);
			this.UpdateFromCurrentDialog();
		}
	}

	public void RemoveBlur()
	{
		if (this.cameras == null)
		{
			return;
		}
		this.ReenableCameras();
		if (this.uiBackgroundBlur)
		{
			this.uiBackgroundBlur.BlurOut();
		}
		this.isBlurred = false;
	}

	private void UpdateForDialog(BaseDialog dialog)
	{
		bool shouldBlur = (dialog == null ? false : dialog.HasBlurredBackground);
		if (this.isBlurred != shouldBlur)
		{
			if (shouldBlur)
			{
				this.BlurOutCamera();
			}
			else
			{
				this.RemoveBlur();
			}
			this.isBlurred = shouldBlur;
		}
	}

	private void UpdateFromCurrentDialog()
	{
		BaseDialog currentDialog = RootUI.Instance.GetCurrentDialog() as BaseDialog;
		this.UpdateForDialog(currentDialog);
	}

	public void BlurOutCamera()
	{
		// if we don't have cameras then don't do anything
		if (this.cameras == null || !cameras.Exists((Camera c) => c != null))
		{
			return;
		}

		if (this.uiBackgroundBlur == null)
		{
			this.uiBackgroundBlur = NGUITools.AddChild<BackgroundUIBlur>(RootUI.Instance.gameObject);
		}
		if (WolfDevice.IsBlurSupported())
		{
			RenderTexture renderSource = this.uiBackgroundBlur.GetOrCreateRenderSource();
			RenderTexture previousActive = RenderTexture.active;
			RenderTexture.active = renderSource;
			renderSource.DiscardContents();
			for (int i = 0; i < this.cameras.Count; i++)
			{
				Camera camera = this.cameras[i];
				// Only active cameras are drawn, lowest depth first, so higher cameras draw over
				// lower ones in the one texture.
				if (camera != null && camera.gameObject.activeInHierarchy)
				{
					camera.targetTexture = renderSource;
					camera.Render();
					// Disabled after capture, so the static blurred image replaces live rendering.
					camera.enabled = false;
					camera.targetTexture = null;
				}
			}
			this.camerasDisabled = true;
			RenderTexture.active = previousActive;
			this.uiBackgroundBlur.BlurIn(renderSource);
		}
		else if (RootUI.Instance.GenericBackground)
		{
			this.cameras.ForEach((Camera c) => {
				if (c)
				{
					c.enabled = false;
				}
			});
			this.camerasDisabled = true;
			this.uiBackgroundBlur.BlurIn(RootUI.Instance.GenericBackground);
		}
		// The world is paused even when neither branch ran, for example when blur is unsupported
		// and there is no generic background.
		if (WorldView.Current != null  && WorldView.Current.World != null)
		{
			WorldView.Current.World.PausedForDialog = true;
		}
		this.isBlurred = true;
	}

	private void ReenableCameras()
	{
		if (this.camerasDisabled)
		{
			foreach (Camera camera in this.cameras)
			{
				if (camera)
				{
					camera.enabled = true;
				}
			}
			this.camerasDisabled = false;
		}
        if (WorldView.Current != null && WorldView.Current.World != null)
        {
            WorldView.Current.World.PausedForDialog = false;
        }
    }

	private void RemoveBlurImmediate()
	{
		if (this.uiBackgroundBlur)
		{
			this.uiBackgroundBlur.BlurOutImmediate();
		}
		this.ReenableCameras();
		this.isBlurred = false;
	}
}
