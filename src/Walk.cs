using UnityEngine;

/// <summary>
/// The tool held when no tool is picked: a click walks the player to the square, or next to it
/// when it cannot be stood on.
/// </summary>
[AddComponentMenu("Tools/Walk")]
public class Walk : Tool {
	public override bool CanUseOn(Square selection) {
		return selection && selection.Passable;
	}

	public override Color HighlightColor(Square square) {
		return CanUseOn(square) ? Color.white : Color.red;
	}

	public override void OnSwitchTo(string subtoolName) {
		if (Player.representation && Player.IsTractor()) {
			Player.SwitchToPerson();
		}
	}

	public override bool MouseUp(Square square) {
		if (!square || !MoveControllerPathfinder.instance) {
			return false;
		}
		if (square.Passable) {
			MoveControllerPathfinder.instance.MoveToSquare(square);
		} else {
			MoveControllerPathfinder.instance.MoveNextToSquare(square);
		}
		return true;
	}
}
