using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A notification banner held by a ToastStacker. HasAppeared turns true once the stacker puts it
/// on screen.
/// </summary>
public class Toast : MonoBehaviour
{
	public LabelSymbol Labels;

	public bool HasAppeared { get; private set; }

	/// <summary>
	/// When a scheduled toast may appear, in Time.time; toasts added straight away never wait.
	/// </summary>
	public float AppearTime { get; set; }

	public bool Scheduled { get; set; }

	/// <summary>
	/// The notification's title and subtitle go to the first and second label.
	/// </summary>
	public void SetNotification(DefaultNotification notification)
	{
		if (Labels && notification != null)
		{
			Labels.SetText(Lang.Tran(notification.title), 0);
			Labels.SetText2(Lang.Tran(notification.subtitle));
		}
	}

	public void Appear()
	{
		gameObject.SetActive(true);
		HasAppeared = true;
	}
}
