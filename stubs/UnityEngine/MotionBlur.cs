// Stand-in for the Unity engine: the Standard Assets MotionBlur image effect (nothing is drawn), written from its caller.
using UnityEngine;

/// <summary>Keeps how much of the previous frame would be blended into the next one.</summary>
[AddComponentMenu("Image Effects/Motion Blur")]
public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}
