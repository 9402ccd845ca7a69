using UnityEngine;
using System;

public class ButtonSymbolMessage : MonoBehaviour
{
	// using NGUI Messaging system for the user input, and relaying it via the button object
	
	public Action<bool> OnHoverAction;
	public Action<bool> OnPressAction;
	public Action OnClickAction;
	public Action OnDoubleClickAction;

	/// <summary>
	/// Each handler checks the component's enabled flag, so turning off this component silences
	/// input without touching the button.
	/// </summary>
	private void OnHover(bool isOver)
	{
		if(enabled && OnHoverAction != null)
		{
			OnHoverAction(isOver);
		}
	}

	private void OnPress(bool isPressed)
	{
		if(enabled && OnPressAction != null)
		{
			OnPressAction(isPressed);
		}
	}

	private void OnClick()
	{
		if(enabled && OnClickAction != null)
		{
			OnClickAction();
		}
	}

	private void OnDoubleClick()
	{
		if(enabled && OnDoubleClickAction != null)
		{
			OnDoubleClickAction();
		}
	}

	public static ButtonSymbolMessage Get(GameObject go)
	{
		// The == test uses Unity's null check, so a missing or destroyed component is
		// replaced by a new one.
		ButtonSymbolMessage comp = go.GetComponent<ButtonSymbolMessage>();
		if(comp == null) comp = go.AddComponent<ButtonSymbolMessage>();
		return comp;
	}
	
	public static ButtonSymbolMessage Get(Component c)
	{
		ButtonSymbolMessage comp = c.GetComponent<ButtonSymbolMessage>();
		if(comp == null) comp = c.gameObject.AddComponent<ButtonSymbolMessage>();
		return comp;
	}
}
