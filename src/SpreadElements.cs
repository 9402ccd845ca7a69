using UnityEngine;

/// <summary>
/// Lays out its active children in a row, Spacing apart and centred on this object; elements
/// that change their visibility call Spread so their siblings close up.
/// </summary>
public class SpreadElements : MonoBehaviour
{
	public float Spacing = 100f;

	private void Start()
	{
		Spread();
	}

	public void Spread()
	{
		int active = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				active++;
			}
		}
		float x = -(active - 1) * Spacing / 2f;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				child.localPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
				x += Spacing;
			}
		}
	}
}
