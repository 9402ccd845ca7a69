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
		// The ?? test uses C# null and skips Unity's destroyed-object check, so a destroyed
		// component is still returned.
		return go.GetComponent<ButtonSymbolMessage>() ?? go.AddComponent<ButtonSymbolMessage>();
	}
	
	public static ButtonSymbolMessage Get(Component c)
	{
		return c.GetComponent<ButtonSymbolMessage>() ?? c.gameObject.AddComponent<ButtonSymbolMessage>();
	}
}
