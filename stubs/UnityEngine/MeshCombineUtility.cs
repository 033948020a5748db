// Stand-in for the Unity engine: the Standard Assets MeshCombineUtility (used by CombineChildren), written from its caller.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Merges submeshes of several meshes, each placed by its own matrix, into one mesh.</summary>
public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>
	/// One mesh holding every instance's vertices (moved by its matrix), normals (turned by it),
	/// uv and the triangles of its submesh. Instances without a mesh are skipped. The original
	/// could emit triangle strips; here the result is always a plain triangle list.
	/// </summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		bool allNormals = true, allUV = true;
		foreach (MeshInstance combine in combines) {
			if (combine.mesh == null)
				continue;
			Mesh mesh = combine.mesh;
			if (combine.subMeshIndex < 0 || combine.subMeshIndex >= mesh.subMeshCount)
				continue;
			int offset = vertices.Count;
			Vector3[] v = mesh.vertices;
			Vector3[] n = mesh.normals;
			Vector2[] t = mesh.uv;
			allNormals &= n.Length == v.Length;
			allUV &= t.Length == v.Length;
			for (int i = 0; i < v.Length; i++) {
				vertices.Add(combine.transform.MultiplyPoint(v[i]));
				normals.Add(n.Length == v.Length ? combine.transform.MultiplyVector(n[i]).normalized : Vector3.zero);
				uv.Add(t.Length == v.Length ? t[i] : Vector2.zero);
			}
			foreach (int index in mesh.GetTriangles(combine.subMeshIndex))
				triangles.Add(index + offset);
		}
		Mesh result = new Mesh();
		result.name = "Combined Mesh";
		result.vertices = vertices.ToArray();
		if (allNormals)
			result.normals = normals.ToArray();
		if (allUV)
			result.uv = uv.ToArray();
		result.triangles = triangles.ToArray();
		return result;
	}
}
