using UnityEngine;

/// <summary>
/// Shows progress as a row of chunks: the first total chunks are shown, and the first done of
/// those are filled.
/// </summary>
public class ProgressBarChunker : MonoBehaviour
{
	[SerializeField] private GameObject[] chunks;
	[SerializeField] private GameObject[] filledChunks;

	public void Setup(int done, int total)
	{
		for (int i = 0; i < chunks.Length; i++)
		{
			GameObjectUtils.SetActiveIfExists(chunks[i], i < total);
		}
		for (int i = 0; i < filledChunks.Length; i++)
		{
			GameObjectUtils.SetActiveIfExists(filledChunks[i], i < total && i < done);
		}
	}
}
