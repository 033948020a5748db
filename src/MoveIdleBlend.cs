/*
 * Cross-fades the character over 0.1 seconds each frame, to walk when the controller's current
 * speed exceeds idleThreshold and to idle otherwise. It does nothing while the controller or
 * either clip is missing.
 */
using UnityEngine;

[AddComponentMenu("Character Control/Move Idle Blend")]
public class MoveIdleBlend : MonoBehaviour
{
    public AnimationClip idle;
    public AnimationClip walk;

    public Animation characterAnimation;

    public MoveController controller;

    public float idleThreshold = 0.3f;

    protected void Update()
    {
        if (!controller || !walk || !idle)
            return;

        if (controller.CurrentSpeed > idleThreshold)
        {
			characterAnimation.CrossFade(walk.name, 0.1f);
        }
        else
        {
            characterAnimation.CrossFade(idle.name, 0.1f);
        }
    }
}
