// Stand-in for the engine's rendering types (Texture2D, Material, Shader, Mesh, Renderer, Camera, Graphics, GL...): keep values, draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4 }
	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureWrapMode { Repeat = 0 }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	// Keeps its pixels; LoadImage reads the size of PNG/JPEG data.
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// format and mipmap are ignored and pixels are always held as Color32, whereas Unity
		/// stores the texture in the format it is given and can build mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		void Fill(Color32 c) { for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c; }
		static Texture2D s_White;
		// The engine's plain white 4x4 texture.
		public static Texture2D whiteTexture { get { if (s_White == null) { s_White = new Texture2D(4, 4); s_White.Fill(new Color32(255, 255, 255, 255)); } return s_White; } }
		public bool Resize(int width, int height)
		{
			m_Width = Math.Max(0, width); m_Height = Math.Max(0, height);
			m_Pixels = new Color32[m_Width * m_Height];
			return true;
		}

		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge, and wrapMode is ignored; Unity
		/// clamps or repeats them according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
		/// <summary>
		/// Does nothing here, since nothing is drawn; in Unity it uploads the pixel changes to the
		/// GPU.
		/// </summary>
		public void Apply() { }

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		/// <summary>
		/// Only the width and height are read from the data and the pixels are left cleared, unlike
		/// Unity, which decodes the image into the texture; markNonReadable is ignored.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) { Resize(8, 8); Fill(new Color32(255, 0, 255, 255)); return false; }
			Resize(w, h);
			return true;
		}
		// Packs the textures in rows (shelves) into this texture, growing it to a power of two up to maxAtlasSize;
		// returns each texture's rect in 0..1 UV space, in input order.
		public Rect[] PackTextures(Texture2D[] textures, int padding) { return PackTextures(textures, padding, 2048, false); }
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			int n = textures.Length;
			int[] px = new int[n], py = new int[n];
			int size = 1;
			for (int attempt = 0; attempt < 16; attempt++)
			{
				int x = 0, y = 0, row = 0, wmax = 0;
				for (int i = 0; i < n; i++)
				{
					int w = textures[i] != null ? textures[i].width : 0, h = textures[i] != null ? textures[i].height : 0;
					if (x > 0 && x + w > Math.Max(size, 1)) { x = 0; y += row + padding; row = 0; }
					px[i] = x; py[i] = y;
					x += w + padding; row = Math.Max(row, h); wmax = Math.Max(wmax, x);
				}
				int need = Math.Max(wmax, y + row);
				if (need <= size || size >= maximumAtlasSize) break;
				size = Math.Min(Mathf.NextPowerOfTwo(need), maximumAtlasSize);
			}
			Resize(size, size);
			Rect[] r = new Rect[n];
			for (int i = 0; i < n; i++)
			{
				Texture2D t = textures[i];
				if (t == null) { r[i] = new Rect(0f, 0f, 0f, 0f); continue; }
				for (int yy = 0; yy < t.height; yy++) for (int xx = 0; xx < t.width; xx++) SetPixel(px[i] + xx, py[i] + yy, t.GetPixel(xx, yy));
				r[i] = new Rect((float)px[i] / size, (float)py[i] / size, (float)t.width / size, (float)t.height / size);
			}
			return r;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
		internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			t.m_Pixels = (Color32[])m_Pixels.Clone();
			return t;
		}
	}

	public sealed class Texture3D : Texture
	{
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		public bool IsCreated() { return m_Created; }
		bool m_Created;
		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		Shader() { }
		/// <summary>
		/// isSupported is always true and renderQueue is always 2000 here, whereas Unity reports
		/// them per shader.
		/// </summary>
		public bool isSupported { get { return true; } }
		public int renderQueue { get { return 2000; } }
		/// <summary>
		/// Any non-null name gives a shader, created on first use and reused afterwards; Unity
		/// returns null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
			return s;
		}
	}

	// Named shader properties kept in a dictionary.
	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		HashSet<string> m_Keywords = new HashSet<string>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; renderQueue = source.renderQueue; }
		/// <summary>
		/// The text is ignored and a shader named "Custom/Material" is always used, while Unity
		/// builds the material from the shader source it is given.
		/// </summary>
		public Material(string contents) { shader = Shader.Find("Custom/Material"); }

		public Shader shader { get; set; }
		/// <summary>
		/// -1 is returned as is until it is set, whereas Unity's getter gives the shader's queue
		/// when no override is set.
		/// </summary>
		public int renderQueue { get; set; } = -1;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string n, T def) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : def; }
		/// <summary>
		/// Reports _Color and _MainTex as present on every material; in Unity the answer depends on
		/// what the shader declares.
		/// </summary>
		public bool HasProperty(string name) { return m_Props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : Color.clear); }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { m_Props[name] = value; }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 offset) { m_Props[name + "_ST.offset"] = offset; }
		public void SetTextureScale(string name, Vector2 scale) { m_Props[name + "_ST.scale"] = scale; }
		public bool SetPass(int pass) { return true; }
		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) return;
			m_Props = new Dictionary<string, object>(mat.m_Props);
			m_Keywords = new HashSet<string>(mat.m_Keywords);
		}
		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m.m_Props = new Dictionary<string, object>(m_Props);
			m.m_Keywords = new HashSet<string>(m_Keywords);
			return m;
		}
	}

	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		internal Dictionary<string, object> Props { get { return m_Props; } }
		public void Clear() { m_Props.Clear(); }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
	}

	public sealed class Mesh : Object
	{
		public Mesh() { }
		/// <summary>
		/// These arrays are stored and returned by reference, so editing a returned array changes
		/// the mesh; Unity copies them on every get and set.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds { get; set; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 mn = vertices[0], mx = vertices[0];
			foreach (Vector3 v in vertices) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
			Bounds b = new Bounds(); b.SetMinMax(mn, mx); bounds = b;
		}
		/// <summary>
		/// Both RecalculateNormals and Optimize are empty here; Unity computes normals from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void Optimize() { }
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		// Joins the meshes into this one: vertices moved by each instance's matrix, triangle indices offset.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>(); List<Vector3> n = new List<Vector3>(); List<Vector2> u = new List<Vector2>();
			List<Color> c = new List<Color>(); List<int> t = new List<int>(); List<BoneWeight> bw = new List<BoneWeight>();
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null) continue;
				int baseIndex = v.Count;
				foreach (Vector3 p in m.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
				foreach (Vector3 p in m.normals) n.Add(useMatrices ? ci.transform.MultiplyVector(p).normalized : p);
				u.AddRange(m.uv);
				c.AddRange(m.colors);
				bw.AddRange(m.boneWeights);
				foreach (int i in m.triangles) t.Add(i + baseIndex);
			}
			vertices = v.ToArray(); normals = n.Count == v.Count ? n.ToArray() : new Vector3[0]; uv = u.Count == v.Count ? u.ToArray() : new Vector2[0];
			colors = c.Count == v.Count ? c.ToArray() : new Color[0]; boneWeights = bw.Count == v.Count ? bw.ToArray() : new BoneWeight[0];
			triangles = t.ToArray();
			RecalculateBounds();
		}
	}
	public struct BoneWeight
	{
		public int boneIndex0 { get; set; }
		public int boneIndex1 { get; set; }
		public int boneIndex2 { get; set; }
		public int boneIndex3 { get; set; }
	}
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}
	public enum SkinQuality { Bone4 = 4 }

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Enabled = true;
		MaterialPropertyBlock m_Block;
		bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; } }
		// Reading material/materials makes this renderer's own copies, as the engine does.
		public Material material
		{
			get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { sharedMaterials = value; m_Instanced = true; }
		}
		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) { Material m = new Material(m_Materials[i]); m.name = m_Materials[i].name + " (Instance)"; m_Materials[i] = m; }
		}
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			if (properties == null) { m_Block = null; return; }
			m_Block = new MaterialPropertyBlock();
			foreach (var kv in properties.Props) m_Block.Props[kv.Key] = kv.Value;
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public SkinQuality quality { get; set; }
		public Bounds localBounds { get; set; }
	}

	// Keeps the projection settings; screen/world conversions are computed from them.
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> s_All = new List<Camera>();

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; } }
		Matrix4x4? m_Projection;
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Projection.HasValue) return m_Projection.Value;
				if (orthographic) { float h = orthographicSize, w = h * aspect; return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane); }
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set { m_Projection = value; }
		}
		public Rect pixelRect
		{
			get { Rect r = rect; float W = targetTexture != null ? targetTexture.width : Screen.width, H = targetTexture != null ? targetTexture.height : Screen.height; return new Rect(r.x * W, r.y * H, r.width * W, r.height * H); }
			set { float W = Screen.width, H = Screen.height; rect = new Rect(value.x / W, value.y / H, value.width / W, value.height / H); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		float m_Aspect = -1f;
		public float aspect { get { if (m_Aspect > 0f) return m_Aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } set { m_Aspect = value; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in s_All) if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.activeInHierarchy && c.m_GameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		/// <summary>
		/// s_Current is never assigned in this stub, so current is always null, whereas Unity sets
		/// it while a camera is rendering.
		/// </summary>
		public static Camera current { get { return s_Current; } }
		static Camera s_Current;
		internal override void EngineAttach() { s_All.Add(this); }
		internal override void EngineDetach() { s_All.Remove(this); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
			float w = clip.w != 0f ? clip.w : 1f;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			float z = position.z;
			float ndcZ;
			if (orthographic) { float n = nearClipPlane, f = farClipPlane; ndcZ = (-2f / (f - n)) * (-z) - (f + n) / (f - n); }
			else { Vector4 clipp = projectionMatrix * new Vector4(0f, 0f, -z, 1f); ndcZ = clipp.w != 0f ? clipp.z / clipp.w : 0f; }
			Vector4 p = inv * new Vector4(position.x * 2f - 1f, position.y * 2f - 1f, ndcZ, 1f);
			return p.w != 0f ? new Vector3(p.x / p.w, p.y / p.w, p.z / p.w) : new Vector3(p.x, p.y, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.width != 0f ? (p.x - r.x) / r.width : 0f, r.height != 0f ? (p.y - r.y) / r.height : 0f, p.z); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 b = ViewportToWorldPoint(new Vector3(p.x, p.y, farClipPlane));
			return new Ray(a, b - a);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class GL
	{
		public const int LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Color(Color c) { }
	}

	public sealed class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}
}
