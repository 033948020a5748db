/*
 * Draws one decal mesh with a quad on every grid square whose tileType matches this component's.
 * UpdateMesh scans Grid.GetSquares, and ChooseTile asks the grid for each square's neighbours, so
 * matching squares join up across the whole grid. Tile numbers map to a 4 by 4 texture atlas
 * through GetUVCoords. The renderer is enabled after every rebuild, and its material is left as it
 * is.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/TiledDecal")]
[RequireComponent(typeof(MeshFilter))]
public class TiledDecal : MonoBehaviour {

	public TileType tileType;

	// Use this for initialization
	void Start () {
	
	}

	public void UpdateMesh() {
		Mesh m = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;

		// For some reason, m is null for one frame, on startup.
		if (!m) {
			return;
		}
		
		// Clearing first keeps old triangle indices from pointing past the end of the smaller
		// vertex array assigned below.
		m.Clear();
		
		List<Square> applicableSquares = new List<Square>();
		// Every cell of the grid array is visited, x in the outer loop and y in the inner, and
		// matching squares are added in that order.
		Square[,] squares = Grid.GetSquares();
		for (int x = 0; x < squares.GetLength(0); ++x) {
			for (int y = 0; y < squares.GetLength(1); ++y) {
				if (squares[x, y].tileType == tileType) {
					applicableSquares.Add(squares[x, y]);
				}
			}
		}
		
		Vector3[] vertices = new Vector3[applicableSquares.Count * 4];
		Vector3[] normals = new Vector3[applicableSquares.Count * 4];
		Vector2[] uv = new Vector2[applicableSquares.Count * 4];
		int[] triangles = new int[applicableSquares.Count * 6];
		
		int i = 0;
		foreach (Square s in applicableSquares) {
			int tile = ChooseTile(s);
			Vector2 texCoord = GetUVCoords(tile);

			// The quad spans the location plus or minus 0.5 in x and z; for location (2, 3) the
			// corners run from (1.5, 0.01, 2.5) to (2.5, 0.01, 3.5).
			Vector3 vertStart = new Vector3(s.location.x - 0.5f, 0.01f, s.location.y - 0.5f);
			vertices[i * 4] = vertStart + new Vector3(0, 0, 0);
			vertices[i * 4 + 1] = vertStart + new Vector3(1, 0, 0);
			vertices[i * 4 + 2] = vertStart + new Vector3(0, 0, 1);
			vertices[i * 4 + 3] = vertStart + new Vector3(1, 0, 1);
			
			// Tile 16 starts at (0.75, 0), so its quad samples u 0.75 to 1 and v 0 to 0.25.
			uv[i * 4] = texCoord;
			uv[i * 4 + 1] = texCoord + new Vector2(0.25f, 0);
			uv[i * 4 + 2] = texCoord + new Vector2(0, 0.25f);
			uv[i * 4 + 3] = texCoord + new Vector2(0.25f, 0.25f);
			
			for (int j = 0; j < 4; j++) {
				normals[i * 4 + j] = Vector3.up;				
			}
			
			// First Triangle
			triangles[i * 6] = i * 4;
			// Both triangles, 0-3-1 and 0-2-3, wind clockwise when seen from above, which Unity
			// treats as the front face, so the quad faces up.
			triangles[i * 6 + 1] = i * 4 + 3;
			triangles[i * 6 + 2] = i * 4 + 1;
			// Second Triangle
			triangles[i * 6 + 3] = i * 4;
			triangles[i * 6 + 4] = i * 4 + 2;
			triangles[i * 6 + 5] = i * 4 + 3;

			++i;
		}
		
		m.vertices = vertices;
		m.normals = normals;
		m.uv = uv;
		m.triangles = triangles;
		
		renderer.enabled = true;
	}

	public int ChooseTile (Square s) {
		if (!s) {
			return 5;
		}

		bool[] neighbors = new bool[9];

		IntVector2 loc = s.location;

		// Find each neighbor, including diagonals.
		for (int i = 0; i < 9; ++i) {
			// Center represents self, which we ignore.
			// "Neighbors" that view themselves as their own neighbor is broken.
			if (i == 4) {
				continue;
			}
			// Offsets are i % 3 - 1 for x and 1 - i / 3 for y: i = 0 gives (-1, +1), i = 5 gives
			// (+1, 0), and i = 8 gives (+1, -1).
			IntVector2 neighbor = new IntVector2(i % 3 - 1 + loc.x, -(i / 3) + 1 + loc.y);
			// InBounds is checked first, so squares on the grid edge never query cells outside it.
			if (Grid.InBounds(neighbor)
				&& Grid.GetSquare(neighbor).tileType == tileType) {
				neighbors[i] = true;
			}
		}

		// Order matters: all four edge neighbours are tested before any three, and three before
		// two, so neighbours 1, 3 and 5 match tile 8 and not tile 9.
		if (neighbors[1] && neighbors[3] && neighbors[5] && neighbors[7]) {
			return 5;
		} else if (neighbors[1] && neighbors[3] && neighbors[5]) {
			return 8;
		} else if (neighbors[1] && neighbors[3] && neighbors[7]) {
			return 6;
		} else if (neighbors[1] && neighbors[5] && neighbors[7]) {
			return 4;
		} else if (neighbors[3] && neighbors[5] && neighbors[7]) {
			return 2;
		} else if (neighbors[1] && neighbors[3]) {
			return 9;
		} else if (neighbors[1] && neighbors[5]) {
			return 7;
		} else if (neighbors[1] && neighbors[7]) {
			return 14;
		} else if (neighbors[3] && neighbors[5]) {
			return 11;
		} else if (neighbors[3] && neighbors[7]) {
			return 3;
		} else if (neighbors[5] && neighbors[7]) {
			return 1;
		} else if (neighbors[1]) {
			return 15;
		} else if (neighbors[3]) {
			return 12;
		} else if (neighbors[5]) {
			return 10;
		} else if (neighbors[7]) {
			return 13;
		} else {
			return 16; // No neighbors
		}
	}

	public Vector2 GetUVCoords (int tileNum) {
		switch (tileNum) {
		case 1:
			return new Vector2(0, 0.75f);
		case 2:
			return new Vector2(0.25f, 0.75f);
		case 3:
			return new Vector2(0.5f, 0.75f);
		case 4:
			return new Vector2(0, 0.5f);
		case 5:
			return new Vector2(0.25f, 0.5f);
		case 6:
			return new Vector2(0.5f, 0.5f);
		case 7:
			return new Vector2(0, 0.25f);
		case 8:
			return new Vector2(0.25f, 0.25f);
		case 9:
			return new Vector2(0.5f, 0.25f);
		case 10:
			return new Vector2(0, 0);
		case 11:
			return new Vector2(0.25f, 0);
		case 12:
			return new Vector2(0.5f, 0);

		case 13:
			return new Vector2(0.75f, 0.75f);
		case 14:
			return new Vector2(0.75f, 0.5f);
		case 15:
			return new Vector2(0.75f, 0.25f);
		case 16:
			return new Vector2(0.75f, 0);
		default:
			return new Vector2(0.75f, 0.75f);
		}
	}
}
