/*
 * Merges the enabled skinned meshes under a set of game objects into fewer skinned meshes, with
 * one new game object per batch. Bake gathers the renderers and SplitIntoBatches groups them by
 * material and vertex count. BakeToBatch merges each group into one mesh whose renderer carries
 * every source bone, with bone weights shifted to index the merged bone list. CloneMesh copies
 * only the vertex attributes selected in AttributesToBake. The source renderers are disabled once
 * baked, and their bones then drive the merged mesh.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public sealed partial class MeshBaker
{
    /// <summary>
    /// Bit flags read by CloneMesh; UV1 selects the mesh's uv2 channel and UV2 selects its uv3
    /// channel.
    /// </summary>
    public enum Attributes
    {
        Color = 1 << 1,
        Tangent = 1 << 2,
        Normal = 1 << 3,
        UV = 1 << 4,
        UV1 = 1 << 5,
        UV2 = 1 << 6
    }

    public Attributes AttributesToBake { get; set; }

    /// <summary>
    /// Stays below 65535, the most vertices that a mesh with 16-bit indices can address.
    /// </summary>
    private const int VertexLimitPerBatch   = 65000;

    public GameObject[] Bake(IEnumerable meshes)
    {
        var meshesList = new List<SkinnedMeshRenderer>();

        foreach (GameObject m in meshes)
        {
            foreach (Animation anim in m.GetComponentsInChildren<Animation>())
            {
                // The source renderers are disabled after baking, so culling based on them would
                // stop animating the bones that the merged mesh depends on.
                anim.cullingType = AnimationCullingType.AlwaysAnimate;
            }

            meshesList.AddRange(m.GetComponentsInChildren<SkinnedMeshRenderer>());
        }

        // This also drops renderers disabled by an earlier bake, so baking the same objects a
        // second time adds nothing.
        meshesList.RemoveAll(r => r.enabled == false);

        var meshBatches = SplitIntoBatches(meshesList.ToArray());
        return Array.ConvertAll(meshBatches, renderers => BakeToBatch(renderers).gameObject);
    }

    private GameObject BakeToBatch(SkinnedMeshRenderer[] sourceRenderers)
    {
        // Every batch shares one material and is never empty, so the first renderer stands for all
        // of them.
        var mat = sourceRenderers[0].sharedMaterial ?? sourceRenderers[0].material;

        var batchObj = new GameObject(mat.name);

        var mr = batchObj.AddComponent<SkinnedMeshRenderer>();
        mr.material = mat;
        mr.quality = SkinQuality.Bone1;
        mr.useLightProbes = true;
        mr.receiveShadows = true;
        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        // Fixed bounds 1000 units wide take the place of per-frame bound updates while the bones
        // move the merged mesh.
        mr.localBounds = new Bounds(Vector3.zero, Vector3.one * 1000);
        mr.updateWhenOffscreen = false;

        var batchBakedMesh = new Mesh();
        var newBoneWeights = new List<BoneWeight>();
        var newBones = new List<Transform>();
        var newCombineInstances = new List<CombineInstance>();

        var boneIndex = 0;
        for (var r = 0; r < sourceRenderers.Length; r++)
        {
            var thisRenderer = sourceRenderers[r];
            // With an identity local transform the renderer sits exactly on its parent, so the
            // parent's localToWorldMatrix below places its vertices in world space.
            thisRenderer.transform.localPosition = Vector3.zero;
            thisRenderer.transform.localRotation = Quaternion.identity;
            thisRenderer.transform.localScale = Vector3.one;

            // Copy orig weights and bones
            var oldMesh = thisRenderer.sharedMesh;
            newBones.AddRange(thisRenderer.bones);

            var baked = new Mesh();
            thisRenderer.BakeMesh(baked);

            foreach (var bw in oldMesh.boneWeights)
            {
                var newbw = bw;
                // Offsets indices into the merged bone list: if the first renderer has 20 bones,
                // the second renderer's bone 3 becomes bone 23.
                newbw.boneIndex0 += boneIndex;
                newbw.boneIndex1 += boneIndex;
                newbw.boneIndex2 += boneIndex;
                newbw.boneIndex3 += boneIndex;
                newBoneWeights.Add(newbw);
            }

            boneIndex += thisRenderer.bones.Length;

            // Combine the baked meshes together!
            var instance = new CombineInstance
            {
                mesh = CloneMesh(thisRenderer.sharedMesh),
                transform = thisRenderer.transform.parent.localToWorldMatrix
            };

            // The clone keeps the source triangles and the selected attributes but takes the posed
            // vertices from BakeMesh.
            instance.mesh.vertices = baked.vertices;

            thisRenderer.enabled = false; // disable after gathering mesh info
            newCombineInstances.Add(instance);
        }

        mr.bones = newBones.ToArray();
        // Merges everything into one submesh and applies each instance's matrix; vertices are
        // appended in renderer order, which is the order of newBoneWeights.
        batchBakedMesh.CombineMeshes(newCombineInstances.ToArray(), true, true);

        // Set the bind poses.
        var bindposes = new List<Matrix4x4>();
        for (int i = 0; i < newBones.Count; i++)
        {
            // batchObj is a new root object at the origin, so its worldToLocalMatrix is identity
            // and each bind pose is the bone's current worldToLocalMatrix, matching the
            // world-space vertices.
            bindposes.Add(newBones[i].worldToLocalMatrix * mr.transform.worldToLocalMatrix);
        }
        // These are set after CombineMeshes because the clones carry empty bone data.
        batchBakedMesh.boneWeights = newBoneWeights.ToArray();
        batchBakedMesh.bindposes = bindposes.ToArray();

        mr.sharedMesh = batchBakedMesh;
        mr.sharedMesh.Optimize();

        return batchObj;
    }

    /// <summary>
    /// Each returned batch shares one material and stays within VertexLimitPerBatch, unless a
    /// single mesh exceeds the limit by itself. Renderers without a mesh are dropped, and empty
    /// batches are not returned.
    /// </summary>
    private SkinnedMeshRenderer[][] SplitIntoBatches(SkinnedMeshRenderer[] meshRenderers)
    {
        // Group by material first
        var matGroups = new List<List<SkinnedMeshRenderer>>();
        foreach (var m in meshRenderers)
        {
            var mat = m.sharedMaterial ?? m.material;
            var matGroup = matGroups.Find(a => (a[0].sharedMaterial ?? a[0].material) == mat);
            if (matGroup == null)
            {
                matGroup = new List<SkinnedMeshRenderer>();
                matGroups.Add(matGroup);
            }
            matGroup.Add(m);
        }

        // Next, make groups and ensure each group is within the vertices limit
        var groups = new List<List<SkinnedMeshRenderer>>();
        foreach (var matGroup in matGroups)
        {
            var numVerts = 0;
            var curGroup = new List<SkinnedMeshRenderer>();
            groups.Add(curGroup);
            foreach (var m in matGroup)
            {
                if (!m.sharedMesh) continue; // skip null mesh
                numVerts += m.sharedMesh.vertexCount;
                // A new group starts when a mesh would push the count over the limit: with meshes
                // of 40000, 30000 and 20000 vertices, the groups are [40000] and [30000, 20000].
                if (numVerts > VertexLimitPerBatch)
                {
                    numVerts = m.sharedMesh.vertexCount;
                    curGroup = new List<SkinnedMeshRenderer>();
                    groups.Add(curGroup);
                }

                curGroup.Add(m);
            }
        }

        // A first mesh that is over the limit by itself leaves the group opened before it empty,
        // and a material group made only of mesh-less renderers stays empty; both kinds are
        // dropped here.
        groups.RemoveAll(g => g.Count == 0);
        var result = new SkinnedMeshRenderer[groups.Count][];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = groups[i].ToArray();
        }

        return result;
    }

    private Mesh CloneMesh(Mesh source)
    {
        var mesh = new Mesh();
        mesh.vertices = source.vertices;
        mesh.boneWeights = new BoneWeight[0];
        mesh.bindposes = new Matrix4x4[0];
        mesh.triangles = source.triangles;
        // With the UV | Normal setting used by ModelFactory, only uv and normals are copied and
        // the other channels stay null.
        mesh.uv = (AttributesToBake & Attributes.UV) == 0 ? null : source.uv;
        mesh.uv2 = (AttributesToBake & Attributes.UV1) == 0 ? null : source.uv2;
        mesh.uv3 = (AttributesToBake & Attributes.UV2) == 0 ? null : source.uv3;
        mesh.colors32 = (AttributesToBake & Attributes.Color) == 0 ? null : source.colors32;
        mesh.normals = (AttributesToBake & Attributes.Normal) == 0 ? null : source.normals;
        mesh.tangents = (AttributesToBake & Attributes.Tangent) == 0 ? null : source.tangents;

        return mesh;
    }

    private bool AssertSameBatch(IList<SkinnedMeshRenderer> renderers)
    {
        return AssertSameMaterial( renderers ) && AssertVertexLimit( renderers );
    }

    private bool AssertSameMaterial(IList<SkinnedMeshRenderer> renderers)
    {
        // Materials are compared by reference, as SplitIntoBatches groups them.
        foreach (var m in renderers)
        {
            if ((m.sharedMaterial ?? m.material) != (renderers[0].sharedMaterial ?? renderers[0].material))
            {
                return false;
            }
        }
        return true;
    }

    private bool AssertVertexLimit(IEnumerable renderers)
    {
        var numVerts = 0;
        foreach (SkinnedMeshRenderer m in renderers)
        {
            numVerts += m.sharedMesh.vertexCount;
        }

        return (numVerts <= VertexLimitPerBatch);
    }
}
