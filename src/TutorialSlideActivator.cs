/*
 * Opens the tutorial slide dialog for SlideId when clicked, either through OnClick or through
 * TutorialSlideClick; an empty id does nothing.
 */
using UnityEngine;

public class TutorialSlideActivator : MonoBehaviour
{
	public string SlideId;

	public TutorialSlideActivator()
	{
	}

	private void OnClick()
	{
		if (!string.IsNullOrEmpty(this.SlideId))
		{
			TutorialSlideDialog.ShowDialog(this.SlideId);
		}
	}

	public void TutorialSlideClick()
	{
		if (!string.IsNullOrEmpty(this.SlideId))
		{
			TutorialSlideDialog.ShowDialog(this.SlideId);
		}
	}
}
