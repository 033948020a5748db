/*
 * At Start, collects every enabled, mesh-bearing MeshFilter on this object and its children and
 * groups their meshes by shared material. It then hides the original renderers and merges each
 * group through MeshCombineUtility.Combine. A single material reuses or adds this object's own
 * filter and renderer; several materials each get a new child object.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using System.Collections;

[AddComponentMenu ("Mesh/Combine Children")]
// Combine all children meshes into one game object.
// This has benefit of fewer draw calls, but might not be
// suitable for dynamic objects.
public class CombineChildren : MonoBehaviour {
	public bool generateTriangleStrips = true;

	void  Start (){
		Component[] filters  = GetComponentsInChildren(typeof(MeshFilter));
		Matrix4x4	myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		
		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter filter =(MeshFilter) filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Maps the child's vertices into this object's local space, so the combined mesh
				// lines up when it is placed under this transform.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
			
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// Clamps to the last submesh: 3 materials on 2 submeshes give indices 0, 1, 1.
					instance.subMeshIndex = Math.Min(m, instance.mesh.subMeshCount - 1);
				
					ArrayList objects= (ArrayList)materialToMesh[materials[m]];
					if (objects != null)
						objects.Add(instance);
					else
					{
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}
				}
			
				// Hides the original so it is not drawn alongside the combined copy.
				curRenderer.enabled = false;
			}
		}
	
		foreach (DictionaryEntry de in materialToMesh) {
			var elements = ((ArrayList)de.Value);
			var instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

			if (materialToMesh.Count==1) { // One material only
				// We have a Mesh Filter we re-use it, otherwise we add one
				if (GetComponent(typeof(MeshFilter))==null) gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer")) gameObject.AddComponent("MeshRenderer");
				
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			} else {	// We need multiple materials
				GameObject go = new GameObject ("Combined mesh");
				go.transform.parent = transform;
				// Identity local transform, because the instances are already expressed in this
				// object's local space.
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter) go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine (instances, generateTriangleStrips);
			}
		}
	}
}
