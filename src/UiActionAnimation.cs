/*
 * Closes a UI object by playing its close animation, or by running its tweener and destroying the
 * object when it finishes, or else by destroying it at once.
 */
using UnityEngine;

public class UiActionAnimation : MonoBehaviour, IUIActionHandler
{
	[SerializeField]
	UnityEngine.Animation closeAimation;
	[SerializeField]
	UITweener closeTweener;

	public virtual void Close()
	{
		if ( closeAimation )
		{
			closeAimation.Play();
		}
		else if ( closeTweener )
		{
			closeTweener.SetOnFinished(() =>  Destroy(gameObject));
			closeTweener.Play(true);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
