/*
 * Cheat keys that work only when cheats are enabled: K adds 10000 money and 100 lithodes, L adds
 * 10 money, and J adds 1000000 money.
 */
using UnityEngine;

[AddComponentMenu("Scripts/TestRepresentation")]
public class TestRepresentation : MonoBehaviour {
	public AnimationClip testAnimation;

	private void Update() {
		if (Player.cheatsEnabled) {
			if (Input.GetKeyDown(KeyCode.K)) {
				Player.AddMoney(10000);
				Player.AddLithode(100, false);
			}
			if (Input.GetKeyDown(KeyCode.L)) {
				Player.AddMoney(10);
			}
			if (Input.GetKeyDown(KeyCode.J)) {
				Player.AddMoney(1000000);
			}
		}
	}
}
