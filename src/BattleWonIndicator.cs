using UnityEngine;

/// <summary>
/// Victory banner shown once the castle falls; StartShow plays its animation from the start.
/// </summary>
public class BattleWonIndicator : MonoBehaviour
{
	[SerializeField] private Animation showAnimation;

	public void StartShow()
	{
		if (showAnimation)
		{
			showAnimation.Stop();
			showAnimation.Play();
		}
	}
}
