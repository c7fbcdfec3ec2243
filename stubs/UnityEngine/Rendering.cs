// Stand-in for the Unity engine's rendering classes: renderers, materials, shaders, meshes, textures, sprites, cameras (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<int, Vector4> s_globals = new Dictionary<int, Vector4>();
		static readonly HashSet<string> s_keywords = new HashSet<string>();

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_ids.TryGetValue(name, out id)) s_ids[name] = id = s_ids.Count + 1;
			return id;
		}

		public static Shader Find(string name)
		{
			Shader s;
			// An unknown name makes a new shader, so Find never returns null here. Unity returns
			// null for a shader it cannot find.
			if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static void SetGlobalFloat(string name, float value) { s_globals[PropertyToID(name)] = new Vector4(value, 0f, 0f, 0f); }
		public static void SetGlobalColor(string name, Color value) { s_globals[PropertyToID(name)] = new Vector4(value.r, value.g, value.b, value.a); }
		internal static float GetGlobalFloatForTest(string name) { Vector4 v; s_globals.TryGetValue(PropertyToID(name), out v); return v.x; }
		public static void EnableKeyword(string keyword) { s_keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }
		internal static bool IsKeywordEnabledForTest(string keyword) { return s_keywords.Contains(keyword); }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		[Serializable]
		class Property
		{
			public int id;
			public Vector4 value;
		}

		[SerializeField] Shader m_Shader;
		[SerializeField] int m_RenderQueue = -1;
		[SerializeField] List<Property> m_Properties = new List<Property>();
		[SerializeField] List<string> m_Keywords = new List<string>();

		Material() { }
		public Material(Shader shader) { m_Shader = shader; }
		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			name = source.name;
			foreach (var p in source.m_Properties) m_Properties.Add(new Property { id = p.id, value = p.value });
			m_Keywords.AddRange(source.m_Keywords);
		}

		/// <summary>
		/// A stored -1 reads as 2000 because no shader data exists here. In Unity, -1 means the
		/// queue comes from the material's shader.
		/// </summary>
		public int renderQueue { get { return m_RenderQueue < 0 ? 2000 : m_RenderQueue; } set { m_RenderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { var v = GetVector("_MainTex_Offset"); return new Vector2(v.x, v.y); } set { SetVector("_MainTex_Offset", value); } }

		Property Find(int id, bool create)
		{
			var p = m_Properties.Find(x => x.id == id);
			if (p == null && create) m_Properties.Add(p = new Property { id = id });
			return p;
		}
		Vector4 Get(int id) { var p = Find(id, false); return p == null ? default(Vector4) : p.value; }

		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { Find(nameID, true).value = new Vector4(value, 0f, 0f, 0f); }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { Find(nameID, true).value = new Vector4(value.r, value.g, value.b, value.a); }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { var v = Get(nameID); return new Color(v.x, v.y, v.z, v.w); }
		public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
		public void SetVector(int nameID, Vector4 value) { Find(nameID, true).value = value; }
		public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
		public Vector4 GetVector(int nameID) { return Get(nameID); }
		/// <summary>
		/// The texture is ignored and nothing is stored. Unity keeps it on the material under that
		/// property.
		/// </summary>
		public void SetTexture(string name, Texture value) { }
		public void EnableKeyword(string keyword) { if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		internal float GetFloatForTest(string name) { return Get(Shader.PropertyToID(name)).x; }
		internal bool IsKeywordEnabledForTest(string keyword) { return m_Keywords.Contains(keyword); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
		[SerializeField] Material m_Material;
		bool m_Instanced;

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }
		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_Material = m_Material == null ? new Material((Shader)null) : new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_Instanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_Instanced = true; }
		}
		/// <summary>
		/// Visibility here depends only on the renderer being enabled and its object being active.
		/// Unity's isVisible is true only when some camera actually sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Renderer bounds here have zero size at the transform's position. Unity's bounds cover
		/// the rendered geometry.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public void SetBlendShapeWeight(int index, float value) { }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				var b = sprite.bounds;
				var s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
			}
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Reading mesh returns the shared mesh itself. Unity's MeshFilter.mesh makes the filter
		/// its own copy on first access.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		[SerializeField] byte[] m_Data;

		Texture2D() { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Keeps the bytes; a PNG gives its size from the IHDR header.
		public bool LoadImage(byte[] data)
		{
			m_Data = data;
			// No pixels are decoded: a PNG only sets width and height from its header, and other
			// data keeps the old size. Any non-empty array returns true, whereas Unity returns
			// false for data it cannot decode.
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return data != null && data.Length > 0;
		}
		/// <summary>
		/// The stored bytes are returned unchanged, for example the PNG bytes passed to LoadImage.
		/// Unity encodes the pixels as JPEG.
		/// </summary>
		public byte[] EncodeToJPG() { return m_Data ?? new byte[0]; }
	}

	public class RenderTexture : Texture
	{
		static readonly HashSet<RenderTexture> s_taken = new HashSet<RenderTexture>();
		public int depth;

		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
		{
			var rt = new RenderTexture { width = width, height = height, depth = depthBuffer };
			s_taken.Add(rt);
			return rt;
		}
		// Releasing a texture that is not out (released already) is refused with Unity's error.
		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_taken.Remove(temp)) Debug.LogError("Attempting to release RenderTexture that was not gotten as a temp buffer");
		}
	}

	public class Sprite : Object
	{
		public Rect rect;
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] float m_PixelsPerUnit = 100f;

		Sprite() { }

		/// <summary>
		/// The texture argument is ignored and kept nowhere. Unity's sprite keeps its texture.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit };
		}

		public Bounds bounds
		{
			get
			{
				float w = rect.width / m_PixelsPerUnit, h = rect.height / m_PixelsPerUnit;
				return new Bounds(new Vector3((0.5f - m_Pivot.x) * w, (0.5f - m_Pivot.y) * h, 0f), new Vector3(w, h, 0f));
			}
		}
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;

		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
		// Nothing is projected here: a screen point is taken as the world point.
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}
}
