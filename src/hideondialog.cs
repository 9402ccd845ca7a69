/*
 * Hides its game object, or calls CustomHandler, while RootUI reports an open dialog. The first
 * open notification hides the object and records whether it was active. A counter matches opens to
 * closes, and the object is restored only when the count returns to zero. UnhideEarly moves the
 * restore to the moment the last dialog starts closing.
 */
using UnityEngine;
using System;

public class HideOnDialog : MonoBehaviour
{
    public Action<bool> CustomHandler;

    private bool shouldShow;

    /// <summary>
    /// Nesting count of open notifications, clamped at zero on close so an unmatched close cannot
    /// drive it negative.
    /// </summary>
    private int hiddenForDialogCount;

    public HideOnDialog()
    {
    }

    private void Awake()
    {
        RootUI instance = RootUI.Instance;
        instance.FirstDialogOpened += new Action(this.FirstDialogOpened);
        instance.LastDialogClosed += new Action(this.LastDialogClosed);
    }

    /// <summary>
    /// The handler is removed from both events before being added to LastDialogCloseStarted, so it
    /// runs once as the last dialog begins closing rather than after it has closed.
    /// </summary>
    public void UnhideEarly()
    {
        RootUI instance = RootUI.Instance;
        if (instance != null)
        {
            instance.LastDialogCloseStarted -= new Action(this.LastDialogClosed);
            instance.LastDialogClosed -= new Action(this.LastDialogClosed);
            instance.LastDialogCloseStarted += new Action(this.LastDialogClosed);
        }
    }
    
    private void OnDestroy()
    {
        RootUI instance = RootUI.Instance;
        if (instance != null)
        {
            instance.FirstDialogOpened -= new Action(this.FirstDialogOpened);
            instance.LastDialogCloseStarted -= new Action(this.LastDialogClosed);
            instance.LastDialogClosed -= new Action(this.LastDialogClosed);
        }
    }

    private void FirstDialogOpened()
    {
        // Unity's bool check skips the work when the component was destroyed but the event still
        // fired.
        if (this)
        {
            if (this.hiddenForDialogCount <= 0)
            {
                if (this.CustomHandler != null)
                {
                    // With a custom handler the object stays active, and the handler gets true to
                    // hide and false to show.
                    this.CustomHandler(true);
                }
                else
                {
                    // Remembers an already inactive object so closing the dialog does not activate
                    // it.
                    this.shouldShow = base.gameObject.activeSelf;
                    base.gameObject.SetActive(false);
                }
            }
            this.hiddenForDialogCount++;
        }
    }

    private void LastDialogClosed()
    {
        if (this)
        {
            this.hiddenForDialogCount--;
            if (this.hiddenForDialogCount <= 0)
            {
                this.hiddenForDialogCount = 0;
                if (this.CustomHandler != null)
                {
                    this.CustomHandler(false);
                }
                else if (this.shouldShow)
                {
                    base.gameObject.SetActive(true);
                }
            }
        }
    }
}
