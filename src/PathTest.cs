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
		
		// A copy is emptied while colouring, so path still holds the squares for the next reset.
		LinkedList<Square> colouring = new LinkedList<Square>(path);
		Color c = Color.green;
		while (colouring.Count > 0) {
			colouring.First.Value.renderer.material.color = c;
			colouring.RemoveFirst();
			// Each step adds red, so after a hundred squares the colour has reached full yellow.
			c.r += 0.01f;
		}
	}
}
