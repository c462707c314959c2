// Stand-in for the Unity engine: textures, sprites, materials, meshes, renderers and cameras.
// Nothing is drawn: each holds the state that the code sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBAFloat = 20 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public partial class Texture2D : Texture
    {
        private Color[] mPixels;
        public TextureFormat format { get; private set; }
        public byte[] RawData { get; private set; }
        public Texture2D(int pWidth, int pHeight) : this(pWidth, pHeight, TextureFormat.RGBA32, false) { }
        public Texture2D(int pWidth, int pHeight, TextureFormat pFormat, bool pMipChain) { width = pWidth; height = pHeight; format = pFormat; mPixels = new Color[pWidth * pHeight]; }
        public Texture2D(int pWidth, int pHeight, TextureFormat pFormat, bool pMipChain, bool pLinear) : this(pWidth, pHeight, pFormat, pMipChain) { }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.black, 16).ToArray()); return t; } }
        public Color GetPixel(int x, int y) { return mPixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color pColor) { if (x >= 0 && y >= 0 && x < width && y < height) mPixels[y * width + x] = pColor; }
        public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
        public void SetPixels(Color[] pColors) { mPixels = (Color[])pColors.Clone(); }
        public Color32[] GetPixels32() { return mPixels.Select(c => (Color32)c).ToArray(); }
        public void SetPixels32(Color32[] pColors) { mPixels = pColors.Select(c => (Color)c).ToArray(); }
        public void Apply() { }
        public void Apply(bool pUpdateMipmaps) { }
        public void Apply(bool pUpdateMipmaps, bool pMakeNoLongerReadable) { }
        public bool Resize(int pWidth, int pHeight) { width = pWidth; height = pHeight; mPixels = new Color[pWidth * pHeight]; return true; }
        /// <summary>Keeps the file's bytes and reads a PNG's size from its header; the pixels stay blank.</summary>
        public bool LoadImage(byte[] pData)
        {
            if (pData == null || pData.Length < 24) return false;
            RawData = pData;
            if (pData[0] == 0x89 && pData[1] == 0x50) Resize(ReadInt(pData, 16), ReadInt(pData, 20));
            return true;
        }
        public void LoadRawTextureData(byte[] pData) { RawData = pData; }
        public void ReadPixels(Rect pSource, int pDestX, int pDestY) { }
        public byte[] EncodeToPNG() { return RawData ?? new byte[0]; }
        private static int ReadInt(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D pTexture, Rect pRect, Vector2 pPivot) { return new Sprite { texture = pTexture, rect = pRect, name = pTexture?.name }; }
        public static Sprite Create(Texture2D pTexture, Rect pRect, Vector2 pPivot, float pPixelsPerUnit) { return Create(pTexture, pRect, pPivot); }
    }

    public partial class TextAsset : Object
    {
        private readonly byte[] mBytes;
        public TextAsset() : this("") { }
        public TextAsset(string pText) { mBytes = System.Text.Encoding.UTF8.GetBytes(pText); }
        internal TextAsset(byte[] pBytes) { mBytes = pBytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes); } }
        public byte[] bytes { get { return mBytes; } }
    }

    public partial class Shader : Object
    {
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
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public bool HasProperty(string pName) { return mValues.ContainsKey(pName); }
        public void SetColor(string pName, Color pValue) { mValues[pName] = pValue; }
        public Color GetColor(string pName) { return mValues.TryGetValue(pName, out var v) && v is Color c ? c : Color.white; }
        public void SetFloat(string pName, float pValue) { mValues[pName] = pValue; }
        public float GetFloat(string pName) { return mValues.TryGetValue(pName, out var v) && v is float f ? f : 0f; }
        public void SetInt(string pName, int pValue) { mValues[pName] = (float)pValue; }
        public int GetInt(string pName) { return (int)GetFloat(pName); }
        public void SetVector(string pName, Vector4 pValue) { mValues[pName] = pValue; }
        public Vector4 GetVector(string pName) { return mValues.TryGetValue(pName, out var v) && v is Vector4 f ? f : Vector4.zero; }
        public void SetTexture(string pName, Texture pValue) { mValues[pName] = pValue; }
        public Texture GetTexture(string pName) { return mValues.TryGetValue(pName, out var v) ? v as Texture : null; }
        public void SetTextureOffset(string pName, Vector2 pValue) { mValues[pName + "_ST_offset"] = pValue; }
        public Vector2 GetTextureOffset(string pName) { return mValues.TryGetValue(pName + "_ST_offset", out var v) && v is Vector2 o ? o : Vector2.zero; }
        public void SetTextureScale(string pName, Vector2 pValue) { mValues[pName + "_ST_scale"] = pValue; }
        public void SetFloat(int pId, float pValue) { mValues["#" + pId] = pValue; }
        public void SetColor(int pId, Color pValue) { mValues["#" + pId] = pValue; }
        public void SetTexture(int pId, Texture pValue) { mValues["#" + pId] = pValue; }
        public bool SetPass(int pPass) { return true; }
        public void EnableKeyword(string pKeyword) { mValues["kw:" + pKeyword] = true; }
        public void DisableKeyword(string pKeyword) { mValues.Remove("kw:" + pKeyword); }
    }

    public partial class Renderer : Component
    {
        private Material[] mMaterials = { new Material((Shader)null) };
        // material and materials give the renderer copies of its own, made at their first use (a
        // copy made by Instantiate shares the original's materials until then), as Unity does.
        [System.NonSerialized] private bool mInstanced;
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material material { get { return materials.Length > 0 ? mMaterials[0] : null; } set { sharedMaterial = value; mInstanced = true; } }
        public Material sharedMaterial { get { return mMaterials.Length > 0 ? mMaterials[0] : null; } set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; } }
        public Material[] materials { get { if (!mInstanced) { mInstanced = true; mMaterials = mMaterials.Select(m => m != null ? new Material(m) : null).ToArray(); } return mMaterials; } set { mMaterials = value; mInstanced = true; } }
        public Material[] sharedMaterials { get { return mMaterials; } set { mMaterials = value; } }
        public int sortingOrder { get; set; }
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
    public partial class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public partial class LineRenderer : Renderer
    {
        private Vector3[] mPositions = new Vector3[0];
        public int positionCount { get { return mPositions.Length; } set { Array.Resize(ref mPositions, value); } }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int i, Vector3 p) { mPositions[i] = p; }
        public Vector3 GetPosition(int i) { return mPositions[i]; }
        public void SetPositions(Vector3[] p) { mPositions = (Vector3[])p.Clone(); }
    }

    public partial class LODGroup : Component { public int lodCount { get { return 0; } } }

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
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } set { } }
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int targetDisplay { get; set; }
        public Matrix4x4 projectionMatrix { get { return mProjection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } set { mProjection = value; } }
        private Matrix4x4? mProjection;
        public void ResetProjectionMatrix() { mProjection = null; }
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } set { } }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public void Render() { }
        public Ray ScreenPointToRay(Vector3 pPoint)
        {
            float lY = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), lX = lY * aspect;
            var lDirection = new Vector3((pPoint.x / pixelWidth * 2f - 1f) * lX, (pPoint.y / pixelHeight * 2f - 1f) * lY, 1f);
            return new Ray(transform.position, transform.TransformDirection(lDirection));
        }
        public Vector3 WorldToScreenPoint(Vector3 pPoint)
        {
            var l = transform.InverseTransformPoint(pPoint);
            float lY = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), lX = lY * aspect;
            return new Vector3((l.x / l.z / lX + 1f) * 0.5f * pixelWidth, (l.y / l.z / lY + 1f) * 0.5f * pixelHeight, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 pPoint)
        {
            float lY = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), lX = lY * aspect;
            return transform.TransformPoint(new Vector3((pPoint.x / pixelWidth * 2f - 1f) * lX * pPoint.z, (pPoint.y / pixelHeight * 2f - 1f) * lY * pPoint.z, pPoint.z));
        }
        public Vector3 WorldToViewportPoint(Vector3 pPoint) { var s = WorldToScreenPoint(pPoint); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
    }
    public partial class RenderTexture : Texture
    {
        public RenderTexture(int pWidth, int pHeight, int pDepth) { width = pWidth; height = pHeight; }
        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        public void Release() { }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public static partial class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
        public static float ambientIntensity { get; set; } = 1f;
        public static bool fog { get; set; }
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
        public LightShadows shadows { get; set; }
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; }
        public static float dpi { get { return 96f; } }
        public static void SetResolution(int pWidth, int pHeight, bool pFullScreen) { width = pWidth; height = pHeight; fullScreen = pFullScreen; }
    }
    public partial struct LayerMask
    {
        private static readonly System.Collections.Generic.List<string> sNames = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value { get; set; }
        public static implicit operator int(LayerMask pMask) { return pMask.value; }
        public static implicit operator LayerMask(int pValue) { return new LayerMask { value = pValue }; }
        /// <summary>A layer of the project's tag manager; a name not seen before takes the next free layer.</summary>
        public static int NameToLayer(string pName) { int i = sNames.IndexOf(pName); if (i < 0 && sNames.Count < 32) { sNames.Add(pName); i = sNames.Count - 1; } return i; }
        public static string LayerToName(int pLayer) { return pLayer >= 0 && pLayer < sNames.Count ? sNames[pLayer] : ""; }
        public static int GetMask(params string[] pNames) { int m = 0; foreach (var n in pNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }
    public static partial class Graphics
    {
        public static void DrawMeshNow(Mesh pMesh, Matrix4x4 pMatrix) { }
        public static void DrawMeshNow(Mesh pMesh, Vector3 pPosition, Quaternion pRotation) { }
        public static void Blit(Texture pSource, RenderTexture pDest) { }
    }
    public static partial class QualitySettings
    {
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() { return sLevel; }
        public static void SetQualityLevel(int pIndex, bool pApplyExpensiveChanges = true) { sLevel = pIndex; }
        private static int sLevel = 5;
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
    }
    public static partial class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
    public enum CursorLockMode { None, Locked, Confined }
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
        public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
        public void Apply() { }
    }
}
