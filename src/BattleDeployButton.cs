/*
 * Base class for a battle deploy button. It passes ButtonSymbol press and click events to public
 * callbacks and then to overridable hooks. Subclasses supply the radius view and the deploy
 * attempt. Selection turns the particle effect on or off, disables the button while selected and
 * tweens its scale. DeployBlockedByUI decides whether a touch over the UI should stop a
 * deployment.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public abstract class BattleDeployButton : MonoBehaviour, Symbolic {

	public bool Selected { get; protected set; }

	public bool HaveSpent { get; protected set;}

	public TroopTemplate TroopTemplate { get; protected set;}

	protected ButtonSymbol Button;

	public System.Action<BattleDeployButton, bool> OnPress;
	public System.Action<BattleDeployButton> OnClick;
	
	public ParticleSystem SelectedEffect;

	[SerializeField] protected ActionHighlightUi Highlight;

	/// <summary>
	/// This needs a ButtonSymbol on the same object. The handlers are hooked up here, and Highlight
	/// falls back to a child component when it is not assigned.
	/// </summary>
	public virtual void Awake () {
		Button = GetComponent<ButtonSymbol>();
		Button.OnPress += HandleOnPress;
		Button.OnClick += HandleOnClick;
		if(SelectedEffect) {
			SelectedEffect.enableEmission = false;
		}
		if(Highlight == null) {
			Highlight = GetComponentInChildren<ActionHighlightUi>();
		}
		CalculateOffsets();
	}

	public abstract DeployRadiusView CreateRadiusView();

	public abstract bool TryDeploy(Vector2 tile, bool withVisualisation);

	/// <summary>
	/// Outside listeners are called before the subclass hook.
	/// </summary>
	public void HandleOnPress(ButtonSymbol arg1, bool pressed) {
		if (OnPress != null) {
			OnPress(this, pressed);
		}
		WasPressed (pressed);
	}

	protected virtual void WasPressed(bool pressed) {

	}

	/// <summary>
	/// Outside listeners are called before the subclass click action.
	/// </summary>
	public void HandleOnClick(ButtonSymbol obj) { 
		if (OnClick != null) { 
			OnClick (this);	
		}
		DoClickAction ();
	}

	protected virtual void DoClickAction() {

	}

	protected void SetText(string text, int index = 0) {
		// With no LabelSymbol on this object, this call does nothing.
		LabelSymbol label = GetComponent<LabelSymbol>();
		if (label) {
			label.SetText (text, index);
		}
	}

	public virtual void SetSelection(bool selected) {

		Selected = selected;
		if(SelectedEffect) {
			SelectedEffect.enableEmission = selected;
		}
		// A selected button is disabled so it cannot be pressed again until it is deselected.
		if(selected) {
			if(Button != null) {
				Button.Disable ();
			}
		} else { 
			if (Button != null) {
				Button.Enable ();
			}
		}

		// scale the button when we want to show
		if(InternalSelectedScale > 0.0f && InternalSelectedScale != 1.0f) {
			// A scale of zero or below, or exactly 1, skips the tween. With the defaults,
			// selecting scales to 1.1 over 0.2 s and deselecting scales back to one.
			Vector3 s = Vector3.one;
			if(selected) {
				s *= InternalSelectedScale;
			}
			TweenScale th = TweenScale.Begin(gameObject, InternalSelectedScaleDuration, s);
			th.method = UITweener.Method.EaseInOut;
		}
	}

	public virtual bool CanDeploy() {
		return true;
	}

	public virtual void SetDragging(bool dragging) {
	}

	/// <summary>
	/// This returns true only while UI blocks the touch and the hovered object is a cancel button
	/// or belongs to a deploy button. When allowSelf is true, hovering over this same button does
	/// not block. Plain UI elements do not block.
	/// </summary>
	public bool DeployBlockedByUI(bool allowSelf) {
		if (RootUI.IsTouchBlockedByUI ()) {
			GameObject hovered = UICamera.hoveredObject;
			if (hovered != null) {
				DeployCancelButton cancel = hovered.GetComponentInChildren<DeployCancelButton> ();
				if (cancel != null) {
					return true;
				}
				// Children are searched first, then parents.
				BattleDeployButton bd = hovered.GetComponentInChildren<BattleDeployButton> ();
				if (bd == null) {
					bd = hovered.GetComponentInParent<BattleDeployButton> ();
				}
				if (bd != null) {
					if (!allowSelf || bd != this) {
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public float InternalSelectedScale = 1.1f;
	public float InternalSelectedScaleDuration = 0.2f;

	private void CalculateOffsets() {
	}
}
