/*
 * Tree-felling tool: clicking a tree square walks the player next to it, then plays a chop or saw
 * sequence and starts the tree's fall. MouseUp checks the square, hands it to the pathfinder with
 * this object as the mover callback and stores it in targetSquare; Arrived checks it again and
 * runs the Use coroutine, while Failed drops the target. In person mode three axe swings play
 * before the fall; otherwise the saw unfolds, cuts during the fall and refolds while the interface
 * stays in the animating state.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Axe")]
public class Axe : Tool, IMouseMover {
	public AnimationClip axeAnimation;
	public Renderer axe;

	public RecursiveHide sawArmHider;
	public Animation sawAnimations;
	
	public ParticleEmitter woodChips;
	
	[DontLocalize]
	public SquareItemType[] treeTypes;
	
	private Square targetSquare;
	
	public IEnumerator Use(Square selection) {
		if (!selection) yield break;
		if (!CanUseOn(selection)) yield break;
		
		TreeEffect falling = (TreeEffect)selection.item.GetComponent(typeof(TreeEffect));
		if (!falling) yield break; //No falling effect, no show-off for the player.
		
		// The chop sequence needs a character animator; without one the saw branch runs even
		// outside tractor mode.
		if (!tractorMode && Player.representation && Player.representation.charAnim) {
			//Do 3 chops
			yield return StartCoroutine(Player.representation.charAnim.Play(axeAnimation));
			yield return StartCoroutine(Player.representation.charAnim.Play(axeAnimation));
			yield return StartCoroutine(Player.representation.charAnim.Play(axeAnimation));
			// The fall is started but not awaited, so Use finishes while the tree is still
			// falling.
			StartCoroutine(falling.DoFall(false));
			Tutorials.ShowTip("stump");
		} else {
			if (woodChips) woodChips.emit = true;
			// Pushed here and popped after the refold, so the interface stays in the animating
			// state for the whole sequence.
			InterfaceStates.SetAndPush(InterfaceState.ANIMATING);
			if (sawAnimations) {
				sawAnimations.Play("unfold");
				yield return new WaitForSeconds(sawAnimations["unfold"].length);
				sawAnimations.Stop();
			}
			
			// The fall starts before the cutting clip, so both play at the same time.
			StartCoroutine(falling.DoFall(true));
			if (sawAnimations) {
				sawAnimations.Play("cutting");
				yield return new WaitForSeconds(sawAnimations["cutting"].length);
				sawAnimations.Stop();
				
				sawAnimations.Play("refold");
				yield return new WaitForSeconds(sawAnimations["refold"].length);
				sawAnimations.Stop();
			}
			
			InterfaceStates.Pop();
			if (woodChips) woodChips.emit = false;
		}
	}
	
	public override bool CanUseOn(Square selection) {
		if (!selection) return false;
		
		if (treeTypes == null) return false;
		// A square qualifies only if its item's type is one of treeTypes and the item has a
		// TreeEffect that is not already falling.
		foreach (SquareItemType tree in treeTypes) {
			if (selection.item != null && tree == selection.item.type) {
				TreeEffect falling = (TreeEffect)selection.item.GetComponent(typeof(TreeEffect));
				if (falling != null && !falling.Falling) {
					return true;
				}
			}
		}
		return false;
	}
	
	public override void OnSwitchTo(string subtoolName) {
		// Moves the player into the form this tool needs, then shows either the axe model or the
		// saw arm.
		if (tractorMode && Player.IsPerson()) {
			Player.SwitchToTractor();
		} else if (!tractorMode && Player.IsTractor()) {
			Player.SwitchToPerson();
		}
		
		if (!tractorMode && axe) {
			axe.enabled = true;
		} else if (sawArmHider) {
			sawArmHider.Show();
		}
	}
	
	public override void OnSwitchAway() {
		if (!tractorMode && axe) {
			axe.enabled = false;
		} else if (sawArmHider) {
			sawArmHider.Hide();
		}
	}
	
	public override Color HighlightColor (Square square)
	{
		if (!square) {
			return Color.red;
		} else if (CanUseOn(square)) {
			return Color.white;
		} else {
			return Color.red;
		}
	}
	
	public override bool MouseUp(Square square) {
		if (!square) {
			return false;
		} else if (CanUseOn(square)) {
			Tutorials.usedAxe = true;
			if (!MoveControllerPathfinder.instance) return false;
			MoveControllerPathfinder.instance.MoveNextToSquare(square, this);
			targetSquare = square;
			return true;
		} else {
			return false;
		}
	}
	
	public void Arrived() {
		// The square is checked again because its tree may have changed while the player was
		// walking to it.
		if (targetSquare && CanUseOn(targetSquare)) {
			StartCoroutine(Use(targetSquare));
		}
	}
	
	public void Failed() {
		targetSquare = null;
	}
}
