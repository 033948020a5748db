/*
 * Each frame, turns an hour hand about the vertical axis from the shared time of day and swaps the
 * clock face between a sun and a moon material.
 */
using UnityEngine;

[AddComponentMenu("Scripts/ClockHands")]


public class ClockHands : MonoBehaviour {

	public Transform	hourHand;
	public Material		sunMat;
	public Material		moonMat;
	public MeshRenderer	clockface;

	protected void Update () {

		if (!hourHand || !sunMat || !moonMat || !clockface)
			return;

		float timeOfDay = TimeManager.TimeOfDay;
		
		var angle = timeOfDay / 86400f; 
		// The day fraction times 720 gives two full turns per day, so timeOfDay 21600 gives 0.25 ×
		// 720 = 180 degrees.
		angle *= 720;

		if (timeOfDay > 21600f && timeOfDay < 64800f)
			clockface.material = sunMat;
		else
			clockface.material = moonMat;

		hourHand.transform.eulerAngles = Vector3.up * angle;

	}
}
