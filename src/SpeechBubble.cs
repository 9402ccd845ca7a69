using UnityEngine;

/// <summary>
/// A line a troop says, shown over it in the UI until its time is up; then it destroys itself.
/// </summary>
public class SpeechBubble : MonoBehaviour
{
	public UILabel Label;

	private Transform target;
	private float timeLeft;

	public void Show(string text, Transform target, float duration)
	{
		this.target = target;
		timeLeft = duration;
		PopulateUtil.Populate(Label, text);
		UpdatePosition();
	}

	void LateUpdate()
	{
		timeLeft -= Time.deltaTime;
		// The bubble goes with its speaker, or when its time is up.
		if (!target || timeLeft <= 0f)
		{
			Destroy(gameObject);
			return;
		}
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (target)
		{
			transform.position = TileViewUtils.UIPositionFromWorldView(target.position, transform);
		}
	}
}
