using UnityEngine;

/// <summary>
/// Base component for a SADialogPanel-derived dialog.
/// Full control over arranging, toggling of colliders, etc.
/// </summary>
public class SABaseDialog : MonoBehaviour
{
	public event System.Action<SABaseDialog> Closed;

	/// <summary>
	/// Optional dialog this prefab has, specifies buttons etc.
	/// </summary>
	public DialogSymbol Dialog;


	/// <summary>
	/// True when this dialog is closing.
	/// </summary>
	public bool IsClosed { get; protected set; }


	protected virtual void Start()
	{
		if (Dialog)
		{
			// Handlers are attached only when none is set yet, so a handler that was already
			// assigned is kept.
			if (Dialog.CloseClicked == null)
				Dialog.CloseClicked += CloseClicked;
			if (Dialog.BackClicked == null)
				Dialog.BackClicked += BackClicked;
		}
	}

	protected virtual void Update()
	{
		// The IsClosed check keeps repeated Esc presses during closing from running the close path
		// again.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Quit when not closed (a rapid press of Esc should not call Close repeatedly)
			if (!IsClosed)
				CloseFromEscKey();
		}
	}

	public virtual void DialogShown()
	{
		// Unity's overloaded bool is false once the object is destroyed, so late calls on a
		// destroyed dialog do nothing.
		if (this)
			TransitionDialogIn();
	}
	
	public virtual void MovedToDialogQueue()
	{
		if (this)
			TransitionDialogOut();
	}

	public virtual void MovedDialogToTop()
	{
		if (this)
			TransitionDialogIn();
	}

	protected virtual void TransitionDialogIn()
	{
		gameObject.SetActive(true);
	}

	protected virtual void TransitionDialogOut()
	{
		// A closed dialog is destroyed here. Unity carries out Destroy at the end of the frame.
		if (IsClosed)
			Destroy(gameObject);
		else
			gameObject.SetActive(false);
	}

	protected virtual void CloseClicked()
	{
		// Just call Close, but allows subclasses to add additional behaviour
		Close();
	}

	protected virtual void BackClicked()
	{
		// Just call Close, but allows subclasses to add additional behaviour
		Close();
	}

	/// <summary>
	/// InterfaceManager will recall IsBlocking after it's called this.
	/// </summary>
	public virtual void Close()
	{
		if (!IsClosed)
		{
			// This has to be set before TransitionDialogOut, because that method uses it to choose
			// destruction.
			IsClosed = true;
			TransitionDialogOut();
			// Raised at most once for each dialog, after the transition has started.
			if (Closed != null)
				Closed(this);
		}
	}
	
	/// <summary>
	/// Called by InterfaceManager when background clicked.
	/// </summary>
	public virtual void CloseFromBackground()
	{
		Close();
	}

	/// <summary>
	/// Called when Esc pressed, we delegate to Close by default.
	/// </summary>
	public virtual void CloseFromEscKey()
	{
		// Esc goes through CloseFromBackground, so an override of that method also changes what
		// Esc does.
		CloseFromBackground();
	}

	/// <summary>
	/// Indicates whether background clicks should be blocked.
	/// Set false for non-interactive popups, such as notifications.
	/// It may be an idea to use this to show/hide your background.
	/// </summary>
	public virtual bool IsBlocking { get { return true; } }
}
