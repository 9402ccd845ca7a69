/*
 * Draws a camera-facing bar whose x scale is the given fraction; Set hides the bar at full value.
 * A trailing damage bar holds for 0.25 s after a hit, then shrinks at 0.5 per second to the new
 * value. SetMana switches to mana mode, which hides the damage bar and colours by fullness.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
	private const float LowHealthRatio = 0.3f;

	public SpriteRenderer Bar;
	public SpriteRenderer DamageBar;

    public Color ManaBarFullColor;
    public Color ManaBarChargingColor;
	public Color EnemyColor;

	private bool isMana;
	private float damagePauseTime;

	private float Percent = 1;
	private float damagePercent = 1;

	public void Update()
	{
		if(this)
		{
			if (WorldView.Current)
			{
				transform.forward = WorldView.Current.Camera.theCamera.transform.forward;
			}
			else if (Camera.main != null)
			{
				transform.forward = Camera.main.transform.forward;
			}

			// For a drop from 1.0 to 0.6, the trailing bar holds 0.25 s, then closes the 0.4 gap
			// in 0.8 s.
			if (damagePercent > Percent && Time.time > damagePauseTime)
			{
				damagePercent -= Time.deltaTime * 0.5f;
				if (damagePercent < Percent)
				{
					damagePercent = Percent;
				}
				DamageBar.transform.localScale = new Vector3(damagePercent, 1.0f, 1.0f);
			}
		}
	}

	public void SetEnemy()
	{
		if (isMana)
		{
			return;
		}
	    
	    Bar.color = EnemyColor;
    }

    private void ColorMana()
    {
		if (!isMana)
		{
		   return;
		}

        if ( Percent >= 1 )
        {
            Bar.color = ManaBarFullColor;
        }
        else
        {
            Bar.color = ManaBarChargingColor;
        } 
    }

	public void SetMana()
	{
		isMana = true;
		Bar.color = ManaBarFullColor;
		DamageBar.enabled = false;
        ColorMana();
	}

    public void SetManaFull()
    {
        SetEnemy();
    }

	private void DamageValues(float percent)
	{
		// The pause only starts once the trailing bar has caught up, so hits landing during a
		// drain do not restart it.
		if (!isMana && percent < Percent && Percent == damagePercent)
		{
			damagePauseTime = Time.time + 0.25f;
		}
	}

	public void Set(float percent)
	{
		if (Percent != percent)
		{
			Bar.transform.localScale = new Vector3(percent, 1.0f, 1.0f);
			DamageValues(percent);
			Percent = percent;
            ColorMana();
		    this.gameObject.SetActive(percent < 1);
        }
	}

	public static HealthBar Create(Transform parent, float height)
	{
		var healthBar = ResourceLoader.Instance.LoadInto<HealthBar>(parent, Config.WorldConfig.healthBar, new Vector3(0, height, 0));
		return healthBar;
	}
}
