using UnityEngine;

/// <summary>
/// Restarts an effect's animation each time the effect is enabled, and tells whether it still
/// plays, so the owner can switch the effect off once it is done.
/// </summary>
public class VFXResetter : MonoBehaviour
{
	[SerializeField] private Animation vfxAnimation;

	void Awake()
	{
		if (!vfxAnimation)
		{
			vfxAnimation = GetComponent<Animation>();
		}
	}

	void OnEnable()
	{
		if (vfxAnimation)
		{
			vfxAnimation.Stop();
			vfxAnimation.Play();
		}
	}

	public bool isPlaying()
	{
		return vfxAnimation && vfxAnimation.isPlaying;
	}
}
