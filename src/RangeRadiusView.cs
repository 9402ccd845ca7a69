/*
 * Shows minimum and maximum range rings. SetRange orders the two values, hides a ring whose range
 * is below 1, and otherwise scales it by its base scale times GetScale. Create undoes the parent's
 * x scale so ring size does not depend on it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RangeRadiusView : MonoBehaviour
{
	public Transform MinObj;
	public Transform MaxObj;
	public float MinScale = 1;
	public float MaxScale = 1;
	public float MinRange = 3;
	public float MaxRange = 6;

	public void SetRange(float min, float max)
	{
		MinRange = Mathf.Min(min, max);
		MaxRange = Mathf.Max(min, max);

		if (MinObj)
		{
			if (MinRange < 1)
			{
				MinObj.gameObject.SetActive(false);
			}
			else
			{
				MinObj.gameObject.SetActive(true);
				MinObj.localScale = Vector3.one * MinScale * GetScale(MinRange);
			}
		}

		if (MaxObj)
		{
			if (MaxRange < 1)
			{
				MaxObj.gameObject.SetActive(false);
			}
			else
			{
				MaxObj.gameObject.SetActive(true);
				MaxObj.localScale = Vector3.one * MaxScale * GetScale(MaxRange);
			}
		}
	}

	public static RangeRadiusView Create(Transform parent)
	{
		GameObject go = ResourceLoader.Instance.LoadInto(parent, Config.WorldConfig.rangeRadius, Vector3.zero);
		if (go)
		{
		    go.transform.localScale = Vector3.one / parent.localScale.x;
			return go.GetComponent<RangeRadiusView>();
		}
		return null;
	}

	private float GetScale(float radius)
	{
		// A radius of 3 gives 5, that is, twice the radius minus one.
		return (radius - 0.5f) * 2f;
	}
}
