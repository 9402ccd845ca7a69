using UnityEngine;

/// <summary>
/// A simple wrapper that opens a dialog when a button is clicked.
/// </summary>
public class DialogOpenerButton : MonoBehaviour, Symbolic
{
    public BaseDialog DialogPrefab;

    public ButtonSymbol Button;

    /// <summary>
    /// Subscribes in Start and unsubscribes in OnDestroy so a destroyed opener leaves no handler on
    /// the button.
    /// </summary>
    public void Start()
    {
        Button.OnClick += HandleClick;
    }

    public void OnDestroy()
    {
        Button.OnClick -= HandleClick;
    }

    private void HandleClick(ButtonSymbol Button)
    {
        // Each click adds a new instance of the prefab; repeated clicks add more than one.
        RootUI.AddDialogPrefab(DialogPrefab.gameObject);
    }
}
