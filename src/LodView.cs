using UnityEngine;

/// <summary>
/// Views at low level of detail: a skinned mesh is swapped for a plain mesh of its current pose, so
/// it is drawn without skinning.
/// </summary>
public static class LodView
{
	public static void UnSkin(SkinnedMeshRenderer skinnedMesh)
	{
		var mesh = new Mesh();
		skinnedMesh.BakeMesh(mesh);
		var go = skinnedMesh.gameObject;
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterials = skinnedMesh.sharedMaterials;
		skinnedMesh.enabled = false;
	}
}
