using System;
using Object = UnityEngine.Object;
using UnityEngine;

[AddComponentMenu("Interface/Tool")]
public abstract class Tool : MonoBehaviour, IStockable, INamed, ITooltipped
{
	// Optional, an array of textures to act as icons for the
	// various subtools.  Use the "Icon" attribute initially;
	// after initialization, use "SubtoolIcons" to access.
	// Textures should be white on clear, 36x36 px.
	protected Texture2D[] subtoolIcons;
	protected string[] subtoolNames;
	public Subtool[] subtools;
	
	public Texture2D tractorModeIcon;
	
	public int selectSize = 1;
	public Color selectionColor = Color.blue;

	protected int subtoolIndex = 0;
	
	// Values from IStockable and ITooltipped
	public string fullName;
	public string Description { get { return fullName; } }
	public string ShortName { get { return fullName;} }
	public string FullName { get { return fullName; } }
	/// <summary>
	/// Throws if subtools is empty or subtoolIndex is out of range, unless tractor mode is on.
	/// </summary>
	public virtual Texture2D Icon { get { return tractorMode ? tractorModeIcon : SubtoolIcons[subtoolIndex]; } }
	public int cost;
	public int Cost { get { return cost; } }
	public int value;
	/// <summary>
	/// Reports 0 when there is no stock table or it has no entry for this tool, and likewise for
	/// Available below.
	/// </summary>
	public int Owned { get { return Stock.stock!=null && Stock.stock[this]!=null ? Stock.stock[this].owned : 0; } }
	public int Available { get { return Stock.stock!=null && Stock.stock[this]!=null ? Stock.stock[this].available : 0; } }
	public int StartAmount { get { return 0; } }
	public int Availability { get { return 10; } }
	public StockCategory Category { get { return StockCategory.Tool; } }
	public int Wealth { get { return -1; } }
	public void Tooltip()   // Method of ITooltiped: shows a tooltip for the object. 
	{
		GUILayout.Label(Localization.Translate(fullName));
	}
	public Vector2 TooltipSize()    // Method of ITooltiped: indicates the size of the tooltip 
	{
		return new Vector2(250, 200);
	}
	public int Order { get { return 1; } }
	public Color TipColor { get { return Color.white; } }
	public void Buy() { }   // Method of IStockable: the tool cannot be bought
    
	
	public bool startsWith = false;
	public bool selectUnder = false;
	public bool continuous = false;	// True -> user can drag to perform repeatly
    
	public bool tractorMode = false;

	public Texture cursor;
	public Texture tractorCursor;

	public virtual bool CanUseOn(Square selection) { return true; }
	
	public virtual Rect GetSelection()
	{		
		// Without a player or move controller the selection is an empty rectangle.
		if (!Player.transform || !Player.moveController)
			return new Rect(0, 0, 0, 0);
		
		Vector3 pos = Player.transform.position;
		Vector3 dir = Player.moveController.Direction;
		
		if (!selectUnder && Player.tools != null)
			pos += dir * Player.tools.selectionDistance;
		
		// Adding half a square before truncating rounds to the nearest square for non-negative
		// positions, e.g. x 2.6 gives 3.1, which gives square 3.
		Vector3 location = pos + new Vector3(.5f, 0, .5f);
		
		// Directions are compared exactly; any direction that is not right, left or forward falls
		// to the last branch.
		if (dir==Vector3.right)	
			return new Rect((int)location.x, (int)location.z, selectSize, 1);
		else if (dir==-Vector3.right)	
			return new Rect((int)location.x-(selectSize-1), (int)location.z, selectSize, 1);
		else if (dir==Vector3.forward)	
			return new Rect((int)location.x, (int)location.z,	1, selectSize);
		else	
			return new Rect((int)location.x, (int)location.z-(selectSize-1), 1, selectSize);
	}
	
	// Methods below with virtual keyword are intended to be overridden by derived classes
    // to implement tool-specific behavior. Defaults defined here are generally true for  most tools.
	
	public virtual void OnSwitchTo(string subtoolName) {}
	public virtual void OnSwitchAway() {}
	
	public int SubtoolIndex { get { return subtoolIndex; } }
	public virtual int SubtoolCount { get { return subtools.Length; } }
	public virtual Texture2D[] SubtoolIcons { get {
		// Built once on first access, so later changes to subtools are not reflected.
		if (subtoolIcons == null) {
			subtoolIcons = new Texture2D[subtools.Length];
			for (int n=0; n<subtools.Length; n++)
				subtoolIcons[n] = subtools[n].icon;
		}
		return subtoolIcons;
	}}
	public virtual string[] SubtoolNames { get {
		if (subtoolNames == null) {
			subtoolNames = new string[subtools.Length];
			for (int n=0; n<subtools.Length; n++)
				subtoolNames[n] = subtools[n].name;
		}
		return subtoolNames;
	}}
		
	public virtual Color HighlightColor(Square square) { return Color.magenta; }
	public virtual void MouseDown(Square square) { }
	public virtual void MouseDrag(Square square) { }
	public virtual bool MouseUp(Square square) { return false; }

	public virtual Square ShowSelection(Vector3 worldPosition)
	{
		IntVector2 gridPosition = Grid.WorldToGridPosition(worldPosition);
		Square square = Grid.GetSquare(gridPosition);
		// Off the grid nothing is highlighted and the cursor is left unchanged.
		if (!square)
			return null;
		
		// Special squares are always yellow, whatever the tool's own colour.
		Color color = square.Special ? Color.yellow : HighlightColor(square);
		GridSelection.Layer layer = GridSelection.Layer.Third;
		Rect spot = new Rect(square.location.x, square.location.y, 1, 1);
		GridSelection.ShowSelection(layer, spot, color);

		// When tool actions are not allowed, a special square falls through to the normal CanUseOn
		// check.
		if (square.Special && InterfaceStates.AllowedAction(InterfaceAction.TOOLS))
			CursorManager.UseSpecial();
		else if (CanUseOn(square))
			CursorManager.UseThis(tractorMode&&tractorCursor ? tractorCursor : cursor);
		else
			CursorManager.UseDefault();
	
		return square;
	}
}
