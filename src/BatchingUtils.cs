/*
 * Moves particle systems under a root, root included, onto the foreground layer when their
 * renderer's shared material has the RenderType tag Batched.
 */
using UnityEngine;

public static class BatchingUtils
{
	public static void TakeParticleSystemsToForeground(GameObject root)
	{
		ParticleSystem[] psChildren;

		psChildren = root.GetComponentsInChildren<ParticleSystem>();

		foreach (var system in psChildren) {
			if (system.GetComponent<Renderer>().sharedMaterial
			    && system.GetComponent<Renderer>().sharedMaterial.GetTag("RenderType", false) == "Batched") {
				system.gameObject.layer = UnityEngine.LayerMask.NameToLayer("foreground");
			}
		}
	}
}
