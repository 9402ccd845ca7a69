using UnityEngine;
using System;

public class ButtonSymbol : MonoBehaviour, Symbolic
{
	public enum ButtonState
	{
		Normal,
		Over,
		Pressed,
		Disabled,
	}
	
	private const string ANIM_PROP_OVER		= "Over";
	private const string ANIM_PROP_PRESSED	= "Pressed";
	
	public GameObject ClickTarget;
	public string ClickFunctionName;

	// take a reference and override the internal one a runtime if you want
	// collider is needed to catch interactions
	public Collider InternalCollider;
	public bool InternalPixelPerfect = true;
	public bool InternalCustomisableSprite;
	public UISprite Sprite;
	public string InternalNormalSprite;
	public string InternalOverSprite;
	public string InternalPressedSprite;
	public string InternalDisabledSprite;
	public GameObject InternalPressedGo;
	public GameObject InternalDisabledGo;

	// Colors for different states.
	// These differ than the sprite, because they're not on the same widget.
	// could optimise for a single sprite, but unessescary for now probably.
	private bool colorInitialised;
	private Color InternalNormalText;
	public Color InternalOverText;
	public Color InternalPressedText;
	public Color InternalDisabledText;
	public Animator InternalAnimator;

	private bool _enabled = true;
	private LabelSymbol _label;
	private LabelSymbol Label
	{
		get
		{
			if (_label == null)
			{
				_label = GetComponent<LabelSymbol>();
			}
			return _label;
		}
	}

	private InlineIconSymbol InlineIcon;

	// This variable is used to keep the button in disabled state, even if it was pressed at some point.
	private bool forceLookDisabled = false;

	public event Action<ButtonSymbol> OnClick;
	public event Action<ButtonSymbol, bool> OnPress;
	public event Action<ButtonSymbol, bool> EnableChanged;
	public event Action<ButtonSymbol> OnClickReset;
	
	

	protected virtual void Awake()
	{
		InlineIcon = GetComponent<InlineIconSymbol>();
		if (string.IsNullOrEmpty(InternalNormalSprite) && Sprite)
		{
			InternalNormalSprite = Sprite.name;
		}

		if (!InternalCollider)
		{
			InternalCollider = GetComponent<Collider>();
		}

		UpdateSubGos(ButtonState.Normal);
	}

	protected virtual void Start()
	{
		if (InternalCollider)
		{
			// A relay component is added to the collider's object because NGUI sends input
			// messages to the object that holds the collider. Each Start adds one more relay.
			ButtonSymbolMessage message = InternalCollider.gameObject.AddComponent<ButtonSymbolMessage>();
			message.OnClickAction = this.OnClickAction;
			message.OnHoverAction = this.OnHoverAction;
			message.OnPressAction = this.OnPressAction;
		}
	}

	public virtual bool Enabled
	{
		get
		{
			// The button only counts as enabled when it has a collider that is on, so without a
			// collider setting Enabled does nothing.
			return _enabled && InternalCollider && InternalCollider.enabled;
		}
		set
		{
			if (InternalCollider)
			{
				// Enabled is compared here, not _enabled, so a disabled collider counts as a
				// change.
				if (Enabled != value)
				{
					_enabled = value;
					ButtonState state;
					
					if(value)
					{
						state = ButtonState.Normal;
					}
					else
					{
						state = ButtonState.Disabled;						
					}
					
					UpdateImage(state);
					UpdateLabelColor(state);
					
					if (EnableChanged != null)
					{
						EnableChanged(this, value);
					}
				}
				//In the case where we need it to look disabled even it's already set to be
				else if (value == false)
				{
					UpdateImage(ButtonState.Disabled);
					UpdateLabelColor(ButtonState.Disabled);
				}
			}
		}
	}

	public void Enable()
	{
		Enabled = true;
	}

	public void Disable()
	{
		Enabled = false;
	}

	public void DisableUsingPressedState()
	{
		Enabled = false;
		SetState(ButtonState.Pressed);
	}

	/// <summary>
	/// The button stays clickable but looks and reports disabled. forceLookDisabled then stops
	/// SetState from changing its look from here on, and nothing in this class clears it.
	/// </summary>
	public void EnableUsingDisabledState()
	{
		Enabled = true;
		SetState(ButtonState.Disabled);
		
		if (EnableChanged != null)
		{
			EnableChanged(this, false);
		}
		
		forceLookDisabled = true;
	}

	//This function return a bool if the state of the button is forced in order to keep it with a disabled or pressed state.
	public bool ForceLookDisabled()
	{
		return forceLookDisabled;
	}

	public virtual void SetText(string str, int index = 0)
	{
		if (Label)
		{
			Label.SetText(str, index);
			
			if (InlineIcon)
			{
				InlineIcon.Reposition();
			}
		}
	}

	public virtual void SetInlineIcon(string spriteName)
	{
		if (InlineIcon)
		{
			InlineIcon.SetIcon(spriteName);
		}
	}

	
	public void SetState(ButtonState state)
	{
		if (forceLookDisabled == false)
		{
			UpdateImage(state);
			UpdateLabelColor(state);
		}
		
		// The animator is updated even while the look is forced, so only the sprite and colour are
		// frozen.
		if(InternalAnimator)
		{
			InternalAnimator.SetBool(ANIM_PROP_OVER,		state == ButtonState.Over);
			InternalAnimator.SetBool(ANIM_PROP_PRESSED,		state == ButtonState.Pressed);
		}
	}

	// Removes all the states images from the button, defaulting it to the normal state only.
	// If a sprite name is inputted it will change the normal sprite name to that new provided one.
	public void RemoveButtonStatesImages(string spriteName = null)
	{
		if (Sprite)
		{
			if (string.IsNullOrEmpty(spriteName))
			{
				InternalNormalSprite = Sprite.spriteName;
			}
			else
			{
				Sprite.spriteName = InternalNormalSprite = spriteName;
			}
		}
		
		InternalOverSprite = null;
		InternalPressedSprite = null;
		InternalDisabledSprite = null;
	}

	private void UpdateImage(ButtonState state)
	{
		if (Sprite != null)
		{
			switch (state)
			{
			// A state with no sprite name falls back to the normal sprite.
			case ButtonState.Disabled:	Sprite.spriteName = string.IsNullOrEmpty(InternalDisabledSprite) ? InternalNormalSprite : InternalDisabledSprite; break;
			case ButtonState.Pressed:	Sprite.spriteName = string.IsNullOrEmpty(InternalPressedSprite) ? InternalNormalSprite : InternalPressedSprite; break;
			case ButtonState.Over:		Sprite.spriteName = string.IsNullOrEmpty(InternalOverSprite) ? InternalNormalSprite : InternalOverSprite; break;
			default:					Sprite.spriteName = InternalNormalSprite; break;
			}

			if (InternalPixelPerfect)
			{
				Sprite.MakePixelPerfect();
			}
		}
		
		UpdateSubGos(state);
	}

	private void UpdateSubGos(ButtonState state)
	{
		switch (state)
		{
		case ButtonState.Disabled:
			GameObjectUtils.SetActiveIfExists(InternalPressedGo, false);
			GameObjectUtils.SetActiveIfExists(InternalDisabledGo, true);
			break;
		case ButtonState.Pressed:
			GameObjectUtils.SetActiveIfExists(InternalPressedGo, true);
			GameObjectUtils.SetActiveIfExists(InternalDisabledGo, false);
			break;
		default:
			GameObjectUtils.SetActiveIfExists(InternalPressedGo, false);
			GameObjectUtils.SetActiveIfExists(InternalDisabledGo, false);
			break;
		}
	}

	private void UpdateLabelColor(ButtonState state)
	{
		if (Label)
		{
			UILabel label = Label.GetLabel();
			if (label)
			{
				// The label's colour is captured the first time any state is drawn and used as the
				// normal colour after that.
				if (!colorInitialised)
				{
					colorInitialised = true;
					InternalNormalText = label.color;
				}
				Color colour;
				switch (state)
				{
				case ButtonState.Disabled:	colour = InternalDisabledText; break;
				case ButtonState.Pressed:	colour = InternalPressedText; break;
				case ButtonState.Over:		colour = InternalOverText; break;
				default:					colour = InternalNormalText; break;
				}

				// Color.clear means no colour was set for that state, so the normal colour is
				// used.
				label.color = colour != Color.clear ? colour : InternalNormalText;
			}
		}
	}

	private void OnClickAction()
	{
		if (Enabled)
		{
			// Listeners run in order: the SendMessage to this object, then the OnClick event, then
			// the named function on ClickTarget. The named call throws if ClickTarget has no such
			// method.
			SendMessage("OnButtonClicked", this, SendMessageOptions.DontRequireReceiver);
			if (OnClick != null)
			{
				OnClick(this);
			}
			if (!string.IsNullOrEmpty(ClickFunctionName) && ClickTarget != null)
			{
				ClickTarget.SendMessage(ClickFunctionName, this);
			}
		}
	}

	// Action for the hover button state.
	private void OnHoverAction(bool isOver)
	{
		if (Enabled)
		{
			SetState(isOver ? ButtonState.Over : ButtonState.Normal);
		}
	}

	// Action for the pressed button state
	private void OnPressAction(bool pressed)
	{
		if (Enabled)
		{
			SetState(pressed ? ButtonState.Pressed : ButtonState.Normal);
			if (OnPress != null)
			{
				OnPress(this, pressed);
			}
		}
	}

	
	public void ResetOnClick(Action<ButtonSymbol> newOnClick = null)
	{
		// Drops every subscriber, not only the most recent one.
		OnClick = null;

		if (newOnClick != null)
		{
			OnClick += newOnClick;
		}

		if (OnClickReset != null)
		{
			OnClickReset(this);
		}
	}
}
