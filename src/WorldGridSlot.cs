/*
 * Shows one fading tile highlight. The color setter stores the requested alpha as a target and
 * keeps the displayed alpha. Update lerps the displayed alpha toward the target, faster when it is
 * rising than when it is falling, and destroys the slot once it is almost gone with a zero target,
 * notifying Removed first. ShowAtTop and ShowAtBottom switch the material's depth test.
 */
using System;
using UnityEngine;

public class WorldGridSlot : MonoBehaviour
{
	public System.Action<WorldGridSlot> Removed;
	public SpriteRenderer Sprite;
	[NonSerialized] public float Alpha;
	private Material material;

	public int Hash {
		get;
		private set;
	}

	/// <summary>
	/// Starts invisible; the material instance is kept so OnDestroy can free it.
	/// </summary>
	void Awake ()
	{
		Color toColor = Sprite.color;
		toColor.a = 0;
		Sprite.color = toColor;
		material = Sprite.material;
	}

	void OnDestroy ()
	{
		Destroy (material);
	}

	public void Position (Transform parent, TilePosition pos)
	{
		Hash = pos.GetHashCode ();
		transform.parent = parent;
		transform.localPosition = new Vector3 (pos.x + 0.5f, 0.1f, pos.y+0.5f);
	}

	public void Hide ()
	{
		Alpha = 0;
	}

	void Update ()
	{
		if (Alpha != color.a) {
			Color c = Sprite.color;
			c.a = Mathf.Lerp(c.a, Alpha, Time.deltaTime * ((c.a > Alpha) ? 5 : 10));
			Sprite.color = c;

			// For example, a target of 0 with a displayed alpha of 0.04 destroys the slot.
			if (Mathf.Abs(Alpha - c.a) < 0.05f && Alpha <= 0) { // needed because sometimes the alpha gets frozen even though it remains visible ....
				if (Removed != null) {
					Removed(this);
				}
				Destroy(gameObject);
			}
		}
	}

    public Color color
    {
        get
        {
            return Sprite.color;
        }
        // Setting (1,0,0,0.5) while the displayed alpha is 0 changes the RGB at once; the alpha
        // stays at 0 and rises over the next frames.
        set { 
			Alpha = value.a;
			value.a = Sprite.color.a;
			Sprite.color = value; 
        }
    }
    public void ShowAtTop()
    {
        material.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
    }
    public void ShowAtBottom()
    {
        material.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Less);
    }
}
