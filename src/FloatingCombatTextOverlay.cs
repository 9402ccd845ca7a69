/*
 * Shows a floating combat number above a world position. Create loads the overlay prefab,
 * preferring the world config asset over the shared battle one. AddDamage sums hits into
 * totalAmount; the first hit with a position starts FloatUp, which moves the label up 55 units
 * over 1.5 s and fades it during the last 30%, while later hits rewrite the text and pulse the
 * scale. timeToAdd starts at 1.2 s and LateUpdate counts it down, so after 80% of the float the
 * overlay refuses further hits. With an onEnded callback the overlay is reset and handed back for
 * reuse; without one it is destroyed.
 */
using System;
using com.torvinex.wolf.config;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class FloatingCombatTextOverlay : MonoBehaviour
 {
	[SerializeField]
	private UILabel label;
	private Transform trans;
	private Vector3 worldPosition;
    private Vector3 initLblPos;
    private float initLblAlpha;
    private bool active;
    private float totalAmount;
    private float timeToAdd;

	/// <summary>
	/// Shared across all overlays and incremented on each FloatUp, so newer labels draw above older
	/// ones.
	/// </summary>
	private static int depth;
    [SerializeField]
    private string autobotTextColor = "[C10811FF]";
    [SerializeField]
    private string decepticonTextColor = "[5C2B85FF]";
    [SerializeField]
    private string entityHealTextColor = "[0F9D13FF]";
	/// <summary>
	/// This method returns null if we could not instantiate.
	/// </summary>
	public static FloatingCombatTextOverlay Create()
	{
		UnityAsset unityAsset = Config.WorldConfig.floatingCombatText ?? Config.SharedBaked.battleConfig.floatingCombatText;
		if (unityAsset != null)
		{
			UnityEngine.Object prefab = ResourceLoader.Instance.Load(unityAsset);
			if (prefab != null && WorldView.Current != null)
			{
                FloatingCombatTextOverlay floatTextOverlay = WorldView.Current.AddOverlayUiPrefab<FloatingCombatTextOverlay>( prefab );
				return floatTextOverlay;
			}
		}

		return null;
	}

	/// <summary>
	/// Records the label's prefab alpha and local position so every reuse restores them before
	/// floating.
	/// </summary>
	private void Awake()
	{
		trans = transform;
        if ( label )
        {
            initLblAlpha = label.alpha;
            initLblPos = label.transform.localPosition;
		}
    	Reset();
	}

	/// ---------------------------------------------------
	/// Intended to be called once per each attribute type.
	/// ---------------------------------------------------
	public void FloatUp(Vector3 worldPosition, string text, Action<FloatingCombatTextOverlay> onEnded = null)
	{ 
        this.worldPosition = worldPosition;
		float duration = 1.5f;
        timeToAdd = duration * 0.8f;
        if ( label )	
        {
            label.text = text;
            label.depth = depth++;
            label.alpha = initLblAlpha;
			active = true;

			Transform target = label.transform;
			target.localScale = Vector3.one;
			target.localPosition = initLblPos;
			// The true argument makes the move relative, so the label rises 55 units from
			// initLblPos.
			HOTween.To(target, duration, "localPosition", new Vector3(0, 55, 0), true, EaseType.EaseOutQuad, 0);
			
			// With a 1.5 s duration the fade waits 1.05 s and then runs for the remaining 0.45 s.
			var delayDuration = duration * 0.7f;
			var parms = new TweenParms();
			parms.Ease(EaseType.EaseInQuad);
			parms.Delay(delayDuration);
            parms.NewProp("alpha", 0f);
			if (onEnded != null)
			{
                parms.OnComplete(delegate (TweenEvent p_callbackData)
				{
                    // Guards against the overlay being destroyed before the fade completes.
                    if (this)
					{
                        Reset();
                        onEnded(this);
                    }
				});
			}
            HOTween.To(label, duration-delayDuration, parms);
        }

        // Ensure we have our position set before we render the first frame
        LateUpdate();

        // Without a callback the overlay is single-use: Reset zeroes timeToAdd, LateUpdate then
        // drives it negative so AddDamage rejects further hits, and the object is destroyed when
        // the float would end.
        if ( onEnded == null )
        {
            Reset();
            Destroy(gameObject, duration);
        }
	}

    protected void Reset()
    {
        active = false;
        totalAmount = 0;
        timeToAdd = 0f;
    }

	/// <summary>
	/// Returns false only once the stacking window has closed; zero damage or a null target still
	/// returns true but changes nothing.
	/// </summary>
	public bool AddDamage( AttackData attackData, CombatTextType combatTextType, Vector3? pos = null, Action<FloatingCombatTextOverlay> onEnded = null )
	{
        // Don't allow another floater to show that has already stacked
        if ( timeToAdd < 0 )
        {
        	return false;
        }

		if ( attackData.Damage != 0 && attackData.Target != null )
		{
			string textToDisplay = string.Empty;
	        totalAmount += attackData.Damage;
	        // Floors and then takes the absolute value: hits of 120.6 and 80.7 show 201, while a
	        // total of -12.3 floors to -13 and shows 13.
	        int value = Mathf.FloorToInt(totalAmount);
			value = Math.Abs(value);

			textToDisplay = CombatTextColour(combatTextType) + StringUtils.AddCommasToNumber(value);
	        // An overlay that is already floating, or a call with no position, only rewrites the
	        // text and pulses.
	        if ( !active && pos.HasValue )
	        {
				FloatUp( pos.Value, textToDisplay, onEnded ); 
	        }
	        else
	        {
		        if ( label )
		        {
					label.text = textToDisplay;
					Transform target = label.transform;
					target.localScale = Vector3.one;

					// The pulse scales to 1.2 over 0.1 s and the completion callback scales back
					// to 1 over another 0.1 s.
					float lifeTime = 0.1f;
					var scaleScalar = 1.2f;
					var localScale = "localScale";

					// create the tween param
					TweenParms tp = new TweenParms().Prop(localScale, new Vector3(scaleScalar, scaleScalar, 1f));
					tp.OnComplete(delegate(TweenEvent data)
					{
						HOTween.To(label.transform, lifeTime, new TweenParms().Prop(localScale, Vector3.one));
					});

					// start the scale up
                    HOTween.To(label.transform, lifeTime, tp);
                }
			}
		}
 
        return true;
	}

	private string CombatTextColour(CombatTextType combatTextType)
	{
		switch (combatTextType)
		{
			case CombatTextType.Autobot:
				return autobotTextColor;

			case CombatTextType.Decepticon:
				return decepticonTextColor;

			case CombatTextType.EntityHeal:
				return entityHealTextColor;

			// An unmatched type adds no colour prefix, leaving the label's default colour.
			default: // CombatTextType.None
				return string.Empty;
		}
	}

	protected void LateUpdate()
	{
        if (WorldView.Current != null && WorldView.Current.Camera != null && trans != null)
        {
            // position is world based
            trans.position = TileViewUtils.UIPositionFromWorldView( worldPosition, trans);

            // scale is based on camera distance
            trans.localScale = Vector3.one * 40f / WorldView.Current.Camera.CameraHeight;
        }

        timeToAdd -= Time.deltaTime;
    }
}
