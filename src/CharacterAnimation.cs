using UnityEngine;
using System.Collections;

/// <summary>
/// Plays one-shot clips for the character and, between them, crossfades the idle and walk clips
/// of the current movement mode by the controller's speed.
/// </summary>
[AddComponentMenu("Character Control/Character Animation")]
public class CharacterAnimation : MonoBehaviour {
	public Animation characterAnimation;
	public MoveController controller;
	public float idleThreshold = 0.3f;
	public float crossfadeTime = 0.1f;

	public AnimationClip idle;
	public AnimationClip walk;
	public AnimationClip carryingIdle;
	public AnimationClip carryingWalk;
	public AnimationClip pushIdle;
	public AnimationClip pushWalk;

	private AnimationClip currentIdle;
	private AnimationClip currentWalk;
	// Locomotion waits until then; a time rather than a flag, since the Play coroutine runs on
	// whichever behaviour started it and may be stopped there.
	private float playingUntil;

	protected void Awake() {
		if (!characterAnimation) {
			characterAnimation = (Animation)GetComponent(typeof(Animation));
		}
		// The controller usually sits on the character's root, above this representation.
		Transform t = transform;
		while (!controller && t) {
			controller = (MoveController)t.GetComponent(typeof(MoveController));
			t = t.parent;
		}
		SetMovementMode("normal");
	}

	/// <summary>
	/// Lasts as long as the clip, so callers can wait for it with yield return StartCoroutine.
	/// </summary>
	public IEnumerator Play(AnimationClip clip) {
		if (!clip) {
			yield break;
		}
		playingUntil = Mathf.Max(playingUntil, Time.time + clip.length);
		if (characterAnimation) {
			AddIfMissing(clip);
			// Stopping rewinds, so the same clip played twice in a row runs twice.
			characterAnimation.Stop(clip.name);
			characterAnimation.Play(clip.name);
		}
		yield return new WaitForSeconds(clip.length);
	}

	public void SetMovementMode(string mode) {
		switch (mode) {
			case "normal":
				currentIdle = idle;
				currentWalk = walk;
				break;
			case "carrying":
				currentIdle = carryingIdle ? carryingIdle : idle;
				currentWalk = carryingWalk ? carryingWalk : walk;
				break;
			case "pushwheelbarrow":
				currentIdle = pushIdle ? pushIdle : idle;
				currentWalk = pushWalk ? pushWalk : walk;
				break;
			default:
				Debug.LogError("Unknown movement mode " + mode, this);
				break;
		}
	}

	protected void Update() {
		if (Time.time < playingUntil || !characterAnimation || !currentIdle || !currentWalk) {
			return;
		}

		AnimationClip clip = controller && controller.CurrentSpeed > idleThreshold ? currentWalk : currentIdle;
		AddIfMissing(clip);
		characterAnimation.CrossFade(clip.name, crossfadeTime);
	}

	void AddIfMissing(AnimationClip clip) {
		if (characterAnimation[clip.name] == null) {
			characterAnimation.AddClip(clip, clip.name);
		}
	}
}
