using UnityEngine;

/// <summary>
/// The fence of a special headstone, shown only while the headstone belongs to a grave.
/// </summary>
[AddComponentMenu("Effects/Special Headstone Fence")]
public class SpecialHeadstoneFence : MonoBehaviour {
	public GameObject fence;
	public ParticleEmitter emitter;
	public int particleCount = 30;

	private bool attached;

	protected void Start() {
		if (fence && !attached) {
			fence.SetActive(false);
		}
	}

	public void AttachToGrave(bool attached) {
		this.attached = attached;
		if (fence) {
			fence.SetActive(attached);
		}
		if (attached && emitter) {
			emitter.Emit(particleCount);
		}
	}
}
