// Stand-in for the Unity engine: textures, sprites, materials, meshes, renderers and cameras.
// Nothing is drawn: each holds the state that the code sets and reads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBAFloat = 20 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public partial class Texture2D : Texture
    {
        private Color[] mPixels;
        public TextureFormat format { get; private set; }
        public byte[] RawData { get; private set; }
        public Texture2D(int pWidth, int pHeight) : this(pWidth, pHeight, TextureFormat.RGBA32, false) { }
        public Texture2D(int pWidth, int pHeight, TextureFormat pFormat, bool pMipChain) { width = pWidth; height = pHeight; format = pFormat; mPixels = new Color[pWidth * pHeight]; }
        public Color32[] GetPixels32() { return mPixels.Select(c => (Color32)c).ToArray(); }
        public void SetPixels32(Color32[] pColors) { mPixels = pColors.Select(c => (Color)c).ToArray(); }
        public void Apply() { }
        public bool Resize(int pWidth, int pHeight) { width = pWidth; height = pHeight; mPixels = new Color[pWidth * pHeight]; return true; }
        /// <summary>Keeps the file's bytes and reads a PNG's size from its header; the pixels stay blank.</summary>
        public bool LoadImage(byte[] pData)
        {
            if (pData == null || pData.Length < 24) return false;
            RawData = pData;
            // Only a PNG's size is read, so a JPG or other file keeps the texture's earlier size
            // (2 by 2 when Resources loads it), where Unity decodes JPG as well and takes its
            // size.
            if (pData[0] == 0x89 && pData[1] == 0x50) Resize(ReadInt(pData, 16), ReadInt(pData, 20));
            return true;
        }
        /// <summary>
        /// Nothing is copied, so the pixels stay as they were, where Unity copies them from the
        /// active render target.
        /// </summary>
        public void ReadPixels(Rect pSource, int pDestX, int pDestY) { }
        /// <summary>
        /// This gives back the bytes of the loaded file, or an empty array, whatever pixels were
        /// set since, where Unity encodes the texture's current pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return RawData ?? new byte[0]; }
        private static int ReadInt(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot and the pixels per unit are not kept.
        /// </summary>
        public static Sprite Create(Texture2D pTexture, Rect pRect, Vector2 pPivot) { return new Sprite { texture = pTexture, rect = pRect, name = pTexture?.name }; }
        public static Sprite Create(Texture2D pTexture, Rect pRect, Vector2 pPivot, float pPixelsPerUnit) { return Create(pTexture, pRect, pPivot); }
    }

    public partial class TextAsset : Object
    {
        private readonly byte[] mBytes;
        public TextAsset() : this("") { }
        public TextAsset(string pText) { mBytes = System.Text.Encoding.UTF8.GetBytes(pText); }
        internal TextAsset(byte[] pBytes) { mBytes = pBytes; }
    }

    public partial class Shader : Object
    {
        /// <summary>
        /// A shader is made for any name, where Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string pName) { return new Shader { name = pName }; }
        public static int PropertyToID(string pName) { return pName.GetHashCode(); }
    }

    public partial class Material : Object
    {
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader pShader) { shader = pShader; name = pShader?.name; }
        public Material(Material pSource) { shader = pSource.shader; name = pSource.name; foreach (var p in pSource.mValues) mValues[p.Key] = p.Value; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        /// <summary>
        /// This offset is kept apart from SetTextureOffset("_MainTex"), where in Unity both are the
        /// same value.
        /// </summary>
        public Vector2 mainTextureOffset { get; set; }
        public void SetColor(string pName, Color pValue) { mValues[pName] = pValue; }
        public Color GetColor(string pName) { return mValues.TryGetValue(pName, out var v) && v is Color c ? c : Color.white; }
        public void SetFloat(string pName, float pValue) { mValues[pName] = pValue; }
        public float GetFloat(string pName) { return mValues.TryGetValue(pName, out var v) && v is float f ? f : 0f; }
        public void SetTexture(string pName, Texture pValue) { mValues[pName] = pValue; }
        public Texture GetTexture(string pName) { return mValues.TryGetValue(pName, out var v) ? v as Texture : null; }
        public void SetTextureOffset(string pName, Vector2 pValue) { mValues[pName + "_ST_offset"] = pValue; }
        public Vector2 GetTextureOffset(string pName) { return mValues.TryGetValue(pName + "_ST_offset", out var v) && v is Vector2 o ? o : Vector2.zero; }
        /// <summary>
        /// A value set by ID is stored apart from one set by name, so GetFloat with the matching
        /// name does not see it, where in Unity both refer to the same property.
        /// </summary>
        public void SetFloat(int pId, float pValue) { mValues["#" + pId] = pValue; }
        public bool SetPass(int pPass) { return true; }
        public void EnableKeyword(string pKeyword) { mValues["kw:" + pKeyword] = true; }
    }

    public partial class Renderer : Component
    {
        private Material[] mMaterials = { new Material((Shader)null) };
        // material and materials give the renderer copies of its own, made at their first use (a
        // copy made by Instantiate shares the original's materials until then), as Unity does.
        [System.NonSerialized] private bool mInstanced;
        public bool enabled { get; set; } = true;
        public Material material { get { return materials.Length > 0 ? mMaterials[0] : null; } set { sharedMaterial = value; mInstanced = true; } }
        public Material sharedMaterial { get { return mMaterials.Length > 0 ? mMaterials[0] : null; } set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; } }
        public Material[] materials { get { if (!mInstanced) { mInstanced = true; mMaterials = mMaterials.Select(m => m != null ? new Material(m) : null).ToArray(); } return mMaterials; } set { mMaterials = value; mInstanced = true; } }
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public Rendering.LightProbeUsage lightProbeUsage { get; set; }
        public virtual Bounds bounds
        {
            get
            {
                var lMesh = GetComponent<MeshFilter>()?.sharedMesh;
                if (lMesh == null) return new Bounds(transform.position, Vector3.zero);
                return transform.TransformBounds(lMesh.bounds);
            }
        }
    }
    public partial class MeshRenderer : Renderer { }

    public partial class LODGroup : Component { }

    public partial class MeshFilter : Component
    {
        private Mesh mMesh;
        public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; } }
        public Mesh mesh { get { return mMesh; } set { mMesh = value; } }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public partial class Camera : Behaviour
    {
        public static Camera main { get { return Engine.AllGameObjects(false).Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); } }
        public static Camera current { get { return main; } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        /// <summary>
        /// Setting the aspect has no effect, and the ratio always comes from the whole screen,
        /// where Unity lets code set it and otherwise takes it from the camera's pixel rect.
        /// </summary>
        public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// When no matrix has been set, this is always a perspective projection, even with
        /// orthographic on, where Unity then builds an orthographic one.
        /// </summary>
        public Matrix4x4 projectionMatrix { get { return mProjection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } set { mProjection = value; } }
        private Matrix4x4? mProjection;
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } set { } }
        /// <summary>
        /// The camera's rect and targetTexture are ignored, where Unity's pixel size follows them.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public void Render() { }
        /// <summary>
        /// The ray always comes from a perspective view from the camera's position, even when
        /// orthographic is on, unlike Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pPoint)
        {
            float lY = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), lX = lY * aspect;
            var lDirection = new Vector3((pPoint.x / pixelWidth * 2f - 1f) * lX, (pPoint.y / pixelHeight * 2f - 1f) * lY, 1f);
            return new Ray(transform.position, transform.TransformDirection(lDirection));
        }
        public Vector3 ScreenToWorldPoint(Vector3 pPoint)
        {
            float lY = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), lX = lY * aspect;
            return transform.TransformPoint(new Vector3((pPoint.x / pixelWidth * 2f - 1f) * lX * pPoint.z, (pPoint.y / pixelHeight * 2f - 1f) * lY * pPoint.z, pPoint.z));
        }
    }
    public partial class RenderTexture : Texture
    {
        public RenderTexture(int pWidth, int pHeight, int pDepth) { width = pWidth; height = pHeight; }
        public static RenderTexture active { get; set; }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public static partial class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
    }
    public partial class Light : Behaviour
    {
        public LightType type { get; set; }
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public int cullingMask { get; set; } = -1;
        public Texture cookie { get; set; }
        public float cookieSize { get; set; } = 10f;
        public float bounceIntensity { get; set; } = 1f;
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
    public partial struct LayerMask
    {
        private static readonly System.Collections.Generic.List<string> sNames = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value { get; set; }
        /// <summary>A layer of the project's tag manager; a name not seen before takes the next free layer.</summary>
        public static int NameToLayer(string pName) { int i = sNames.IndexOf(pName); if (i < 0 && sNames.Count < 32) { sNames.Add(pName); i = sNames.Count - 1; } return i; }
    }
    public static partial class Graphics
    {
        public static void DrawMeshNow(Mesh pMesh, Matrix4x4 pMatrix) { }
    }
    public static partial class QualitySettings
    {
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static void SetQualityLevel(int pIndex, bool pApplyExpensiveChanges = true) { sLevel = pIndex; }
        private static int sLevel = 5;
    }
    public static partial class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off, BlendProbes, UseProxyVolume, CustomProvided }
}

namespace UnityEngine
{
    /// <summary>A volume texture: its pixels are kept, nothing is drawn.</summary>
    public partial class Texture3D : Texture
    {
        private Color[] mPixels;
        public int depth { get; private set; }
        public TextureFormat format { get; private set; }
        public Texture3D(int pWidth, int pHeight, int pDepth, TextureFormat pFormat, bool pMipChain) { width = pWidth; height = pHeight; depth = pDepth; format = pFormat; mPixels = new Color[pWidth * pHeight * pDepth]; }
        public void SetPixels(Color[] pColors) { mPixels = (Color[])pColors.Clone(); }
        public void Apply() { }
    }
}
