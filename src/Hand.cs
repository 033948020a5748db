using UnityEngine;

/// <summary>
/// Puts the held item down on a free square, or picks a collectible item up, after walking next to
/// the square; other clicks walk.
/// </summary>
[AddComponentMenu("Tools/Hand")]
public class Hand : Tool, IMouseMover {
	private Square targetSquare;

	public override bool CanUseOn(Square selection) {
		if (!selection || selection.Special) {
			return false;
		}
		if (Player.holding != null) {
			return selection.item == null && !selection.HasGrave && selection.type.canContainItems;
		}
		return selection.item != null && selection.item.collectible;
	}

	public override Color HighlightColor(Square square) {
		return CanUseOn(square) ? Color.white : Color.red;
	}

	public override bool MouseUp(Square square) {
		if (!square || !MoveControllerPathfinder.instance) {
			return false;
		}
		if (CanUseOn(square)) {
			targetSquare = square;
			MoveControllerPathfinder.instance.MoveNextToSquare(square, this);
			return true;
		}
		if (square.Passable) {
			MoveControllerPathfinder.instance.MoveToSquare(square);
		}
		return false;
	}

	public void Arrived() {
		Square square = targetSquare;
		targetSquare = null;
		// The square is checked again, since it may have changed while the player walked.
		if (!CanUseOn(square)) {
			return;
		}
		if (Player.holding != null) {
			Drop(square);
		} else {
			PickUp(square);
		}
	}

	public void Failed() {
		targetSquare = null;
	}

	/// <summary>
	/// A headstone put at the end of a grave becomes that grave's headstone.
	/// </summary>
	void Drop(Square square) {
		SquareItem item = Player.holding;
		Player.DropHolding(square);
		if (item.type == null) {
			return;
		}
		bool onGrave = item.type.Category == StockCategory.Headstone && Grave.SetGraveForHeadStoneSquare(square);
		if (!Tutorials.instance) {
			return;
		}
		switch (item.type.Category) {
			case StockCategory.Headstone:
				if (onGrave) {
					Tutorials.Action(Tutorials.instance.placedGraveIndex);
					HelpScreen.Touch();
				}
				break;
			case StockCategory.Structure:
				Tutorials.Action(Tutorials.instance.placedStructureIndex);
				break;
			case StockCategory.Flower:
				Tutorials.Action(Tutorials.instance.placedFlowerIndex);
				break;
		}
	}

	void PickUp(Square square) {
		Grave grave = Grave.GetGraveForHeadStoneSquare(square);
		if (grave != null) {
			grave.SetHeadstone(null);
		}
		SquareItem item = square.item;
		square.item = null;
		Player.SetHolding(item);
	}
}
