/*
 * Keeps the level as a static two-dimensional array of Square objects and provides lookups, edits,
 * A* pathfinding and XML save and load over it. InitializeStatics must run first: it stores the
 * configuration, allocates the array, fills each cell with a square of the normal type and builds
 * the shuffled order that GetRandomSquare cycles through. ReplaceSquare, PlaceItem and DestroyItem
 * change the grid; GridEditor calls them in edit mode, and LoadFromXml calls them where a saved
 * layout differs. Loading also refills the depot lists that FindClosestAccessible searches.
 * GetPath keeps its working scores on the squares themselves and clears them when it ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public partial class Grid : MonoBehaviour {
	public static IntVector2 size;
	// size of squares
	public static Vector2 squareSize;

	public static SquareType[] squareTypes;
	public static SquareItemType[] squareItemTypes;
	public static SquareType noItemType;
	public static SquareType normalType;
	public static SquareType blockingType;

	private static Transform gridParent;
	
	private static Square[,] squares;
	private static IntVector2[] randomLocations;
	private static int randomIndex;

	public static bool inEditMode = false;

	/// <summary>
	/// pathCutoff is how many squares GetPath may expand before it gives up. diagonalCost is the
	/// cost of a diagonal step; an orthogonal step costs 1.
	/// </summary>
	private static int pathCutoff;
	private static float diagonalCost;

	/// <summary>
	/// Index i here matches bit i of the mask built by NeighborNodes, so the two must stay in step.
	/// </summary>
	private static readonly IntVector2[] neighborOffsets = new IntVector2[] {
		new IntVector2(-1, -1),
		new IntVector2(0, -1),
		new IntVector2(1, -1),
		new IntVector2(-1, 0),
		new IntVector2(1, 0),
		new IntVector2(-1, 1),
		new IntVector2(0, 1),
		new IntVector2(1, 1)
	};		
	
	/// <summary>
	/// Locations of items that carry a StockedLocation, kept by category; LoadSquareFromXml adds to
	/// them and LoadFromXml clears them.
	/// </summary>
	public static List<IntVector2> structureDepotList;
	public static List<IntVector2> flowerDepotList;
	public static List<IntVector2> headstoneDepotList;

	public static void InitializeStatics(IntVector2 size, 
	                                     Vector2 squareSize, 
	                                     SquareType[] squareTypes, 
	                                     SquareItemType[] squareItemTypes, 
	                                     int pathCutoff, 
	                                     Transform gridParent, 
	                                     float diagonalCost,
		                                 SquareType normalType,
		                                 SquareType noItemType,
		                                 SquareType blockingType
	                                     ) {
		Grid.diagonalCost = diagonalCost;

		Grid.size = size;
		Grid.squareSize = squareSize;
		Grid.squareTypes = squareTypes;
		Grid.blockingType = blockingType;
		Grid.normalType = normalType;
		Grid.noItemType = noItemType;
		Grid.squareItemTypes = squareItemTypes;
		Grid.pathCutoff = pathCutoff;
		Grid.gridParent = gridParent;

		// Item types with a stock category are registered with Stock before any square is created.
		foreach (SquareItemType si in squareItemTypes) {
			if (si.category != StockCategory.None) Stock.InitializeStockable (si);
		}

		Grid.structureDepotList = new List<IntVector2>();
		Grid.flowerDepotList = new List<IntVector2>();
		Grid.headstoneDepotList = new List<IntVector2>();

		// The order matters: FillSquares writes into the array that AllocateSquares creates, and
		// FillRandom sizes its list from that array.
		AllocateSquares();
		FillSquares();
		FillRandom();
	}

	/// <summary>
	/// Logs each empty cell. SaveToXml calls into every cell, so all of them must be filled.
	/// </summary>
	public static void ReportNulls() {
		for (int i = 0; i < squares.GetLength (0); i++) {
			for (int j = 0; j < squares.GetLength (1); j++) {
				if (squares [i, j] == null) {
					Debug.Log ("Square [" + i + "," + j +"] is null");
				}
			}
		}
	}

	/// <summary>
	/// Finds the depot of the named kind ("headstones", "structures" or "flowers") that start can
	/// reach by the shortest path. A depot is reached through any passable orthogonal neighbour,
	/// and an NPCPath is built for each such neighbour, but the depot's own location is what gets
	/// returned. An unknown name leaves the search list empty. When no path succeeds, the warning
	/// is logged and start itself is returned. When two lengths are equal, the depot found first is
	/// kept.
	/// </summary>
	public static IntVector2 FindClosestAccessible(string stype, IntVector2 start)
	{
		float minimumDistance = Mathf.Infinity;
		IntVector2 currentClosest = new IntVector2();
		List<IntVector2> searchList = new List<IntVector2>();

		// get the correct list of points to compare
		if (stype == "headstones") {
			searchList = headstoneDepotList;
		}
		if (stype == "structures") {
			searchList = structureDepotList;
		}
		if (stype == "flowers") {
			searchList = flowerDepotList;
		}

		foreach (IntVector2 search in searchList) {
			// look at each crateSquare
			foreach (IntVector2 offset in offsets) {
				// look at the terrace around it
				if ( InBounds(search + offset) && GetSquare(search + offset).Passable ) { 
					// if this is a valid terrace square...
					// try to find an unblocked path
					NPCPath path = new NPCPath(start, search+offset, 0f);
					if (!path.Failed && path.Length < minimumDistance) {
						minimumDistance = path.Length;
						currentClosest = search;
					}
				}
			}
		}

		if (minimumDistance < Mathf.Infinity) {
			return currentClosest;
		} else { 
			Debug.LogWarning("Tried to find closest " + stype + " crate but no path succeeded. Start: " + start);
			return start;
		}
	}


	// return the square at the given location, unless there is no square there. 
	// In that case return null.
	public static Square GetSquare(IntVector2 location) {
		if (InBounds(location)) {
			return squares[location.x, location.y];
		} else {
			return null;
		}
	}

	public static Square[,] GetSquares() {
		return squares;
	}

	/// <summary>
	/// Walks randomLocations in order and wraps after the last entry, so each square comes up once
	/// per cycle and every cycle repeats the same order. On a 2x3 grid, the seventh call returns
	/// the same square as the first.
	/// </summary>
	public static Square GetRandomSquare() {
		if (randomIndex == randomLocations.Length) randomIndex = 0;
		IntVector2 location = randomLocations[randomIndex++];
		return squares[location.x, location.y];
	}

	/// <summary>
	/// Reads the array's own dimensions, so it throws a NullReferenceException if InitializeStatics
	/// has not yet allocated the array.
	/// </summary>
	public static bool InBounds(IntVector2 location) {
		return (location.x >= 0 && location.y >= 0 && 
		        location.x < squares.GetLength(0) && 
		        location.y < squares.GetLength(1));
	}

	/// <summary>
	/// Copies the non-null cells in x-major order and trims the result; a 3x2 array with one null
	/// cell gives five squares.
	/// </summary>
	public static Square[] FlattenSquareArray(Square[,] multi) {
		Square[] flat = new Square[multi.GetLength(0) * multi.GetLength(1)];
		int count = 0;
		for (int i = 0; i < multi.GetLength(0); i++) {
			for (int j = 0; j < multi.GetLength(1); j++) {
				if (multi[i, j] != null) {
					flat [count++] = multi [i, j];
				}
			}
		}

		Array.Resize(ref flat, count);

		return flat;
	}

	public static IntVector2 WorldToGridPosition(Vector3 worldPosition)
	{
		// Squares are centred on multiples of squareSize, so the coordinate is divided first and
		// then rounded; with squareSize 1 a world x of 2.6 gives 3.1, floored to 3.
		return new IntVector2(
			Mathf.FloorToInt(worldPosition.x / squareSize.x + 0.5f),
			Mathf.FloorToInt(worldPosition.z / squareSize.y + 0.5f));
	}

	public static Square WorldToGridSquare(Vector3 worldPosition)
	{
		return GetSquare(Grid.WorldToGridPosition(worldPosition));
	}

	// replace the square at (col,row)
	public static void ClickSquare(IntVector2 location) {
		// Clicks change the grid only in edit mode; otherwise they are ignored.
		if (inEditMode) GridEditor.ClickSquare(location);
	}

	/// <summary>
	/// Only the item is carried across: it is re-initialised on the new square. The new square is
	/// not parented to gridParent; LoadSquareFromXml does that afterwards. The location is not
	/// range-checked.
	/// </summary>
	public static void ReplaceSquare(IntVector2 location, SquareType newType) {
		Square oldSquare = squares[location.x, location.y];
		SquareItem item = oldSquare.item;
		GameObject.Destroy(oldSquare.gameObject);
		Square square = newType.CreateInstance(new Vector3(location.x * Grid.squareSize.x, 0, location.y * Grid.squareSize.y), Quaternion.identity);
		squares[location.x, location.y] = square;
		square.Init(location);
		if (item) {
			square.item = item;
			square.item.Init(square);
		}
	}

	// place a square at (col,row), by destroying the old square and replacing it
	public static void ClickItem(IntVector2 location) {
		if (inEditMode) GridEditor.ClickItem(location);
	}

	/// <summary>
	/// The old item is always destroyed first, and a null type creates nothing new.
	/// </summary>
	public static SquareItem PlaceItem(IntVector2 location, SquareItemType newItem) {
		DestroyItem(location);

		Square square = squares[location.x, location.y];
		if (newItem == null) return square.item;
		square.item = newItem.CreateInstance(Vector3.zero, Quaternion.identity);
		square.item.Init(square);

		return square.item;
	}

	/// <summary>
	/// Destroys the item's GameObject but leaves square.item set; callers that need the field empty
	/// clear it themselves.
	/// </summary>
	public static void DestroyItem(IntVector2 location) {
		Square square = squares[location.x, location.y];
		if (square.item) {
			GameObject.Destroy(square.item.gameObject);
		}
	}

	private static void AllocateSquares() {
		squares = new Square[size.x, size.y];
	}

	public static LinkedList<Square> GetPath(Square start, Square goal) {
		return GetPath(start, goal, 0);
	}

	public static LinkedList<Square> GetPath(Square start, Square goal, float pathModifier) {
		bool succeeded = false;
		return GetPath(start, goal, pathModifier, out succeeded);
	}

	// A* pathfinding algorithm
	public static LinkedList<Square> GetPath(Square start, Square goal, float pathModifier, out bool succeeded) {
		// The search state (gScore, hScore, cameFrom, notYetVisited) lives on the Square objects,
		// so two searches must not run at the same time. The dictionary is used only for its key
		// lookup.
		Dictionary<Square, Square> closedSet = new Dictionary<Square, Square>(); // need to quickly check for closed points
		PriorityQueue<Square, float> pointQueue = new PriorityQueue<Square, float>();
		LinkedList<Square> path = new LinkedList<Square>();
		succeeded = false;
		
		if (!start || !goal) return path; // Should never happen but just in case
		
		start.AStarValue(0, DirectDistance(start, goal)); // f is not needed here
		// Priorities are negated F scores, so a lower F gives a higher priority value.
		pointQueue.Enqueue(start, -start.FScore);
		
		// perform A* search
		int pathStep = 0;
		while (pointQueue.Count > 0) {
			Square current = pointQueue.Dequeue();
			closedSet.Add(current, current); // mark as closed
			if (current == goal) { // path completed
				succeeded = true;
				// The list runs from the first step to the goal and leaves out start when start's
				// cameFrom is null. For start S, then A, then goal G, it holds A, G.
				path = ReconstructPath(current.cameFrom, goal);
				break;
			} else if (pathStep++ == pathCutoff) {
				succeeded = false;
				break;
			}
			int neighbors = NeighborNodes(current);
			for (int neighbor = 0; neighbor < 8; neighbor++) {
				if ((neighbors & (1 << neighbor)) == 0) continue;
				Square neighborSquare = Grid.GetSquare(current.location + neighborOffsets[neighbor]);

				if (closedSet.ContainsKey(neighborSquare)) continue;

				// Squares with any tile type are made cheaper by pathModifier, so a positive
				// modifier pulls the path onto tiles.
				float tentativeG = current.gScore + AdjacentDistance(neighborSquare, current);
				if (neighborSquare.tileType != TileType.None) {
					tentativeG -= pathModifier;
				}

				// The first time a square is seen, all its scores are set and it is queued. A
				// later, cheaper route only updates g and the parent and re-queues the square,
				// keeping the heuristic it already has.
				if (neighborSquare.notYetVisited) {
					neighborSquare.gScore = tentativeG;
					neighborSquare.hScore = DirectDistance(neighborSquare, goal);
					neighborSquare.cameFrom = current;
					neighborSquare.notYetVisited = false;
					pointQueue.Enqueue(neighborSquare, -neighborSquare.FScore);
				} else if (tentativeG < neighborSquare.gScore) {
					neighborSquare.gScore = tentativeG;
					neighborSquare.cameFrom = current;
					pointQueue.Remove(neighborSquare);
					pointQueue.Enqueue(neighborSquare, -neighborSquare.FScore);
				}
			}
		}
		// clean up the square stats for a future search
		foreach (Square s in pointQueue) {
			s.ClearPathData();
		}
		foreach (Square s in closedSet.Keys) {
			s.ClearPathData();
		}
		
		return path;
	}
	
	/// <summary>
	/// Recurses back along cameFrom and appends while returning, so the list comes out in
	/// start-to-goal order. The recursion depth equals the path length.
	/// </summary>
	private static LinkedList<Square> ReconstructPath(Square cameFrom, Square current) {
		if (cameFrom != null) {
			LinkedList<Square> path = ReconstructPath(cameFrom.cameFrom, cameFrom);
			path.AddLast(current);
			return path;
		} else {
			return new LinkedList<Square>();
		}
	}
	
	/// <summary>
	/// Assumes a and b are neighbours: any step that changes both coordinates counts as diagonal.
	/// </summary>
	private static float AdjacentDistance(Square a, Square b) {
		if ((a.location.x != b.location.x) && (a.location.y != b.location.y)) {
			return diagonalCost;
		} else {
			return 1;
		}
	}
	
	private static float DirectDistance(Square a, Square b) {
		return IntVector2.Distance(a.location, b.location);
	}

	// square is the square to look at
	// returns a bit-wise representation of the neighbors square could move to
	private static int NeighborNodes(Square square) {
		// Bit i is set when the square at neighborOffsets[i] is in bounds and passable. At (0,0)
		// with passable neighbours, only offsets 4, 6 and 7 are in bounds, which gives 16 + 64 +
		// 128 = 208.
		if (!square) return 0;
		int neighbors = 0;
		for (int i = 0; i < 8; i++) {
			// can the character move to the current square?
			// the current square is in bounds?
			Square currentSquare = Grid.GetSquare(square.location + neighborOffsets[i]);
			if (currentSquare == null || !currentSquare.Passable) continue;
			neighbors += 1 << i;
		}
		return neighbors;
	}


	/// <summary>
	/// The first type whose FullName matches wins. An unknown name gives null, which
	/// LoadSquareFromXml reports.
	/// </summary>
	public static SquareType GetSquareTypeFromName(string name) {
		foreach (SquareType squareType in squareTypes) {
			if (squareType.FullName == name) {
				return squareType;
			}
		}
		// if we did not find a matching SquareType, return null
		return null;
	}

	public static SquareItemType GetSquareItemTypeFromName(string name) {
		foreach (SquareItemType squareItemType in squareItemTypes) {
			if (squareItemType.FullName == name) {
				return squareItemType;
			}
		}
		// if we did not find a matching SquareItemType, return null
		return null;
	}

	/// <summary>
	/// Writes lenx and leny, then each square in x-major order. Each square element carries its own
	/// location when loaded, so the order of the squares does not matter.
	/// </summary>
	public static void SaveToXml(XmlWriter writer) {
		writer.WriteStartElement("squares");
		int xLen = squares.GetLength(0);
		int yLen = squares.GetLength(1);

		writer.WriteStartAttribute("lenx");
		writer.WriteValue(xLen);
		writer.WriteEndAttribute();
		writer.WriteStartAttribute("leny");
		writer.WriteValue(yLen);
		writer.WriteEndAttribute();

		for (int i = 0; i < xLen; i++) {
			for (int j = 0; j < yLen; j++) {
				squares[i, j].SaveToXml(writer);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads what SaveToXml writes, from the squares element through its end tag. Every square
	/// takes the saved type and tile type and only the saved item, turned as saved; the depot lists
	/// are refilled from the items that carry a StockedLocation. A square off the grid or of an
	/// unknown type is logged and skipped.
	/// </summary>
	public static void LoadFromXml(XmlReader reader) {
		// The attributes are read while the reader is still on the squares start tag; a missing
		// attribute makes int.Parse throw.
		int xLen = int.Parse(reader.GetAttribute("lenx"));
		int yLen = int.Parse(reader.GetAttribute("leny"));
		// A size mismatch is only logged; squares that fall outside this grid are skipped one at a
		// time later.
		if (xLen != squares.GetLength(0) || yLen != squares.GetLength(1)) {
			Debug.LogError("Saved grid is " + xLen + "x" + yLen + " but this grid is " + squares.GetLength(0) + "x" + squares.GetLength(1));
		}

		structureDepotList.Clear();
		flowerDepotList.Clear();
		headstoneDepotList.Clear();

		// A self-closing squares element has no end tag, so the reader steps past it and the depot
		// lists stay empty.
		if (reader.IsEmptyElement) {
			reader.Read();
			return;
		}
		reader.ReadStartElement("squares");
		while (reader.IsStartElement("square")) {
			LoadSquareFromXml(reader);
		}
		reader.ReadEndElement();
	}

	private static void LoadSquareFromXml(XmlReader reader) {
		// The attributes must be read before ReadStartElement moves past the square's tag.
		string typeName = reader.GetAttribute("type");
		string tileName = reader.GetAttribute("tileType");
		reader.ReadStartElement("square");
		IntVector2 location = SaveLoad.LoadLocation(reader);

		SquareItemType itemType = null;
		string itemName = null;
		Quaternion rotation = Quaternion.identity;
		if (reader.IsStartElement("squareitem")) {
			itemName = reader.GetAttribute("type");
			itemType = GetSquareItemTypeFromName(itemName);
			// Parsed with the invariant culture so a saved decimal point reads the same under any
			// locale. Each of rx to rw must be present.
			rotation = new Quaternion(
				float.Parse(reader.GetAttribute("rx"), System.Globalization.CultureInfo.InvariantCulture),
				float.Parse(reader.GetAttribute("ry"), System.Globalization.CultureInfo.InvariantCulture),
				float.Parse(reader.GetAttribute("rz"), System.Globalization.CultureInfo.InvariantCulture),
				float.Parse(reader.GetAttribute("rw"), System.Globalization.CultureInfo.InvariantCulture));
			// Skip moves past the whole item element, including its children.
			reader.Skip();
		}
		reader.ReadEndElement();

		SquareType type = GetSquareTypeFromName(typeName);
		if (!InBounds(location) || type == null) {
			Debug.LogError("Could not load square " + typeName + " at " + location);
			return;
		}
		if (itemName != null && itemType == null) {
			Debug.LogError("Could not load item " + itemName + " at " + location);
		}

		// A square that already has the right type is kept. A replaced square is moved under
		// gridParent, because ReplaceSquare does not do that.
		if (squares[location.x, location.y].type != type) {
			ReplaceSquare(location, type);
			squares[location.x, location.y].transform.parent = gridParent;
		}
		Square square = squares[location.x, location.y];
		// A missing tileType attribute means TileType.None; an unknown name makes Enum.Parse
		// throw.
		square.tileType = tileName == null ? TileType.None : (TileType)Enum.Parse(typeof(TileType), tileName);

		if (itemType == null) {
			DestroyItem(location);
			// DestroyItem leaves the reference set, so it is cleared here.
			square.item = null;
			return;
		}
		SquareItem item = PlaceItem(location, itemType);
		item.transform.rotation = rotation;

		// An item goes into at most one list, chosen by its StockedLocation category.
		StockedLocation depot = (StockedLocation)item.GetComponent(typeof(StockedLocation));
		if (depot) {
			if (depot.category == StockCategory.Headstone) headstoneDepotList.Add(location);
			if (depot.category == StockCategory.Structure) structureDepotList.Add(location);
			if (depot.category == StockCategory.Flower) flowerDepotList.Add(location);
		}
	}

	/// <summary>
	/// A square of the normal type in every cell, under gridParent.
	/// </summary>
	private static void FillSquares() {
		for (int i = 0; i < squares.GetLength(0); i++) {
			for (int j = 0; j < squares.GetLength(1); j++) {
				Square square = normalType.CreateInstance(new Vector3(i * squareSize.x, 0, j * squareSize.y), Quaternion.identity);
				square.transform.parent = gridParent;
				square.Init(new IntVector2(i, j));
				squares[i, j] = square;
			}
		}
	}

	/// <summary>
	/// Every location of the grid once, shuffled, for GetRandomSquare to walk through.
	/// </summary>
	private static void FillRandom() {
		int yLen = squares.GetLength(1);
		randomLocations = new IntVector2[squares.Length];
		for (int i = 0; i < randomLocations.Length; i++) {
			// Cell i maps to (i / yLen, i % yLen); with yLen 3, i = 4 gives (1, 1).
			randomLocations[i] = new IntVector2(i / yLen, i % yLen);
		}
		// Each position from the last one down swaps with the entry at Randomx.Index(i + 1); index
		// 0 keeps whatever is left.
		for (int i = randomLocations.Length - 1; i > 0; i--) {
			int j = Randomx.Index(i + 1);
			IntVector2 temp = randomLocations[i];
			randomLocations[i] = randomLocations[j];
			randomLocations[j] = temp;
		}
		randomIndex = 0;
	}

	/// <summary>
	/// The four orthogonal neighbours, which FindClosestAccessible uses for the squares around a
	/// depot; A* uses neighborOffsets instead.
	/// </summary>
	private static IntVector2[] offsets = new IntVector2[] {
		new IntVector2(-1, 0),
		new IntVector2(0, -1),
		new IntVector2(1, 0),
		new IntVector2(0, 1)
	};
}
