// Stand-in for the Unity engine: Renderer, MeshRenderer, Material, Shader, Mesh, MeshFilter and Light (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader known by name; materials carry it, nothing is compiled.</summary>
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		private Shader(string shaderName)
		{
			name = shaderName;
		}

		/// <summary>Every name is found, and the same name gives the same shader.</summary>
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null) {
				s = new Shader(name);
				found[name] = s;
			}
			return s;
		}
	}

	/// <summary>Named colour, texture and float properties of a shader; `color` is "_Color", `mainTexture` is "_MainTex".</summary>
	public class Material : Object
	{
		private Shader m_Shader;
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private Dictionary<string, float> floats = new Dictionary<string, float>();

		/// <summary>The renderer that made this material as its own copy (see Renderer.material).</summary>
		internal Renderer owner;

		public Material(Shader shader)
		{
			m_Shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			m_Shader = source.m_Shader;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			floats = new Dictionary<string, float>(source.floats);
			name = source.name;
		}

		/// <summary>For scene builders: a named material with the default diffuse shader.</summary>
		public Material() : this(Shader.Find("Diffuse"))
		{
		}

		public Shader shader {
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		/// <summary>An unset "_Color" is white and an unset "_TintColor" is half grey, as the built-in shaders start; others are clear.</summary>
		public Color GetColor(string propertyName)
		{
			Color c;
			if (colors.TryGetValue(propertyName, out c))
				return c;
			if (propertyName == "_Color")
				return Color.white;
			if (propertyName == "_TintColor")
				return new Color(0.5f, 0.5f, 0.5f, 0.5f);
			return Color.clear;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0f;
		}
	}

	/// <summary>
	/// Draws nothing; keeps enabled and its materials. Reading `material`/`materials` gives this
	/// renderer its own copies of shared materials the first time, as Unity does.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set {
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>A renderer without materials gets a default one here instead of failing.</summary>
		public Material material {
			get {
				if (m_Materials.Length == 0 || m_Materials[0] == null) {
					Material m = new Material();
					m.name = "Default-Diffuse (Instance)";
					m.owner = this;
					sharedMaterial = m;
				}
				m_Materials[0] = Own(m_Materials[0]);
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < m_Materials.Length; i++)
					m_Materials[i] = Own(m_Materials[i]);
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		private Material Own(Material m)
		{
			if (m == null || ReferenceEquals(m.owner, this))
				return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.owner = this;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Geometry as data: vertices, normals, uv, colours and the triangles of each submesh.</summary>
	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector2[] m_UV = new Vector2[0];
		private Color[] m_Colors = new Color[0];
		private List<int[]> subMeshes = new List<int[]> { new int[0] };
		private Bounds m_Bounds;

		/// <summary>The MeshFilter that made this mesh as its own copy (see MeshFilter.mesh).</summary>
		internal MeshFilter owner;

		public Mesh()
		{
			name = "";
		}

		/// <summary>A copy of another mesh's data (what Instantiate does with a mesh in Unity).</summary>
		internal Mesh(Mesh source)
		{
			name = source.name;
			m_Vertices = (Vector3[])source.m_Vertices.Clone();
			m_Normals = (Vector3[])source.m_Normals.Clone();
			m_UV = (Vector2[])source.m_UV.Clone();
			m_Colors = (Color[])source.m_Colors.Clone();
			subMeshes = new List<int[]>();
			foreach (int[] t in source.subMeshes)
				subMeshes.Add((int[])t.Clone());
			m_Bounds = source.m_Bounds;
		}

		/// <summary>Setting the vertices recalculates the bounds, as Unity does.</summary>
		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone(); }
			set {
				m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector3[] normals {
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = CheckLength(value, m_Normals, "normals"); }
		}

		public Vector2[] uv {
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = CheckLength(value, m_UV, "uv"); }
		}

		public Color[] colors {
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = CheckLength(value, m_Colors, "colors"); }
		}

		/// <summary>Like Unity, a per-vertex array must match the vertex count or it is refused with an error.</summary>
		private T[] CheckLength<T>(T[] value, T[] current, string what)
		{
			if (value == null || value.Length == 0)
				return new T[0];
			if (value.Length != m_Vertices.Length) {
				Debug.LogError("Mesh." + what + " is too small/large: the supplied array needs to be the same size as the Mesh.vertices array.");
				return current;
			}
			return (T[])value.Clone();
		}

		/// <summary>All triangles of all submeshes; setting it makes one submesh.</summary>
		public int[] triangles {
			get {
				List<int> all = new List<int>();
				foreach (int[] t in subMeshes)
					all.AddRange(t);
				return all.ToArray();
			}
			set {
				subMeshes = new List<int[]> { CheckTriangles(value) };
			}
		}

		public int subMeshCount {
			get { return subMeshes.Count; }
			set {
				if (value < 0)
					value = 0;
				while (subMeshes.Count > value)
					subMeshes.RemoveAt(subMeshes.Count - 1);
				while (subMeshes.Count < value)
					subMeshes.Add(new int[0]);
			}
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Count)
				throw new IndexOutOfRangeException("Mesh.GetTriangles: submesh index out of range");
			return (int[])subMeshes[submesh].Clone();
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Count)
				throw new IndexOutOfRangeException("Mesh.SetTriangles: submesh index out of range");
			subMeshes[submesh] = CheckTriangles(triangles);
		}

		private int[] CheckTriangles(int[] value)
		{
			if (value == null)
				return new int[0];
			if (value.Length % 3 != 0) {
				Debug.LogError("Mesh.triangles: the number of supplied triangle indices must be a multiple of 3.");
				return new int[0];
			}
			foreach (int i in value) {
				if (i < 0 || i >= m_Vertices.Length) {
					Debug.LogError("Mesh.triangles: some indices reference out of bounds vertices.");
					return new int[0];
				}
			}
			return (int[])value.Clone();
		}

		public Bounds bounds {
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_UV = new Vector2[0];
			m_Colors = new Color[0];
			subMeshes = new List<int[]> { new int[0] };
			m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) {
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) {
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			m_Bounds = new Bounds((min + max) * 0.5f, max - min);
		}

	}

	/// <summary>Holds a renderer's mesh. Reading `mesh` gives the filter its own copy of a shared mesh the first time, as Unity does.</summary>
	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;

		public Mesh sharedMesh {
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Mesh mesh {
			get {
				if (m_Mesh == null) {
					m_Mesh = new Mesh();
					m_Mesh.owner = this;
				} else if (!ReferenceEquals(m_Mesh.owner, this)) {
					Mesh copy = new Mesh(m_Mesh);
					copy.name = m_Mesh.name + " Instance";
					copy.owner = this;
					m_Mesh = copy;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	/// <summary>A light's settings; nothing is lit.</summary>
	public class Light : Behaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private float m_Range = 10f;
		[SerializeField] private float m_ShadowStrength = 1f;

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

		public float range {
			get { return m_Range; }
			set { m_Range = value; }
		}

		public float shadowStrength {
			get { return m_ShadowStrength; }
			set { m_ShadowStrength = value; }
		}
	}
}
