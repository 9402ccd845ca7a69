/*
 * Fades a HUD in and out through one visibility value that runs from 0 (hidden) to 1 (shown), set
 * at once or tweened by HOTween. Each write to VisiblityAnimation sets the alpha of the enclosing
 * UIPanel and slides every listed screen anchor between an offset and its anchored place.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public abstract class BaseHudUi : MonoBehaviour {

	public const float HudVisibleAnimationTime = 1.5f;

	[SerializeField]
	protected System.Collections.Generic.List<UIAnchor> screenAnchors;

	public bool CanExit = true;

    public virtual void Close()
    {
        Destroy(gameObject);
    }

	private Tweener tween = null;

	private float _visibiltyAni = 1;

	private UIPanel panel = null;

	public virtual void SetVisible(bool visible, bool animated = false) {
		// Killing the running tween first stops two tweens from driving the value together, so a
		// reversed request during a fade starts from the current partial value.
		if (tween != null) {
			tween.Kill();
			tween = null;
		}
		float target = visible ? 1.0f : 0.0f;

		// A fade that was just killed part way is not equal to the target, so it still proceeds.
		if (target == VisiblityAnimation) {
			return;
		}

		if (animated) {
			TweenParms parms = new TweenParms ();
			// HOTween sets the property by its name, so this string must match the property
			// exactly, and each tween step runs its setter.
			parms.Prop ("VisiblityAnimation", target);
			parms.Ease (visible ? EaseType.EaseOutCubic : EaseType.EaseInOutSine);
			tween = HOTween.To (this, HudVisibleAnimationTime, parms);
		} else {
			VisiblityAnimation = target; 
		}
	}

	public float VisiblityAnimation { 
		get { 
			return _visibiltyAni;
		} 
		set {
			_visibiltyAni = value;
			// The lookup is cached, but the RootUI panel is left out so this HUD never fades the
			// whole UI; in that case the lookup runs again on every write.
			if (panel == null) {
				panel = UIPanel.Find(transform);
				if (panel && panel.gameObject == RootUI.Instance.gameObject) {
					panel = null;
				}
			}
			if (panel) {
				panel.alpha = Mathf.Min (1.0f, value);
			}
			if (screenAnchors != null) {
				foreach (var a in screenAnchors) {
					if (a) {
						// A Bottom anchor at value 0 is offset (0, -25), at 0.5 it is (0, -12.5),
						// and at 1 it sits at zero.
						a.pixelOffset = Vector2.Lerp (GetAnchorOffset (a.side), Vector2.zero, value);
						a.enabled = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Top and bottom sides set y, left and right sides set x, and corners set both, so TopLeft
	/// with 25 gives (-25, 25); any other side gives zero.
	/// </summary>
	protected Vector2 GetAnchorOffset(UIAnchor.Side anchor, float amount = 25.0f) {
		Vector2 offset = Vector2.zero;

		switch (anchor) {
		case UIAnchor.Side.Bottom: {
			offset.y = -amount;
			break;
		}
		case UIAnchor.Side.BottomLeft:
		case UIAnchor.Side.BottomRight: {
			offset.y = -amount * 1.0f;
			break;
		}
		case UIAnchor.Side.Top: {
			offset.y = amount;
			break;
		}
		case UIAnchor.Side.TopLeft:
		case UIAnchor.Side.TopRight: {
			offset.y = amount * 1.0f;
			break;
		}
		}
		
		switch (anchor) {
		case UIAnchor.Side.BottomLeft:
		case UIAnchor.Side.TopLeft:
		case UIAnchor.Side.Left: {
			offset.x = -amount;
			break;
		}
		
		case UIAnchor.Side.BottomRight:
		case UIAnchor.Side.TopRight:
		case UIAnchor.Side.Right: {
			offset.x = amount;
			break;
		}
		}

		return offset;
	}
	
}
