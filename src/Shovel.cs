/*
 * A shovel tool lets the player drag from a square to a neighbour to dig a two-square grave, or
 * pick an unassigned grave to fill it in. MouseDown records the pressed square in placing and
 * which of its four neighbours are diggable. ShowSelection then follows the mouse to choose the
 * neighbour. MouseUp stores the two squares in targets, sends the player there through the
 * pathfinder and places the headstone marker. Arrived starts Use, which digs or fills depending on
 * how many graves the selection holds. Tractor mode swaps the player form, the visuals and the dig
 * timing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Tools/Shovel")]
public class Shovel : Tool, IMouseMover
{
	/// <summary>
	/// Fraction of the dig animation's length before particles emit; with 0.7 and a 1-second clip,
	/// particles emit at 0.7s and the coroutine waits another 0.3s.
	/// </summary>
	public float digFraction = 0.7f;
	public AnimationClip digAnimation;
	public AnimationClip tractorDigAnimation;
	/// <summary>
	/// Compared with Random.value after each manual dig, so 0.1 gives a reward about one dig in
	/// ten, when tutorials allow it and the day is not ending.
	/// </summary>
	public float chanceForDigReward = 0.1f;
	/// <summary>
	/// Seconds between Dig calls on the grave in tractor mode.
	/// </summary>
	public float tractorDigTime = 0.1f;
	
	public Renderer shovel;
	public RecursiveHide diggerHider;
	
	public ParticleEmitter particles;
	public ParticleEmitter hugeParticles;
	
	public AnimationClip rewardAnimation;
	public DiggingRewards diggingRewards;
	
	Transform graveBottom;
	
	/// <summary>
	/// While set, UseFill returns at once, so a second fill cannot run alongside the first.
	/// </summary>
	private bool filling = false;
	
	/// <summary>
	/// Square where a dig drag began; while it is non-null, ShowSelection steers the second square
	/// toward the mouse.
	/// </summary>
	private Square placing;
	/// <summary>
	/// Index into adjacentOffsets, set by ShowSelection and read by MouseUp to pick the second
	/// grave square.
	/// </summary>
	private int adjacentIndex;
	private Square[] targets;
	
	/// <summary>
	/// adjacentDiggables[i] holds the result for adjacentOffsets[i]; CanUseOn fills it only when
	/// called with record true.
	/// </summary>
	IntVector2[] adjacentOffsets = new IntVector2[] {IntVector2.up, -IntVector2.right, IntVector2.right, -IntVector2.up};
	bool[] adjacentDiggables = new bool[4];
	
	private Vector3 mouseVector;
	
	/// <summary>
	/// selectionRect is refreshed on every ShowSelection; targetRect is the copy taken at MouseDown
	/// or MouseUp, and UseDig passes it to Grave.Create.
	/// </summary>
	Rect selectionRect;
	Rect targetRect;
	
	//When shovel is activated
	public IEnumerator Use( Square[,] selection ) {
		if( selection == null ) {
			yield break;
		}

		var squares = Grid.FlattenSquareArray(selection);

		if( squares == null ) {
			yield break;
		}

		Grave[] graves = GetGravesFromSquares( squares );

		if( graves == null ) {
			yield break;
		}
		
		//Begin action on selected squares
		int graveCount = graves.Length;
		// No grave in the selection means a new dig, exactly one means a fill, and two or more do
		// nothing.
		if( graveCount == 0 ) {
			//Dig new grave
			yield return StartCoroutine( UseDig( selection ) );
			HelpScreen.Touch();
		} else if( graveCount == 1 ) {
			//Fill selected grave
			yield return StartCoroutine( UseFill( selection ) );
		}
	}
	
	public IEnumerator UseDig( Square[,] selection ) {
		if( selection == null ) {
			yield break;
		}
		
		var squares = Grid.FlattenSquareArray(selection);
		
		if( squares == null ) {
			yield break;
		}
		
		Grave[] graves = GetGravesFromSquares( squares );
		
		if( graves == null ) {
			yield break;
		}
		
		//We didn't find a grave so make a new one
		int graveCount = graves.Length;

		//But first, make sure there are no graves in the selection
		if( graveCount >= 1 ) {
			Debug.LogError("Grave found in selection when digging. This shouldn't be possible");
			yield break;
		}
		
		//create grave
		Grave grave = null;
		// Digging in tractor mode runs in TractorDigEffects alongside the animation, so the grave
		// may still be unfinished when this branch ends.
		if (tractorMode) {
			grave = Grave.Create(targetRect);
			StartCoroutine(TractorDigEffects(grave));
			hugeParticles.Emit(200);
			if( Player.representation && Player.representation.charAnim ) {
				yield return StartCoroutine( Player.representation.charAnim.Play( tractorDigAnimation ) );
			}
		}
		else {
			grave = Grave.Create(targetRect);
			StartCoroutine(DigParticles());
			if( Player.representation && Player.representation.charAnim ) {
				yield return StartCoroutine( Player.representation.charAnim.Play( digAnimation ) );
			}
			
			// One Dig per animation cycle until the grave reports done; if no character animator
			// exists, nothing yields and the grave finishes within one frame.
			while (grave != null && !grave.IsDone()) {
				grave.Dig();
				StartCoroutine(DigParticles());
				if( Player.representation && Player.representation.charAnim ) {
					yield return StartCoroutine( Player.representation.charAnim.Play( digAnimation ) );
				}
			}
			
			//Notify the tutorial that the grave has been dug
			if( Tutorials.instance ) {
				Tutorials.Action(Tutorials.instance.finishedDigIndex);
				
				if( Tutorials.instance.stage == Tutorials.instance.firstNudgeSegment ) {
					Tutorials.RecordFirstGrave( grave );
				}
			}
			
			if( Tutorials.DigRewardsAllowed() && Random.value < chanceForDigReward && TimeManager.instance && !TimeManager.instance.dayEnding ) {
				if( Player.representation && Player.representation.charAnim ) {
					StartCoroutine( Player.representation.charAnim.Play( rewardAnimation ) );
				}
				
				if( diggingRewards ) {
					yield return StartCoroutine( diggingRewards.Reward() );
				}
			}
		}

		if( grave == null ) {
			yield break;
		}
		
		// The grave's axis, used to test the square beyond each end. For grave squares (3,5) and
		// (3,4), dirVec is (0,1), so (3,6) and (3,3) are checked for a headstone.
		IntVector2 dirVec = grave.graveSquares[0].location - grave.graveSquares[1].location;
		
		IntVector2 squarePos = grave.graveSquares[0].location + dirVec;
		IntVector2 squareNeg = grave.graveSquares[1].location - dirVec;
		
		if( Grid.InBounds(squarePos) ) {
			Square headstoneSpotPos = Grid.GetSquare(squarePos);
			if( headstoneSpotPos && headstoneSpotPos.item != null && headstoneSpotPos.item.type != null && headstoneSpotPos.item.type.category == StockCategory.Headstone ) {
				//change grave to be associated with the grave-side headstone
				Grave headstoneGrave = Grave.GetGraveForHeadStoneSquare(headstoneSpotPos);
				// Links the headstone only if it has no grave yet, so a headstone already tied to
				// another grave keeps that link.
				if( headstoneGrave == null ) {
					Grave.SetGraveForHeadStoneSquare( headstoneSpotPos );
				}
			}
		}
		if( Grid.InBounds(squareNeg) ) {
			Square headstoneSpotNeg = Grid.GetSquare(squareNeg);
			if( headstoneSpotNeg.item != null && headstoneSpotNeg.item.type != null && headstoneSpotNeg.item.type.category == StockCategory.Headstone) {
				//change grave to be associated with the grave-side headstone
				Grave headstoneGrave = Grave.GetGraveForHeadStoneSquare(headstoneSpotNeg);
				if( headstoneGrave == null ) {
					Grave.SetGraveForHeadStoneSquare( headstoneSpotNeg );
				}
			}
		}
	}
	
	IEnumerator DigParticles() {
		if( !digAnimation ) {
			yield break;
		}
		
		yield return new WaitForSeconds( digAnimation.length * digFraction );
		particles.Emit();
		yield return new WaitForSeconds( digAnimation.length * (1f - digFraction) );
	}
	
	/// <summary>
	/// Calls Dig every tractorDigTime seconds and stops once the grave is done or destroyed.
	/// </summary>
	IEnumerator TractorDigEffects(Grave g) {
		while(g != null && !g.IsDone()) {
			yield return new WaitForSeconds(tractorDigTime);
			g.Dig();
		}
	}
	
	public IEnumerator UseFill( Square[,] selection ) {
		if( selection == null ) {
			yield break;
		}
		if( filling ) {
			yield break;
		}
		filling = true;
		var squares = Grid.FlattenSquareArray(selection);

		if( squares == null ) {
			yield break;
		}

		Grave[] graves = GetGravesFromSquares( squares );

		if( graves == null ) {
			yield break;
		}
		
		//We found a grave so fill it in
		if( graves.Length == 1 ) {
			bool playerNear = false;
			
			// The fill runs only when the player stands within distance 1 of a grave square in the
			// selection; otherwise the loop below is skipped.
			for( int i = 0; i < squares.Length; i++ ) {
				if( squares[i].HasGrave && Player.transform ) {
					float distance = IntVector2.Distance(squares[i].location, Grid.WorldToGridPosition(Player.transform.position));
					
					if( distance <= 1 ) {
						playerNear = true;
						break;
					}
				}
			}
			
			
			// Fill returns true once the grave is full; each unfinished call plays one dig
			// animation.
			while( playerNear && !graves[0].Fill() ) {
				if( Player.representation && Player.representation.charAnim ) {
					yield return StartCoroutine( Player.representation.charAnim.Play( digAnimation ) );
				}
			}
			filling = false;
			yield break;
		}
	}
	
	//get all unique graves in squares
	Grave[] GetGravesFromSquares( Square[] squares) {
		// Returns each distinct grave once, in first-seen order, skipping null squares; two
		// squares of the same grave give one element, and null input gives an empty array.
		if (squares == null) {
			return new Grave[0];
		}
		
		int graveCnt = 0;
		List<Grave> graves = new List<Grave>();
		
		//Check for graves
		for( int i = 0; i < squares.Length; i++ ) {
			if (squares[i] == null) {
				continue;
			}
			
			if( squares[i].HasGrave ) {
				if (graveCnt == 0) {
					graves.Add( squares[i].grave );
					graveCnt = 1;
				} else if (!graves.Contains(squares[i].grave)) {
					graves.Add( squares[i].grave );
					++graveCnt;
				}
			}
		}
		
		Grave[] retVal = new Grave[graveCnt];
		graves.CopyTo(retVal);

		return retVal;
	}
	
	bool IsGraveNearSquares(Square[] squares) {
		if (squares == null) {
			return false;
		}
		
		for (int i = 0; i < squares.Length; ++i) {
			if (IsGraveNearSquare(squares[i])) {
				return true;
			}
		}
		return false;
	}
	
	bool IsGraveNearSquare(Square square) {
		//The grave square must not be anywhere near a grave or headstone
		if( !square ) {
			return false;
		}
		// Scans the 3x3 block around the square, itself included; for (4,4) that is (3,3) through
		// (5,5).
		for( int i = 0; i < 3; i++ ) {
			for( int j = 0; j < 3; j++ ) {
				IntVector2 cmpPos = new IntVector2( square.location.x - 1 + i, square.location.y - 1 + j );
				Square st = Grid.GetSquare( cmpPos );
				if( st && st.HasGrave ) {
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// When the selection covers exactly one grave and the player is within distance 1 of it, the
	/// rect grows to the grave's full bounding box; otherwise the base selection is returned.
	/// </summary>
	public override Rect GetSelection()
	{
		Rect rect = base.GetSelection();
		var selection = GridSelection.GetSquaresFromSelection(rect);

		var squares = Grid.FlattenSquareArray(selection);

		if( squares == null ) {
			return rect;
		}

		var graves = GetGravesFromSquares( squares );

		if( graves == null ) {
			return rect;
		}
		
		if( graves.Length != 1 ) {
			return rect;
		}
		
		bool playerConnected = false;
		for( int i = 0; i < squares.Length; ++i ) {
			if( squares[i].HasGrave && Player.transform ) {
				float distance = IntVector2.Distance(squares[i].location, Grid.WorldToGridPosition(Player.transform.position));
				if( distance <= 1 ) {
					playerConnected = true;
					break;
				}
			}
		}
		
		if( playerConnected ) {
			if( graves[0] == null ) {
				return rect;
			}

			Square[] graveSquares = graves[0].graveSquares;

			if( graveSquares == null ) {
				return rect;
			}
			
			Square small = graveSquares[0];
			Square big = graveSquares[0];
			
			if( small == null || big == null ) {
				return rect;
			}

			for( int i = 0; i < graveSquares.Length; ++i ) {
				if( graveSquares[i] == null ) {
					continue;
				}

				// small is replaced by a square no greater in both coordinates and strictly less
				// in one; big works the other way. For grave squares (2,7) and (3,7), this gives
				// Rect(2,7,2,1).
				if( graveSquares[i].location.x <= small.location.x && graveSquares[i].location.y < small.location.y ||
			   		graveSquares[i].location.x < small.location.x && graveSquares[i].location.y <= small.location.y ) {
					small = graveSquares[i];
				}
				if( graveSquares[i].location.x >= big.location.x && graveSquares[i].location.y > big.location.y ||
			   		graveSquares[i].location.x > big.location.x && graveSquares[i].location.y >= big.location.y ) {
					big = graveSquares[i];
				}
			}

			if( small == null || big == null ) {
				return rect;
			}

			return new Rect( small.location.x, small.location.y, 1 + (big.location.x - small.location.x), 1 + (big.location.y - small.location.y) );
		}
		
		return rect;
	}

	/// <summary>
	/// Brings the player form in line with tractorMode, then shows the shovel renderer in person
	/// mode or the digger hider otherwise.
	/// </summary>
	public override void OnSwitchTo(string subtoolName) {
		if ( Tutorials.instance ) {
			Tutorials.Action(Tutorials.instance.pickShovelIndex);
		}
		
		if (tractorMode && Player.IsPerson()) {
			Player.SwitchToTractor();
		}
		else if (!tractorMode && Player.IsTractor()) {
			Player.SwitchToPerson();
		}
		
		if (!tractorMode && shovel) { 
			shovel.enabled = true;
		}
		else if (diggerHider) {
			diggerHider.Show();
		}
	}
	
	public override void OnSwitchAway() {
		// Clearing placing drops any drag left unfinished.
		placing = null;
		if (!tractorMode && shovel) { 
			shovel.enabled = false;
		}
		else if (diggerHider) {
			diggerHider.Hide();
		}
	}
	
	/// <summary>
	/// An unassigned grave is always usable, for filling. Otherwise the square and at least one
	/// neighbour must be diggable and have no grave within one square. With record set, the
	/// per-neighbour results are kept for ShowSelection.
	/// </summary>
	public bool CanUseOn( Square selection, bool record ) {
		if( !selection ) {
			return false;
		}
		
		if( selection.HasGrave && !selection.grave.assigned ) {
			return true;
		}
		
		bool diggable = false;
		if( Diggable(selection) && !IsGraveNearSquare(selection) ) {
			for( int i = 0; i < 4; i++ ) {
				Square adjSt = Grid.GetSquare( selection.location + adjacentOffsets[i] );
				bool adjDig = adjSt != null && Diggable(adjSt) && !IsGraveNearSquare(adjSt);
				if( record ) {
					adjacentDiggables[i] = adjDig;
				}
				diggable |= adjDig;
				
			}
		}
		
		return diggable;
	}
	
	bool Diggable( Square square ) {
		if( !square ) {
			return false;
		}
		// Diggable means no item, no tile type, passable, no grave, and a square type that can
		// hold items.
		return square.item == null && square.tileType == TileType.None && square.Passable && !square.HasGrave && square.type.canContainItems;
	}
	
	public override bool CanUseOn( Square selection ) {
		if( !selection ) {
			return false;
		}
		// Passes record false so hover checks leave adjacentDiggables alone.
		return CanUseOn( selection, false );
	}
	
	public override Color HighlightColor( Square square ) {
		if( !square ) {
			return Color.red;
		}
		return CanUseOn( square ) ? Color.white : Color.red;
	}
	
	/// <summary>
	/// While a dig is dragged, the grave runs from the pressed square to its diggable neighbour
	/// lying most toward the mouse; over a grave, the selection is the whole grave.
	/// </summary>
	public override Square ShowSelection( Vector3 worldPosition ) {
		Square square = base.ShowSelection( worldPosition );
		if( placing ) {
			mouseVector = worldPosition - placing.transform.position;
			float best = float.MinValue;
			for( int i = 0; i < 4; i++ ) {
				// Projects the mouse offset, taken as x and z, onto each neighbour direction; the
				// diggable neighbour with the largest projection wins.
				float along = mouseVector.x * adjacentOffsets[i].x + mouseVector.z * adjacentOffsets[i].y;
				if( adjacentDiggables[i] && along > best ) {
					best = along;
					adjacentIndex = i;
				}
			}
			// Two squares starting at placing and running toward the chosen neighbour.
			selectionRect = GridSelection.GetSelection( placing.transform.position, new Vector3( adjacentOffsets[adjacentIndex].x, 0, adjacentOffsets[adjacentIndex].y ), 2 );
			GridSelection.ShowSelection( GridSelection.Layer.Third, selectionRect, Color.white );
		} else if( square && square.HasGrave ) {
			selectionRect = square.grave.GetRect();
		}
		return square;
	}
	
	public override void MouseDown( Square square ) {
		if( !square ) {
			return;
		}
		
		//if you're trying to grab a valid grave, move and dig it up
		if( square.HasGrave && CanUseOn( square ) ) {
			targetRect = selectionRect;
			targets = Grid.FlattenSquareArray( GridSelection.GetSquaresFromSelection(targetRect ));
			if( MoveControllerPathfinder.instance ) {
				MoveControllerPathfinder.instance.MoveNextToSquare( square, this );
			}
		}
		//if not, then try to dig one
		else if( placing == null && CanUseOn(square, true) ) {
			// During this tutorial stage, one indicator marks the first diggable neighbour.
			if( Tutorials.instance && Tutorials.instance.stage == Tutorials.instance.finishedDigIndex && Tutorials.instance.ShowTutorials() ) {
				ScreenspaceIndicatorManager.ClearAllIndicators();
				
				for( int i = 0; i < 4; i++ ) {
					Square adjSt = Grid.GetSquare( square.location + adjacentOffsets[i] );
					if( adjSt != null && Diggable( adjSt ) && !IsGraveNearSquare( adjSt ) ) {
						Vector3 indPos = new Vector3( adjSt.location.x, 0.1f, adjSt.location.y );
						ScreenspaceIndicatorManager.AddIndicator( indPos );
						break;
					}
				}
			}
			placing = square;
		}
	}
	
	public override bool MouseUp( Square square ) {
		//DRAG Handling for dig
		if( placing ) {
			// Releasing over the pressed square leaves placing set and starts nothing.
			if( square != placing ) {
				targets = new Square[2];
				targets[0] = placing;
				// The second square is the neighbour last chosen by ShowSelection.
				targets[1] = Grid.GetSquare(placing.location + adjacentOffsets[adjacentIndex]);
				placing = null;
				if( MoveControllerPathfinder.instance ) {
					MoveControllerPathfinder.instance.MoveNextToSquares( targets, this );
				}
				targetRect = selectionRect;
				
				ScreenspaceIndicatorManager.ClearAllIndicators();
				
				// Looked up by name on every release; it is moved onto the square chosen below.
				GameObject headstonePlace = GameObject.Find("HeadstoneSpot");
				
				// The headstone marker goes beyond targets[0], away from targets[1]; if that
				// square is off the grid or cannot hold items, it goes beyond targets[1] instead.
				Square headSquare = Grid.GetSquare(targets[0].location + (targets[0].location - targets[1].location));
				if( headSquare && headSquare.type.canContainItems ) {
					headstonePlace.transform.position = new Vector3( headSquare.location.x, 0.1f, headSquare.location.y );
				}
				else {
					headSquare = Grid.GetSquare(targets[1].location + (targets[1].location - targets[0].location));
					headstonePlace.transform.position = new Vector3( headSquare.location.x, 0.1f, headSquare.location.y );
				}
			}
			return true;
		} else if( square ) {
			if( square.HasGrave && CanUseOn( square ) ) {
				return true;
			}
		}
		return false;
	}
	
	public void Arrived() {
		// Both targets are checked again on arrival; Use receives them as a 1x2 array.
		if( targets != null && CanUseOn( targets[0] ) && CanUseOn( targets[1] ) ) {
			StartCoroutine( Use( new Square[,] { { targets[0], targets[1] } } ) );
			placing = null;
			targets = null;
		}
	}
	
	/// <summary>
	/// Clears the drag and target state, so the next press starts fresh.
	/// </summary>
	public void Failed() {
		placing = null;
		targets = null;
	}
}
