/*
 * Cheat test: when cheats are enabled, Space spawns the lithode reward effect at a fixed point and
 * makes its child attractor emit the reward particle count.
 */
using UnityEngine;

[AddComponentMenu("Tests/TestLithode")]
public class TestLithode : MonoBehaviour {
	protected void Update() {
		if (Input.GetKeyDown(KeyCode.Space) && Player.cheatsEnabled) {
			Transform lithode = LithodeRewards.instance.lithodeEffect;
			Vector3 position = new Vector3(50, 8, 50);
			
			Transform litho = Instantiate(lithode, position, Quaternion.identity) as Transform;
			LithodeParticleAttractor attractor = litho.GetComponentInChildren(typeof(LithodeParticleAttractor)) as LithodeParticleAttractor;
			attractor.particleEmitter.Emit(LithodeRewards.LithodesForBurial(null));
		}
	}
}
