using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tests/Path Test")]
public class PathTest : MonoBehaviour {
	public Square startSquare;
	public Square endSquare;
	
	private LinkedList<Square> path;
	
	[ContextMenu("Check Path")]
	private void Test() {
		if (path != null) {
			foreach (Square s in path) {
				s.renderer.material.color = Color.white;
			}
		}
		
		startSquare = Grid.GetRandomSquare();
		endSquare = Grid.GetRandomSquare();
		
		path = Grid.GetPath(startSquare, endSquare);
		
		Color c = Color.green;
		while (path.Count > 0) {
			path.First.Value.renderer.material.color = c;
			path.RemoveFirst();
			// Each step adds red, so after a hundred squares the colour has reached full yellow.
			c.r += 0.01f;
		}
	}
}
