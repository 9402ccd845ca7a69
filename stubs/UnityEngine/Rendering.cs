// Stand-in for Unity's rendering types (Unity engine): textures, materials, shaders, sprites, meshes,
// renderers and render settings hold their properties and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's texture, material, shader, mesh and renderer types as plain property
    /// holders: Texture2D keeps a colour array, Material keeps properties and keywords in a
    /// name-keyed dictionary, Mesh keeps arrays and can merge them, and drawing, GPU and quality
    /// calls do nothing.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Resize(width, height);
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
            return true;
        }

        /// <summary>
        /// An out-of-range coordinate is dropped here; Unity clamps or repeats it by wrapMode.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color; }
        public Color32[] GetPixels32() { return Array.ConvertAll(m_Pixels, c => (Color32)c); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
        /// <summary>
        /// Apply and both ReadPixels do nothing, so pixels change only through SetPixel and
        /// SetPixels; Unity uploads to the GPU and reads the active render target.
        /// </summary>
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        /// <summary>
        /// Always fails and leaves the texture unchanged; Unity decodes PNG or JPG data into it.
        /// </summary>
        public bool LoadImage(byte[] data) { return false; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

        public int depth { get; set; }
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
        public bool Create() { return true; }
        public void Release() { }
        public void DiscardContents() { }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum TextureWrapMode
    {
    }

    public enum TextAlignment
    {
        Center,
        Right
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader shader;
            // Any name gives a shader, made once and cached; Unity returns null for a shader it
            // cannot find.
            if (!s_Shaders.TryGetValue(name, out shader)) s_Shaders[name] = shader = new Shader { name = name };
            return shader;
        }
        public static void WarmupAllShaders() { }
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; } = -1;
        public int renderQueue { get; set; } = 2000;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (var pair in source.m_Properties) m_Properties[pair.Key] = pair.Value;
        }

        internal override Object CloneAsset() { return new Material(this); }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string name, T defaultValue)
        {
            object value;
            return m_Properties.TryGetValue(name, out value) ? (T)value : defaultValue;
        }

        public bool HasProperty(string name) { return m_Properties.ContainsKey(name); }
        public void SetFloat(string name, float value) { m_Properties[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { m_Properties[name] = (float)value; }
        public void SetColor(string name, Color value) { m_Properties[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { m_Properties[name] = value; }
        public void SetTexture(string name, Texture value) { m_Properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_Properties[name + "_ST_Offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Properties[name + "_ST_Scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_Scale", Vector2.one); }
        public string[] shaderKeywords
        {
            get
            {
                var list = new List<string>();
                foreach (var key in m_Properties.Keys) if (key.StartsWith("keyword:")) list.Add(key.Substring(8));
                return list.ToArray();
            }
            set
            {
                foreach (var key in shaderKeywords) DisableKeyword(key);
                foreach (var key in value) EnableKeyword(key);
            }
        }

        public string GetTag(string tag, bool searchFallbacks) { return ""; }
        public void EnableKeyword(string keyword) { m_Properties["keyword:" + keyword] = true; }
        public void DisableKeyword(string keyword) { m_Properties.Remove("keyword:" + keyword); }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always false here; Unity reports true while any camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return false; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; }
        public bool useLightProbes { get; set; }
        public bool isPartOfStaticBatch { get { return false; } }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length > 0) m_Materials[0] = value; else m_Materials = new[] { value }; }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

        // Like Unity, the first access gives the renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                var shared = sharedMaterial;
                if (shared != null && !m_Instanced) { sharedMaterial = shared = new Material(shared); m_Instanced = true; }
                return shared;
            }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        /// <summary>
        /// Gives the shared materials without per-renderer copies; Unity instantiates each one on
        /// access.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }

        bool m_Instanced;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public SkinQuality quality { get; set; }
        public Bounds localBounds { get; set; }
        public bool updateWhenOffscreen { get; set; }

        // Without animation the posed mesh is the shared mesh.
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null) { mesh.Clear(); return; }
            mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
            mesh.normals = (Vector3[])sharedMesh.normals.Clone();
            mesh.uv = (Vector2[])sharedMesh.uv.Clone();
            mesh.triangles = (int[])sharedMesh.triangles.Clone();
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public class ParticleRenderer : Renderer
    {
        public float maxParticleSize { get; set; } = 0.25f;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        /// <summary>
        /// The same object as mesh; in Unity, reading mesh gives the filter its own copy of the
        /// shared mesh.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// Arrays are stored and returned as they are, so editing a returned array edits the mesh;
        /// Unity copies them on get and set.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; }
        public Vector2[] uv3 { get; set; }
        public Vector2[] uv4 { get; set; }
        public Vector4[] tangents { get; set; }
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get { return Array.ConvertAll(colors, c => (Color32)c); } set { colors = value == null ? new Color[0] : Array.ConvertAll(value, c => (Color)c); } }
        public bool isReadable { get { return true; } }
        public int[] triangles { get; set; } = new int[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return vertices.Length; } }

        /// <summary>
        /// Tangents, extra UV sets and bone weights survive here; Unity's Clear removes all vertex
        /// data.
        /// </summary>
        public void Clear()
        {
            vertices = normals = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void Optimize() { }

        /// <summary>
        /// Only positions and triangles are merged and mergeSubMeshes is ignored, so normals, UVs
        /// and colours are lost, unlike Unity; indices shift by the vertices already added, so with
        /// two 3-vertex meshes the second's triangle 0,1,2 becomes 3,4,5.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = verts.Count;
                foreach (var v in ci.mesh.vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                foreach (var t in ci.mesh.triangles) tris.Add(t + offset);
            }
            vertices = verts.ToArray();
            triangles = tris.ToArray();
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public enum SkinQuality
    {
        Bone1 = 1
    }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
    }

    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Color ambientLight { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
    }

    public enum LightmapsMode
    {
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
        public Texture2D lightmapFar { get { return lightmapColor; } set { lightmapColor = value; } }
        public Texture2D lightmapNear { get { return lightmapDir; } set { lightmapDir = value; } }
    }

    public sealed class LightProbes : Object
    {
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; }
        public static LightProbes lightProbes { get; set; }
    }

    public static class QualitySettings
    {
        public static float shadowDistance { get; set; } = 40f;
        public static void SetQualityLevel(int index) { }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Flat = 3
    }

    public enum ShadowCastingMode
    {
        Off,
        On
    }

    public enum CompareFunction
    {
        Less,
        Always
    }
}
