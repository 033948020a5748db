// Stand-in for the Unity engine: Renderer, MeshRenderer, Material, Mesh, MeshFilter and Light (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Named colour properties of a shader; `color` is "_Color".</summary>
	public class Material : Object
	{
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();

		/// <summary>The renderer that made this material as its own copy (see Renderer.material).</summary>
		internal Renderer owner;

		/// <summary>A copy of another material (what Renderer.material makes of a shared one).</summary>
		internal Material(Material source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			colors = new Dictionary<string, Color>(source.colors);
			name = source.name;
		}

		/// <summary>For scene builders: a named material.</summary>
		public Material()
		{
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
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
	}

	/// <summary>
	/// Draws nothing; keeps enabled and its materials. Reading `material` gives this
	/// renderer its own copy of a shared material the first time, as Unity does.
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

	/// <summary>Geometry as data: vertices, normals, uv and the triangles of each submesh.</summary>
	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector2[] m_UV = new Vector2[0];
		private List<int[]> subMeshes = new List<int[]> { new int[0] };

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
			subMeshes = new List<int[]>();
			foreach (int[] t in source.subMeshes)
				subMeshes.Add((int[])t.Clone());
		}

		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector3[] normals {
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = CheckLength(value, m_Normals, "normals"); }
		}

		public Vector2[] uv {
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = CheckLength(value, m_UV, "uv"); }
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

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_UV = new Vector2[0];
			subMeshes = new List<int[]> { new int[0] };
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
		[SerializeField] private float m_ShadowStrength = 1f;

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

		public float shadowStrength {
			get { return m_ShadowStrength; }
			set { m_ShadowStrength = value; }
		}
	}
}
