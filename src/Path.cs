/*
 * Lets the player queue path tiles by dragging over grid squares, confirm them on a screen panel,
 * and have the character walk to each queued square in turn to lay or remove it. MouseDown picks
 * whether the stroke lays or removes, MouseDrag fills the targets list that the temporary decal
 * previews, and ConfirmedPath sends the mover to the first target. Arrived starts PathAndContinue,
 * which works that square and moves on to the next. When the queue ends, ConnectPaths flood-fills
 * outwards from the connectedRects areas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Tools/Path")]
public class Path : Tool, IMouseMover, ICursorOccluding {

	/// <summary>
	/// Frame number of the latest ConnectPaths run; tiles whose connected stamp equals it were
	/// reached by that flood fill.
	/// </summary>
	public static long lastConnected;
		
	public AudioClip pathLaySound;
	public AudioClip pathRemoveSound;

	public TiledDecal tiler;
	public TiledDecal stoneTiler;
	
	public TempTiledDecal tempTiler;
	
	public Renderer wheelBarrow;
	public Renderer wheelBarrowWheel;
	
	public Transform mrJonesModel;

	public int dirtCost;
	
	public int cobbleCost;

	public RecursiveHide pathlayHider;
	public Animation pathlayAnimations;
	
	public Rect[] connectedRects;
	
	public Rect cancelButton;
	
	public Rect okButton;
	
	public Rect costLabel;

	public GUIStyle cancelButtonStyle;

	public GUIStyle okButtonStyle;
	
	public GUIStyle costStyle;
	
	public Texture2D pathGUI;
			
	/// <summary>
	/// Queued squares in drag order. While previewing, this same list is handed to tempTiler, and
	/// OnGUI compares the two by reference to decide whether the panel shows.
	/// </summary>
	private List<Square> targets;
	
	/// <summary>
	/// Tile type the current stroke lays, or None when the stroke removes tiles; set in MouseDown.
	/// </summary>
	private TileType drawing;
	public Tools tools;
	private Rect guiRect;

	// Use this for initialization
	protected void Start () {
		// Created here, so anything that runs before Start sees null targets, which is why other
		// methods check for it.
		targets = new List<Square>();
		InterfaceStates.RegisterCursorOcclusion(this);
	}
	
	public IEnumerator Use(Square selection) {
		if (selection) {
			if(CanUseOn(selection)) {
				// Lays when the stroke is laying and one tile is affordable; otherwise the tile is
				// cleared. Cobble refreshes both decals because the tile may have been dirt
				// before.
				if(drawing != TileType.None && Player.money >= PathCost) {
					if(tractorMode) {
						selection.tileType = TileType.CobblePath;
						if(stoneTiler) {
							stoneTiler.UpdateMesh();
						}
						if(tiler) {
							tiler.UpdateMesh();
						}
					} else {
						selection.tileType = TileType.DirtPath;
						if(tiler) {
							tiler.UpdateMesh();
						}
					}	
					Player.AddMoney(-PathCost, false);
					if(Player.audioSource) {
						Player.audioSource.PlayOneShot(pathLaySound);
					}
				} else {
					selection.tileType = TileType.None;
					if(Player.audioSource) {
						Player.audioSource.PlayOneShot(pathRemoveSound);
					}
					if(tiler) {
						tiler.UpdateMesh();
					}
					if(stoneTiler) {
						stoneTiler.UpdateMesh();
					}
				}
			}	
		}
		yield break;
	}
	
	public override bool CanUseOn(Square selection) {
		if (!selection) { return false; }
		// Parsed as (item without grave) || Special || !Passable: squares holding a non-grave
		// item, special squares and impassable ones are refused.
		if(selection.item != null && !selection.HasGrave || selection.Special || !selection.Passable) return false;
		// Tiles already of the current type pass even when money is short, so they can still be
		// removed.
		if(selection.tileType != CurrentPathType && Player.money < PathCost) return false;
		return true;
	}
	
	public override void OnSwitchTo(string subtoolName) {
		// Tractor mode needs the tractor form and dirt needs the person form.
		if(tractorMode && Player.IsPerson()) {
			Player.SwitchToTractor();
		} else if(!tractorMode && Player.IsTractor()) {
			Player.SwitchToPerson();
		}
		if(!tractorMode) {
			if (mrJonesModel) {
				// Moves the model back 0.4 behind the wheelbarrow; OnSwitchAway resets it to the
				// origin.
				mrJonesModel.localPosition -= new Vector3(0, 0, 0.4f);
			}
			if (wheelBarrow) {
				wheelBarrow.enabled = true;
			}
			if (wheelBarrowWheel) {
				wheelBarrowWheel.enabled = true;
			}
			if (Player.representation && Player.representation.charAnim) {
				Player.representation.charAnim.SetMovementMode("pushwheelbarrow");
			}
		} else {
			if(pathlayHider) {
				pathlayHider.Show();
			}
		}
		if(targets != null) {
			targets.Clear();
		}
	}
	
	public override void OnSwitchAway() {
		if(!tractorMode) {
			if (mrJonesModel) {
				mrJonesModel.localPosition = new Vector3(0, 0, 0);
			}
			if (wheelBarrow) {
				wheelBarrow.enabled = false;
			}
			if (wheelBarrowWheel) {
				wheelBarrowWheel.enabled = false;
			}
			if (Player.representation && Player.representation.charAnim) {
				Player.representation.charAnim.SetMovementMode("normal");
			}
		} else {
			if(pathlayHider) {
				pathlayHider.Hide();
			}
		}
		if(targets != null) {
			targets.Clear();
		}
		if(tempTiler) {
			tempTiler.squareList = targets;
			tempTiler.UpdateMesh();
		}
	}
				
	public override Color HighlightColor(Square square) {
		if (!square) {
			return Color.red;
		} else {
			return CanUseOn(square) ? Color.white : Color.red;
		}
	}
		
	public override void MouseDown(Square square) {
		if (!square) { return; }
			
		if(CanUseOn(square)) {
			// Empty squares start a laying stroke. Dirt in tractor mode starts an upgrade to
			// cobble, while dirt in person mode and any other type start a removal stroke.
			switch(square.tileType) {
				case TileType.None:
					drawing = CurrentPathType;
					break;
				case TileType.DirtPath:
					if(CurrentPathType != TileType.DirtPath) {
						drawing = CurrentPathType;
					} else {
						drawing = TileType.None;
					}
					break;
				default:
					drawing = TileType.None;
					break;
			}
			// Flipping between lay and remove mode drops the queue, since the preview and cost
			// only describe one mode.
			if(drawing == TileType.None && tempTiler) {
				if (!tempTiler.removeMode) {
					if(targets != null) {
						targets.Clear();
					}
					// A fresh list rather than targets, so OnGUI hides the panel until the next
					// drag hands targets to the preview again.
					tempTiler.squareList = new List<Square>();
					tempTiler.UpdateMesh();
				}
				tempTiler.removeMode = true;
			} else if(tempTiler) {
				if (tempTiler.removeMode) {
					if(targets != null) {
						targets.Clear();
					}
					tempTiler.squareList = new List<Square>();
					tempTiler.UpdateMesh();
				}
				tempTiler.removeMode = false;
			}
		}
	}
	
	public override void MouseDrag(Square square) {
		// The budget counts the square being added: at cost 10 and money 35, three squares (30)
		// fit and a fourth (40) is refused. Squares already of the stroke's type are skipped.
		if(square != null && CanUseOn(square) && targets != null && !targets.Contains(square) && square.tileType != drawing
			&& Player.money >= (targets.Count + 1) * PathCost) {
			targets.Add(square);
			if(tempTiler) {
				tempTiler.squareList = targets;
				tempTiler.UpdateMesh();
			}
		}
	}

	
	public override bool MouseUp(Square square) {
		if (!square) {
			return false;
		}
		
		// Reports whether anything is queued for confirmation.
		if (targets != null && targets.Count > 0) {
			return true;
		} else {
			return false;
		}
	}
	
	public void Arrived () {
		StartCoroutine(PathAndContinue());			
	}
	
		
	public void ConfirmedPath() {
		if(tempTiler) {
			// Emptying the preview list stops it matching targets, which hides the OnGUI panel
			// while the tiles are laid.
			tempTiler.squareList = new List<Square>();
			tempTiler.UpdateMesh();
		}
		if (MoveControllerPathfinder.instance) {
			// Needs a non-empty queue; the OK button only shows when targets has items.
			MoveControllerPathfinder.instance.MoveToSquare(targets[0], this);
		}
	}
	
	public void ClearPath () {
		if(targets != null) {
			targets.Clear();
		}
		if(tempTiler) {
			tempTiler.squareList = new List<Square>();
			tempTiler.UpdateMesh();
		}
	}
	
	/// <summary>
	/// While queued tiles wait for confirmation, a panel at the top of the screen shows their cost
	/// (removing is free) with OK and Cancel. Once confirmed the queue is no longer shown as temporary
	/// tiles, and the panel hides while they are laid.
	/// </summary>
	protected void OnGUI() {
		// guiRect is zeroed when hidden so OccludesPosition does not keep using the last shown
		// position.
		if(!(tools && tools.CurrentTool == this) || targets == null || targets.Count == 0 || (tempTiler && tempTiler.squareList != targets)
			|| !InterfaceStates.AllowedAction(InterfaceAction.SHOWGAMEGUI)) {
			guiRect = new Rect(0, 0, 0, 0);
			return;
		}
		guiRect = new Rect((Screen.width - pathGUI.width) / 2, 10, pathGUI.width, pathGUI.height);
		GUI.BeginGroup(guiRect);
		GUI.Label(new Rect(0, 0, guiRect.width, guiRect.height), pathGUI);
		// Removal is free: five dirt tiles at cost 10 show $50, and a removal stroke shows $0.
		GUI.Label(costLabel, "$" + GraveyardGUI.Cash(drawing == TileType.None ? 0 : targets.Count * PathCost), costStyle);
		if(GUI.Button(okButton, "", okButtonStyle)) {
			ConfirmedPath();
		}
		if(GUI.Button(cancelButton, "", cancelButtonStyle)) {
			ClearPath();
		}
		GUI.EndGroup();
	}
	
	public bool OccludesPosition(Vector2 position)
	{
		int guiMargin = 20;
		// Inset by 20 on each side, so a 300x100 panel occludes only its inner 260x60.
		Rect occlusionRect = new Rect(guiRect.x + guiMargin, guiRect.y + guiMargin, guiRect.width - (guiMargin * 2), guiRect.height - (guiMargin * 2));
		return (tools && tools.CurrentTool == this && occlusionRect.Contains(position));
	}
	
	
	IEnumerator PathAndContinue () {
		if(targets != null && targets.Count > 0) {
			// The square is checked again because money or its contents may have changed since it
			// was queued; it is dequeued either way.
			if(CanUseOn(targets[0])) {
				yield return StartCoroutine(Use(targets[0]));
			}
			targets.Remove(targets[0]);
			// Stops early when the next tile is unaffordable or no pathfinder exists, then
			// reconnects paths and reports the tutorial step.
			if(targets.Count > 0 && Player.money >= PathCost && MoveControllerPathfinder.instance) {
				MoveControllerPathfinder.instance.MoveToSquare(targets[0], this);
			} else {
				ConnectPaths();
				if(Tutorials.instance) {
					Tutorials.Action(Tutorials.instance.laidPathIndex);
				}
			}
		} else {	
			ConnectPaths();
			if(Tutorials.instance) {
				Tutorials.Action(Tutorials.instance.laidPathIndex);
			}
		}
	}
	
	/// <summary>
	/// Drops the remaining queue and reconnects what was laid so far.
	/// </summary>
	public void Failed() {
		if(targets != null) {
			targets.Clear();
		}
		ConnectPaths();
	}
	
	private TileType CurrentPathType {
		get {
			return tractorMode ? TileType.CobblePath : TileType.DirtPath;
		}
	}
	
	private int PathCost {
		get {
			return tractorMode ? cobbleCost : dirtCost;
		}
	}
	
	public void ConnectPaths() {
		Dictionary<Square, Square> potentialTilesHash = new Dictionary<Square, Square>();
		LinkedList<Square> potentialTiles = new LinkedList<Square>();
		IntVector2[] dirs = {IntVector2.up,-IntVector2.right,IntVector2.right,-IntVector2.up};
		
		// Stamped before the null check, so the frame counts as a run even with no rectangles.
		lastConnected = Time.frameCount;
		
		if(connectedRects == null) {
			return;
		}
		
		// Seeds the search with every non-empty tile inside the connected rectangles.
		foreach(Rect rectangle in connectedRects) {
			Square[] squares = Grid.FlattenSquareArray(GridSelection.GetSquaresFromSelection(rectangle));
			if(squares == null) continue;
			foreach(Square square in squares) {
				if (!square) continue;
				
				if(square.tileType != TileType.None) {
					potentialTiles.AddLast(square);
					potentialTilesHash.Add(square, square);
				}
			}
		}
		
		// Breadth-first flood fill over the four neighbours. The linked list is the queue and the
		// dictionary the visited set, so each tile is enqueued once. Tiles that are not reached
		// keep an older connected frame.
		while(potentialTiles.Count > 0) {
			Square current = potentialTiles.First.Value;
			potentialTiles.RemoveFirst();
			
			current.connected = Time.frameCount;
			
			foreach(IntVector2 direction in dirs) {
				IntVector2 adjacentPosition = current.location + direction;
				if(Grid.InBounds(adjacentPosition)) {
					Square adjacentSquare = Grid.GetSquare(adjacentPosition);
					if(adjacentSquare && adjacentSquare.tileType != TileType.None && !potentialTilesHash.ContainsKey(adjacentSquare)) {
						potentialTiles.AddLast(adjacentSquare);
						potentialTilesHash.Add(adjacentSquare, adjacentSquare);
					}
				}
			}
		}
	}
}
