using UnityEngine;

/// <summary>
/// The ruined structure of a boss burial, restored once the boss is unlocked; mourners stand on
/// funeralSquares and face soulstreamSquare.
/// </summary>
[AddComponentMenu("Bosses/Boss Structure")]
public class BossStructure : MonoBehaviour {
	public GridSelection funeralSquares;
	public IntVector2 soulstreamSquare;
	/// <summary>Where the camera looks at the structure from when the boss is accepted.</summary>
	public Transform cameraPoint;
	public GameObject ruinedObject;
	public GameObject niceObject;
	public ParticleEmitter emitter;
	public int particleCount = 80;

	public void SetInstantly(bool nice) {
		if (ruinedObject) {
			ruinedObject.SetActive(!nice);
		}
		if (niceObject) {
			niceObject.SetActive(nice);
		}
	}

	public void SetNiceWithParticles() {
		if (emitter) {
			emitter.Emit(particleCount);
		}
		SetInstantly(true);
	}
}
