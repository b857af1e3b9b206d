// Stand-in for the Unity engine: renderers, materials, sprites, textures, text meshes, fonts and the camera (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Sorting layer names by ID; "Default" is 0, other names get the next ID when first named.
		static readonly List<string> s_SortingLayers = new List<string> { "Default" };

		Material m_Material;
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

		// As in Unity: the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_Material == null || m_Material.m_Owner != this)
				{
					m_Material = m_Material != null ? new Material(m_Material) : new Material();
					m_Material.m_Owner = this;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		public int sortingLayerID { get; set; }
		public string sortingLayerName
		{
			get { return sortingLayerID >= 0 && sortingLayerID < s_SortingLayers.Count ? s_SortingLayers[sortingLayerID] : ""; }
			set
			{
				int id = s_SortingLayers.IndexOf(value ?? "");
				if (id < 0) { s_SortingLayers.Add(value); id = s_SortingLayers.Count - 1; }
				sortingLayerID = id;
			}
		}
		public int sortingOrder { get; set; }

		// What is drawn, in the object's own space (before its scale and position).
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

		// World box: the local box scaled by lossyScale and moved to the transform's position (rotation ignored).
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Vector3 s = transform.lossyScale, p = transform.position, c = local.center, e = local.extents;
				return new Bounds(new Vector3(p.x + c.x * s.x, p.y + c.y * s.y, p.z + c.z * s.z),
					new Vector3(Math.Abs(e.x * s.x) * 2f, Math.Abs(e.y * s.y) * 2f, Math.Abs(e.z * s.z) * 2f));
			}
		}

		// Seen by an enabled camera: its box meets the camera's view.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Bounds b = bounds;
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (!cam.enabled || !cam.gameObject.activeInHierarchy) continue;
					if (b.Intersects(cam.ViewBounds)) return true;
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override Bounds LocalBounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				return text != null ? text.LocalBounds : base.LocalBounds;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		Color m_Color = Color.white;

		public Sprite sprite { get; set; }
		public Color color { get { return m_Color; } set { m_Color = value; } }

		internal override Bounds LocalBounds { get { return sprite != null ? sprite.bounds : base.LocalBounds; } }
	}

	public class Material : Object
	{
		internal Renderer m_Owner;   // the renderer this is the instance of, if any
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material() { name = "Default-Material"; SetColor("_Color", Color.white); }

		public Material(Material source)
		{
			name = source.name;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

		public Vector4 GetVector(string propertyName) { Vector4 v; return m_Vectors.TryGetValue(propertyName, out v) ? v : new Vector4(0f, 0f, 0f, 0f); }
		public void SetVector(string propertyName, Vector4 vector) { m_Vectors[propertyName] = vector; }

		public Color GetColor(string propertyName) { Vector4 v = GetVector(propertyName); return new Color(v.x, v.y, v.z, v.w); }
		public void SetColor(string propertyName, Color color) { SetVector(propertyName, new Vector4(color.r, color.g, color.b, color.a)); }

		public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
	}

	public sealed class Sprite : Object
	{
		// Pixels; the game's world unit is one pixel. A placeholder is 100 x 100.
		Rect m_Rect = new Rect(0f, 0f, 100f, 100f);

		public Sprite() { }

		public Rect rect { get { return m_Rect; } internal set { m_Rect = value; } }

		// Pivot at the centre.
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width, m_Rect.height, 0f)); } }
	}

	public class Texture : Object
	{
		public virtual int width { get; internal set; }
		public virtual int height { get; internal set; }
	}

	public sealed class Texture2D : Texture
	{
		static int s_NextHandle;
		static readonly Dictionary<IntPtr, Texture2D> s_Natives = new Dictionary<IntPtr, Texture2D>();

		Color[] m_Pixels;
		IntPtr m_Native;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[Math.Max(width * height, 0)];
			m_Native = new IntPtr(++s_NextHandle);
			s_Natives[m_Native] = this;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color;
		}

		public IntPtr GetNativeTexturePtr() { return m_Native; }

		// Points this texture at another native texture: it takes that texture's size.
		public void UpdateExternalTexture(IntPtr nativeTex)
		{
			m_Native = nativeTex;
			Texture2D other;
			if (s_Natives.TryGetValue(nativeTex, out other) && other != null)
			{
				width = other.width;
				height = other.height;
			}
		}
	}

	public sealed class TextMesh : Component
	{
		Color m_Color = Color.white;
		float m_CharacterSize = 1f, m_LineSpacing = 1f;

		public string text { get; set; }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }

		// An estimate of the drawn text, centred on the pivot: a line is (fontSize or 13) * characterSize / 10
		// high, a character half as wide as a line is high.
		internal Bounds LocalBounds
		{
			get
			{
				if (string.IsNullOrEmpty(text)) return new Bounds(Vector3.zero, Vector3.zero);
				string[] lines = text.Split('\n');
				int longest = 0;
				foreach (string l in lines) longest = Math.Max(longest, l.TrimEnd('\r').Length);
				float lineHeight = (fontSize > 0 ? fontSize : 13) * characterSize / 10f;
				float h = lineHeight + (lines.Length - 1) * lineHeight * lineSpacing;
				return new Bounds(Vector3.zero, new Vector3(longest * lineHeight * 0.5f, h, 0f));
			}
		}
	}

	public sealed class Font : Object
	{
		public Font() { }

		public Material material { get; set; }
		public string[] fontNames { get; set; }
	}

	public sealed class Camera : Behaviour
	{
		float m_OrthographicSize = 5f;
		float m_Aspect = -1f;
		int m_CullingMask = -1;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		// Screen width over height unless set.
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

		// Orthographic: screen pixels (y from the bottom) to the world; z is added to the camera's z.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3(
				p.x + (position.x / Screen.width * 2f - 1f) * halfW,
				p.y + (position.y / Screen.height * 2f - 1f) * halfH,
				p.z + position.z);
		}

		// The seen part of the world (any depth).
		internal Bounds ViewBounds
		{
			get
			{
				Vector3 p = transform.position;
				return new Bounds(new Vector3(p.x, p.y, 0f), new Vector3(orthographicSize * aspect * 2f, orthographicSize * 2f, float.MaxValue));
			}
		}
	}
}
