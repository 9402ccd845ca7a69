/*
 * Cuts holes in a combined ground mesh under buildings that have baseplates and are not moving,
 * then merges each such baseplate's mesh in, with UVs resampled from the ground. On Awake, Setup
 * takes the ground vertices in world space and builds two lookups: triangle start offsets by the
 * tile holding each triangle's bounding-box centre, and the nearest vertex to each rounded grid
 * point. AddBaseplate, RemoveBaseplate and entity move events only set a dirty flag, so Update
 * runs RepokeNow at most once per frame. RepokeNow rebuilds from a copy of the original mesh and
 * renews the event subscriptions through SetHoleEntities; OnDestroy drops those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CanvasHolePoker : MonoBehaviour
{
    [SerializeField]
    public MeshFilter meshFilter;

    /// <summary>
    /// Registered baseplates. Every entry's entity is subscribed for move events, but only entries
    /// whose entity is not moving get a hole.
    /// </summary>
    private List<BuildingWithBaseplateViewComponent> baseplates = new List<BuildingWithBaseplateViewComponent>();
    /// <summary>
    /// Entities currently subscribed. SetHoleEntities replaces the list as a whole so that the
    /// previous entries can be unsubscribed first.
    /// </summary>
    private List<TileEntity> holeEntities;
    /// <summary>
    /// Set by Setup and Repoke and cleared at the end of RepokeNow, so several changes in one frame
    /// cause a single rebuild.
    /// </summary>
    private bool dirty;

    /// <summary>
    /// Shared mesh taken at setup. It is never destroyed here, and every rebuild starts from a copy
    /// of it.
    /// </summary>
    private Mesh originalMesh;
    /// <summary>
    /// Maps a tile key to the starting offsets in the triangle index array (multiples of 3) of
    /// every triangle assigned to that tile.
    /// </summary>
    private Dictionary<int, List<int>> tileTrianglesByIndex = new Dictionary<int, List<int>>();
    /// <summary>
    /// Maps a grid-point key to the index of the vertex nearest that integer point. Triangle keys
    /// use floored positions, while these keys use rounded ones.
    /// </summary>
    private Dictionary<int, int> verticesByTileIndex = new Dictionary<int, int>();

    internal static int GetTileIndex(int x, int y)
    {
        // Offsets both coordinates by 4096 and shifts x into the upper 16 bits. For example, (0,0)
        // gives 4096*65536 + 4096 = 268439552. Keys stay distinct while y+4096 fits in 16 bits,
        // that is, y from -4096 to 61439.
        return ((x + 4096) << 16) + (y + 4096);
    }

    private void Awake()
    {
        // Builds the lookups before the first Update can try to rebuild.
        Setup();
    }

    private void Setup()
    {
        // Saved so that the temporary drop to y=0 below can be undone at the end of Setup.
        var pos = transform.position;

        // better would be do this on other level - this is all coode for the combined mesh.
        var tempPos = pos;
        tempPos.y = 0;
        transform.position = tempPos;

        originalMesh = meshFilter.sharedMesh;
        // An unreadable mesh leaves both lookups as they are and dirty false, so nothing is
        // rebuilt until Repoke is called.
        if (!originalMesh.isReadable)
        {
            Logger.Error(ErrorCodes.MeshUnreadable, "Mesh should be readable ", originalMesh);
            return;
        }

        tileTrianglesByIndex.Clear();
        // World-space vertices shared by both lookup builders; only their x and z are used.
        var posPointedVertices = Array.ConvertAll(originalMesh.vertices, vert => meshFilter.transform.TransformPoint(vert));
        PopulateTileTriangles(posPointedVertices);
        PopulateVerticesByTileIndex(posPointedVertices, originalMesh.vertexCount);

        transform.position = pos;

        // Schedules the first rebuild so that baseplates added before the first Update are
        // applied.
        dirty = true;
    }

    /// <summary>
    /// Assigns each triangle to exactly one tile: the floored x/z of its bounding-box centre. For
    /// example, vertices at (2,5), (3,5) and (2,6) give a centre of (2.5,5.5), which falls in tile
    /// (2,5).
    /// </summary>
    private void PopulateTileTriangles(Vector3[] verts)
    {
        var triangles = originalMesh.triangles;
        var numIndices = triangles.Length;

        // The loop reads three indices per pass, so it expects the index count to be a multiple of
        // 3.
        for (var i = 0; i < numIndices;)
        {
            var index0 = triangles[i++];
            var index1 = triangles[i++];
            var index2 = triangles[i++];

            var v0 = verts[index0];
            var v1 = verts[index1];
            var v2 = verts[index2];

            var v02 = new Vector2(v0.x, v0.z);
            var v12 = new Vector2(v1.x, v1.z);
            var v22 = new Vector2(v2.x, v2.z);

            var mid = GetTriangleMid(v02, v12, v22);
            var tileIdx = GetTileIndex(Mathf.FloorToInt(mid.x), Mathf.FloorToInt(mid.y));
            List<int> tris;
            if (!tileTrianglesByIndex.TryGetValue(tileIdx, out tris))
            {
                tris = new List<int>();
                // The list gets the triangle's first offset, i-3, after the three reads have
                // advanced i.
                tileTrianglesByIndex.Add(tileIdx, tris);
            }

            // Starting index of the triangle
            tris.Add(i - 3);
        }
    }

    /// <summary>
    /// For each grid point that some vertex rounds to, keeps the vertex closest to that point. For
    /// example, vertices at x 1.9 and 2.05 with the same z both round to 2; their squared distances
    /// are 0.01 and 0.0025, so the second one is kept.
    /// </summary>
    private void PopulateVerticesByTileIndex(Vector3[] verts, int numVerts)
    {
        for (var i = 0; i < numVerts; ++i)
        {
            var v = verts[i];

            var iTileX = Mathf.RoundToInt(v.x);
            var iTileY = Mathf.RoundToInt(v.z);
            var tileIdx = GetTileIndex(iTileX, iTileY);

            // 4 neighbouring tiles. Note, the vert might be within both 1-lower and 1-upper tile bounds.
            // So we deal with 1-lower at this round, and when we reach the 1-upper tile, we'll compare. as we're clamping to the nearest integer. Anyway ...
            int iPrev;
            if (verticesByTileIndex.TryGetValue(tileIdx, out iPrev))
            {
                // Compare vertex distances from tile center
                var prevVert = verts[iPrev];
                var prevDx = prevVert.x - iTileX;
                prevDx *= prevDx;
                var prevDy = prevVert.z - iTileY;
                prevDy *= prevDy;
                var newDx = v.x - iTileX;
                newDx *= newDx;
                var newDy = v.z - iTileY;
                newDy *= newDy;

                // The strict comparison means that on a tie the earlier vertex is kept.
                if (newDx + newDy < prevDx + prevDy)
                {
                    // The new one is closer to the tile center, store new vertex
                    verticesByTileIndex[tileIdx] = i;
                }
            }
            else
            {
                verticesByTileIndex[tileIdx] = i;
            }
        }
    }

    private static Vector2 GetTriangleMid(Vector2 v0, Vector2 v1, Vector2 v2)
    {
        // Returns the centre of the axis-aligned bounding box rather than the centroid. For (0,0),
        // (2,0) and (0,1) it gives (1,0.5) where the centroid would be (0.667,0.333). The Vector3
        // result drops its zero z when converted to Vector2.
        var max = new Vector3(Mathf.Max(v0.x, v1.x, v2.x), Mathf.Max(v0.y, v1.y, v2.y));
        var min = new Vector3(Mathf.Min(v0.x, v1.x, v2.x), Mathf.Min(v0.y, v1.y, v2.y));
        var mid = (min + max) * 0.5f;
        return mid;
    }

    private void HandleEntityMoved(EntityPosition obj)
    {
        // Unity's bool conversion is false once the component is destroyed, so late events are
        // ignored.
        if (this)
        {
            Repoke();
        }
    }

    private void OnDestroy()
    {
        // Passing null unsubscribes every entity that is currently held.
        SetHoleEntities(null);
    }

    private void Update()
    {
        if (dirty)
        {
            // Rebuilds at most once per frame, whatever number of Repoke calls came before.
            RepokeNow();
        }
    }

    public void Repoke()
    {
        // Only marks the mesh for rebuild; the work happens in the next Update.
        dirty = true;
    }

    private void RepokeNow()
    {
        // Every baseplate entity is subscribed, including moving ones, so that a later move event
        // or finish of a move triggers a rebuild.
        var holesOfFinishedBuildings = baseplates.ConvertAll(bp => bp.Entity);
        // A building without a Selectable, or one not being moved, gets a hole; a dragged building
        // leaves the ground intact until it finishes or cancels.
        var holesOfStationaryBuildings = baseplates.FindAll(bp => bp.Entity.Selectable == null || !bp.Entity.Selectable.Moving);
        SetHoleEntities(holesOfFinishedBuildings);

        var pos = transform.position;
        var ypos = pos.y;

        // better would be do this on other level - this is all coode for the combined mesh.
        pos.y = 0;
        // The transform is flattened while meshes are built, because PrepareExtraMesh reads its
        // worldToLocalMatrix. The y value is restored at the end.
        transform.position = pos;

        var previousMesh = meshFilter.sharedMesh;
        // Destroys the mesh made by the previous rebuild, but never the original.
        if (previousMesh != null && previousMesh != originalMesh) Destroy(previousMesh);

        // With no stationary baseplates, the ground shows the uncut original mesh.
        if (holesOfStationaryBuildings.Count == 0)
        {
            meshFilter.mesh = originalMesh;
        }
        else
        {
            var holes = new List<Vector3>();
            foreach (var baseplate in holesOfStationaryBuildings)
            {
                var entity = baseplate.Entity;
                var bounds = entity.Position.TopLeft;
                // The floored top-left corner in model coordinates, with model y as the row and z
                // set to 0.
                bounds = new Vector3(Mathf.Floor(bounds.x), Mathf.Floor(bounds.y), 0);
                var holePos = Vector3.zero;
                var t = entity.TemplateAsBuilding;
                holePos.y = 0;
                // Lists every cell of the footprint. For example, width 2 and height 3 at (10,4)
                // give six cells, x 10..11 by y 4..6.
                while (holePos.y < t.height)
                {
                    holePos.x = 0;
                    while (holePos.x < t.width)
                    {
                        var holePosition = bounds + holePos;
                        holes.Add(holePosition);

                        holePos.x += 1;
                    }
                    holePos.y += 1;
                }
            }

            var holeTileIndexes = holes.ConvertAll(holePosition =>
            {
                // Takes the cell centre (+0.5) into view space and floors its x/z, the same
                // flooring used for triangle keys.
                var v = TileViewUtils.ModelToView(holePosition + new Vector3(0.5f, 0.5f));
                var tileIdx = GetTileIndex(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.z));
                return tileIdx;
            });

            // Edits a copy so that originalMesh stays whole for later rebuilds.
            var newMesh = Instantiate(originalMesh);
            var tris = newMesh.triangles;
            var triStartIndexesToRemove = new List<int>();
            foreach (var i in holeTileIndexes)
            {
                List<int> found;
                if (tileTrianglesByIndex.TryGetValue(i, out found))
                {
                    triStartIndexesToRemove.AddRange(found);
                }
                else
                {
                    // A hole cell with no ground triangle is only logged and adds nothing to
                    // remove.
                    Logger.Warn("No triangles found for index " + i);
                }
            }

            // Duplicates come when two cells map to one tile. They must be removed so that the new
            // array size below is right, and the offsets must be sorted because the copy only
            // walks forward.
            if (triStartIndexesToRemove.Count > 0)
            {
                // Sort them and remove duplicates
                triStartIndexesToRemove = triStartIndexesToRemove.Distinct().ToList();
                triStartIndexesToRemove.Sort();

                // Removing triangles from the triangle array
                var newTris = new int[tris.Length - triStartIndexesToRemove.Count * 3];
                var srcIdx = 0;
                var destIdx = 0;
                foreach (var triStartIdxToRemove in triStartIndexesToRemove)
                {
                    var count = triStartIdxToRemove - srcIdx;
                    Array.Copy(tris, srcIdx, newTris, destIdx, count);

                    srcIdx = triStartIdxToRemove + 3; // Skip over removed one
                    destIdx += count;
                }

                // Copies whatever follows the last removed triangle.
                if (srcIdx < tris.Length)
                {
                    var remaining = (tris.Length - srcIdx);
                    Array.Copy(tris, srcIdx, newTris, destIdx, remaining);
                    srcIdx += remaining;
                    destIdx += remaining;
                }

                // Only the index buffer shrinks; vertices of removed triangles stay in the mesh,
                // unreferenced.
                newMesh.triangles = newTris;
            }

            var combines = new List<CombineInstance>
            {
                new CombineInstance {mesh = newMesh}
            };

            // The cut ground comes first, followed by one baseplate mesh per stationary building.
            combines.AddRange(holesOfStationaryBuildings.Select(baseplate => PrepareExtraMesh(baseplate)));
            meshFilter.mesh = new Mesh();
            // The submeshes are merged and transforms ignored, because PrepareExtraMesh already
            // placed the baseplate vertices in this mesh's local space.
            meshFilter.mesh.CombineMeshes(combines.ToArray(), true, false);
            foreach (var combine in combines)
            {
                // The sources are runtime copies (the cut ground and the instantiated baseplates),
                // so they are destroyed once combined. An entry whose mesh is null is skipped.
                if (combine.mesh != null) Destroy(combine.mesh);
            }
        }

        // Cleared only after a full rebuild; the early return in Setup never reaches this point.
        dirty = false;

        pos.y = ypos;
        transform.position = pos;
    }

    public void AddBaseplate(BuildingWithBaseplateViewComponent buildingWithBaseplateViewComponent)
    {
        baseplates.Add(buildingWithBaseplateViewComponent);
        // The change takes effect on the next Update.
        Repoke();
    }

    public void RemoveBaseplate(BuildingWithBaseplateViewComponent buildingWithBaseplateViewComponent)
    {
        baseplates.Remove(buildingWithBaseplateViewComponent);
        // List.Remove drops only the first matching entry.
        Repoke();
    }

    /// <summary>
    /// Returns a copy of the baseplate's mesh with its vertices moved into this mesh's local space.
    /// Each UV channel that the ground mesh has is resampled bilinearly from the ground vertices
    /// nearest the four grid points around each baseplate vertex, so the baseplate matches the
    /// ground's texturing.
    /// </summary>
    private CombineInstance PrepareExtraMesh(BuildingWithBaseplateViewComponent baseplate)
    {
        var baseplateTransform = baseplate.transform;
        var bp = baseplateTransform;
        var p = bp.position;
        // Moves the baseplate object itself to world y=0; this is not restored.
        bp.position = new Vector3(p.x, 0f, p.z);
        var mesh = baseplate.baseplatePrefab.sharedMesh;
        if (!mesh.isReadable)
        {
            Logger.Error(ErrorCodes.MeshUnreadable, "Mesh should be readable ", mesh);
            // The returned entry has a null mesh, which RepokeNow skips when destroying.
            return new CombineInstance();
        }

        // Maps baseplate local space to world space and then into the ground mesh's local space.
        Matrix4x4 extraToMainTx = meshFilter.transform.worldToLocalMatrix * baseplateTransform.localToWorldMatrix;

        // Works on a copy so that the prefab's shared mesh is untouched; RepokeNow destroys this
        // copy after combining.
        mesh = Instantiate(mesh);
        var transformedVertices = Array.ConvertAll(mesh.vertices, v => extraToMainTx.MultiplyPoint(v));

        //World space positions for sampling
        var main_space_vertices = Array.ConvertAll(mesh.vertices, v => baseplateTransform.TransformPoint(v));
        var triangles = mesh.triangles;

        //Only perform remaping for vertex attributes that are declared in the main mesh
        var uv0 = mesh.uv;
        var uv1 = mesh.uv2;
        var uv2 = mesh.uv3;
        var uv3 = mesh.uv4;

        var origUv0 = originalMesh.uv;
        var origUv1 = originalMesh.uv2;
        var origUv2 = originalMesh.uv3;
        var origUv3 = originalMesh.uv4;

        // An empty ground channel is treated as absent, so nothing is resampled for it.
        if (origUv0 != null && origUv0.Length == 0) origUv0 = null;
        if (origUv1 != null && origUv1.Length == 0) origUv1 = null;
        if (origUv2 != null && origUv2.Length == 0) origUv2 = null;
        if (origUv3 != null && origUv3.Length == 0) origUv3 = null;

        //Need to create new arrays if they don't exist in the original mesh - they will be filled by interpolation
        if (origUv0 != null && (uv0 == null || uv0.Length == 0)) uv0 = new Vector2[mesh.vertexCount];
        if (origUv1 != null && (uv1 == null || uv1.Length == 0)) uv1 = new Vector2[mesh.vertexCount];
        if (origUv2 != null && (uv2 == null || uv2.Length == 0)) uv2 = new Vector2[mesh.vertexCount];
        if (origUv3 != null && (uv3 == null || uv3.Length == 0)) uv3 = new Vector2[mesh.vertexCount];

        for (var vi = 0; vi < mesh.vertexCount; vi++)
        {
            var zPos3d = main_space_vertices[vi];
            // Floors to the surrounding grid cell, with fx and fz in [0,1). For example, (3.25,
            // 7.5) gives corners (3,7), (4,7), (3,8) and (4,8) with fx 0.25 and fz 0.5.
            int tx = Mathf.FloorToInt(zPos3d.x), tz = Mathf.FloorToInt(zPos3d.z);

            var fx = zPos3d.x - tx;
            var fz = zPos3d.z - tz;

            var v00 = GetTileIndex(tx, tz);
            var v10 = GetTileIndex(tx + 1, tz);
            var v01 = GetTileIndex(tx, tz + 1);
            var v11 = GetTileIndex(tx + 1, tz + 1);

            int i00, i10, i01, i11;
            // All four corners must have a nearest vertex; otherwise the UV is left as it was (the
            // baseplate's own value or zero) and a warning is logged.
            if (verticesByTileIndex.TryGetValue(v00, out i00) &&
                verticesByTileIndex.TryGetValue(v10, out i10) &&
                verticesByTileIndex.TryGetValue(v01, out i01) &&
                verticesByTileIndex.TryGetValue(v11, out i11))
            {
                // The x+1 corner goes into InterpolateUV's second index and the z+1 corner into
                // its third, so its first lerps run along x by fx and the last one runs along z by
                // fz.
                if (origUv0 != null) InterpolateUV(origUv0, uv0, vi, i00, i10, i01, i11, fx, fz);
                if (origUv1 != null) InterpolateUV(origUv1, uv1, vi, i00, i10, i01, i11, fx, fz);
                if (origUv2 != null) InterpolateUV(origUv2, uv2, vi, i00, i10, i01, i11, fx, fz);
                if (origUv3 != null) InterpolateUV(origUv3, uv3, vi, i00, i10, i01, i11, fx, fz);
            }
            else
            {
                Logger.Warn("Missing vertex index " + v00 + " " + tx + "," + tz + " -> " + verticesByTileIndex.ContainsKey(v00) + "; " +
                    v10 + " " + (tx + 1) + "," + tz + " -> " + verticesByTileIndex.ContainsKey(v10) + "; " +
                    v01 + " " + tx + "," + (tz + 1) + " -> " + verticesByTileIndex.ContainsKey(v01) + "; " +
                    v11 + " " + (tx + 1) + "," + (tz + 1) + " -> " + verticesByTileIndex.ContainsKey(v11) + "; "
                );
            }
        }

        mesh.vertices = transformedVertices;
        mesh.uv = uv0;
        mesh.uv2 = uv1;
        mesh.uv3 = uv2;
        mesh.uv4 = uv3;
        // Assigned after the vertices so that the indices refer to the new vertex array.
        mesh.triangles = triangles;

        return new CombineInstance {mesh = mesh};
    }

    /// <summary>
    /// Bilinear blend: two lerps by gxfrac, then one by gyfrac. For example, corners (0,0), (1,0),
    /// (0,1) and (1,1) with fractions 0.25 and 0.5 give (0.25,0.5).
    /// </summary>
    private static void InterpolateUV(Vector2[] sourceUV, Vector2[] destUV, int destIndex, int v00, int v01, int v10, int v11, float gxfrac, float gyfrac)
    {
        var c00 = sourceUV[v00];
        var c01 = sourceUV[v01];
        var c10 = sourceUV[v10];
        var c11 = sourceUV[v11];
        var px0 = c00 + (c01 - c00) * gxfrac;
        var px1 = c10 + (c11 - c10) * gxfrac;
        destUV[destIndex] = px0 + (px1 - px0) * gyfrac;
    }

    private void SetHoleEntities(List<TileEntity> newHoleEntities)
    {
        // Unsubscribes every entity in the old list first, so that entities no longer present stop
        // triggering rebuilds.
        if (holeEntities != null)
        {
            foreach (var te in holeEntities)
            {
                te.Position.Moved -= HandleEntityMoved;

                var selectable = te.Selectable;
                if(selectable != null)
                {
                    selectable.FinishedMoving -= Selectable_FinishedMoving;
                    selectable.CancelledMoving -= Selectable_CancelledMoving;
                }
            }
        }

        if (newHoleEntities != null)
        {
            foreach (var te in newHoleEntities)
            {
                // Removing before adding keeps at most one handler per event, even when an entity
                // appears in both lists.
                te.Position.Moved -= HandleEntityMoved;
                te.Position.Moved += HandleEntityMoved;

                var selectable = te.Selectable;
                // An entity without a Selectable only gets the Moved subscription.
                if(selectable != null)
                {
                    selectable.FinishedMoving -= Selectable_FinishedMoving;
                    selectable.FinishedMoving += Selectable_FinishedMoving;
                    selectable.CancelledMoving -= Selectable_CancelledMoving;
                    selectable.CancelledMoving += Selectable_CancelledMoving;
                }
            }
        }

        holeEntities = newHoleEntities;
    }

    /// <summary>
    /// A cancelled move triggers a rebuild so that the hole comes back at the entity's position.
    /// </summary>
    private void Selectable_CancelledMoving(EntitySelectable selectable)
    {
        if(this)
        {
            Repoke();
        }
    }

    /// <summary>
    /// A finished move triggers a rebuild so that the hole is cut at the new position, since moving
    /// entities are skipped while the move is under way.
    /// </summary>
    private void Selectable_FinishedMoving(EntitySelectable selectable, Vector3 position)
    {
        if(this)
        {
            Repoke();
        }
    }
}
