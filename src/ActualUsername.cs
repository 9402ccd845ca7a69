using System;
using UnityEngine;

/// <summary>
/// This is responsibly for displaying the username of the player as its default.
/// It's used in situations where we know the player is the default person, such as the settings dialogs.
/// </summary>
public class ActualUsername : MonoBehaviour
{
    [SerializeField]
    private UILabel label;

    private void Awake()
    {
        // Falls back to a UILabel on the same object when none was assigned in the inspector.
        if (!label)
        {
            label = GetComponent<UILabel>();
        }
    }

	private void Start ()
    {
        // Without a profile the label is cleared, so no prefab text is left showing.
        if (Session.HasProfile)
        {
            label.text = Session.Instance.Profile.UniqueName;
        }
	    else
	    {
	        label.text = String.Empty;
	    }
	}
}
