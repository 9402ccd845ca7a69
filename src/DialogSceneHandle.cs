/*
 * Added to a dialog to tie a background scene to it. After the dialog's Closed event, Update waits
 * until the dialog object itself is destroyed and then destroys the background. The background is
 * also destroyed when this handle is destroyed, unless Unlink cleared the reference first.
 */
using UnityEngine;

public class DialogSceneHandle : MonoBehaviour
{
    GameObject background;
    SABaseDialog dialog;
    bool waitingForDialogToDestroy;

    public void Setup(GameObject backgroundIn, SABaseDialog dialogIn) {
        background = backgroundIn;
        dialog = dialogIn;
        dialog.Closed += Dialog_Closed;
        if (background) {
            background.SetActive(isActiveAndEnabled);
        }
    }

    void Dialog_Closed(SABaseDialog obj) {
        waitingForDialogToDestroy = true;
    }

    void DestroyBackground() {
        if (this && background) {
            Destroy(background);
        }
    }

    void Update() {
        if (waitingForDialogToDestroy && dialog == null) {
            DestroyBackground();
        }
    }

    void OnEnable()
    {
        if (background) {
            background.SetActive(true);
        }
    }

    void OnDisable() {

    }

    void OnDestroy()
    {
        DestroyBackground();
    }

    public void Unlink()
    {
        background = null;
    }

}
