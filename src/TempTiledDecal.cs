/*
 * Builds a flat mesh with one textured quad for each square in squareList. Each quad's cell in a 4
 * by 4 tile atlas depends on which of its four edge neighbours are also in the list. UpdateMesh
 * rebuilds the whole mesh on each call, then shows the renderer with the add or remove material
 * according to removeMode. ChooseTile turns a square into a tile number, and GetUVCoords turns
 * that number into the lower-left UV corner of its atlas cell.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/TiledDecal")]
[RequireComponent(typeof(MeshFilter))]
public class TempTiledDecal : MonoBehaviour {

	/// The list of squares that will get decals
	public List<Square> squareList;

	/// The path added material.
	public Material addPathMaterial;

	/// The path remove material.
	public Material removePathMaterial;
	/// Whether or not we are in remove mode.
	public bool removeMode;

	public void UpdateMesh() {
		Mesh m = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;

		// For some reason, m is null for one frame, on startup.
		if (!m) {
			return;
		}
		
		// Clearing first keeps old triangle indices from pointing past the end of the smaller
		// vertex array assigned below.
		m.Clear();
		
		Vector3[] vertices = new Vector3[squareList.Count * 4];
		Vector3[] normals = new Vector3[squareList.Count * 4];
		Vector2[] uv = new Vector2[squareList.Count * 4];
		// Four vertices and six triangle indices per square, so a list of 3 squares needs 12
		// vertices and 18 indices.
		int[] triangles = new int[squareList.Count * 6];
		
		int i = 0;
		foreach (Square s in squareList) {
			int tile = ChooseTile(s);
			Vector2 texCoord = GetUVCoords(tile);

			// The quad spans half a unit on each side of the square's integer location and is
			// raised 0.01 above y = 0.
			Vector3 vertStart = new Vector3(s.location.x - 0.5f, 0.01f, s.location.y - 0.5f);
			vertices[i * 4] = vertStart + new Vector3(0, 0, 0);
			vertices[i * 4 + 1] = vertStart + new Vector3(1, 0, 0);
			vertices[i * 4 + 2] = vertStart + new Vector3(0, 0, 1);
			vertices[i * 4 + 3] = vertStart + new Vector3(1, 0, 1);
			
			// Each atlas cell is 0.25 wide and high, so the four UVs cover exactly one cell; tile
			// 5 starts at (0.25, 0.5) and covers u 0.25 to 0.5, v 0.5 to 0.75.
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
		if (removeMode) {
			renderer.material = removePathMaterial;
		} else {
			renderer.material = addPathMaterial;
		}
	}

	public int ChooseTile (Square s) {
		// A null square gets tile 5, the same tile as a square with all four edge neighbours.
		if (!s) {
			return 5;
		}

		// Indices form a 3 by 3 block read top row first: 0 1 2 at y+1, 3 and 5 at the same y, 6 7
		// 8 at y-1, with x increasing left to right.
		bool[] neighbors = new bool[9];
		foreach (Square square in squareList) {
			if (s == square) {
				continue;
			}
			IntVector2 diff = square.location - s.location;

			if (diff.x == 0) {
				if (diff.y == 1) {
					neighbors[1] = true;
				}
				else if (diff.y == -1) {
					neighbors[7] = true;
				}
			}
			else if (diff.y == 0) {
				if (diff.x == 1) {
					neighbors[5] = true;
				}
				else if (diff.x == -1) {
					neighbors[3] = true;
				}
			}
			else if (diff.y == 1 || diff.y == -1) {
				// For diagonals, x + y of 2 means (+1, +1) and -2 means (-1, -1); otherwise x = -1
				// gives (-1, +1) and the remaining case is (+1, -1).
				if (diff.x == 1 || diff.x == -1) {
					if (diff.y + diff.x == 2) {
						neighbors[2] = true;
					}
					else if (diff.y + diff.x == -2) {
						neighbors[6] = true;
					}
					else if (diff.x == -1) {
						neighbors[0] = true;
					}
					else {
						neighbors[8] = true;
					}
				}
			}
		}

		// Only edge entries 1, 3, 5 and 7 decide the tile; for example, squares above and to the
		// right (1 and 5) give tile 7.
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
