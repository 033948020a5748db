using UnityEngine;

[AddComponentMenu("Tests/TestLithode")]
public class TestLithode : MonoBehaviour {
	protected void Update() {
		if (Input.GetKeyDown(KeyCode.Space) && Player.cheatsEnabled) {
			Transform lithode = LithodeRewards.instance.lithodeEffect;
			Vector3 position = new Vector3(50, 8, 50);
			
			Instantiate(lithode, position, Quaternion.identity);
		}
	}
}
