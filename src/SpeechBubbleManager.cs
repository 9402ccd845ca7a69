using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Lets troops speak one at a time: while a bubble is up, no other troop starts one. A bubble says
/// one of its group's messages, picked at random.
/// </summary>
public class SpeechBubbleManager
{
	public const float DEFAULT_DURATION = 3f;

	private SpeechBubble current;

	/// <summary>
	/// Returns null when a bubble is already up, or the group has no message or no prefab.
	/// </summary>
	public SpeechBubble TryShow(SpeechBubbleGroupTemplate group, Transform speaker)
	{
		if (current || group == null || group.messages.Length == 0 || group.prefab == null || !WorldView.Current)
		{
			return null;
		}

		var prefab = ResourceLoader.Instance.Load(group.prefab) as GameObject;
		if (!prefab)
		{
			return null;
		}

		var bubble = NGUITools.AddChild(WorldView.Current.OverlayUi.gameObject, prefab).GetComponent<SpeechBubble>();
		if (bubble)
		{
			string message = group.messages[Random.Range(0, group.messages.Length)];
			bubble.Show(Lang.Tran(message), speaker, group.duration > 0f ? group.duration : DEFAULT_DURATION);
			current = bubble;
		}
		return bubble;
	}
}
