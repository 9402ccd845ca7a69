using UnityEngine;

/// <summary>
/// Gives an effect back once it has played: at DestroyInSecs (a Time.time), or DEFAULT_LIFETIME
/// seconds after it started when none was set. A pooled model goes back to its pool, anything else
/// is destroyed; the releaser removes itself first, as a pooled model must carry no logic.
/// </summary>
public class VFXAutoReleaser : MonoBehaviour
{
	public const float DEFAULT_LIFETIME = 5f;

	public float DestroyInSecs;

	void Start()
	{
		if (DestroyInSecs <= 0f)
		{
			DestroyInSecs = Time.time + DEFAULT_LIFETIME;
		}
	}

	void Update()
	{
		if (Time.time < DestroyInSecs)
		{
			return;
		}

		Destroy(this);
		var model = GetComponent<Model>();
		if (model)
		{
			model.Release();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
