using UnityEngine;
using System.Collections;

[AddComponentMenu("Tests/AutoQuality")]
public class AutoQuality : MonoBehaviour {
	public Light[] lights;
	public float minimumFramerate = 25.0f;
	public float sampleLength = 2.0f;
	public float finalShadowStrength = 0.8F;
	
	protected IEnumerator Start() {
		// Detection runs only on the first launch; the key is set before sampling so an
		// interrupted run is not repeated.
		if(!PlayerPrefs.HasKey("autodetected quality settings")) {
			int startFrame = Time.frameCount;
			PlayerPrefs.SetInt("autodetected quality settings", 1);
			
			// set to best looking setting
			QualitySettings.currentLevel = QualityLevel.Beautiful;
			
			// Stored level: 2 high, 1 medium, 0 low, matching the switch below.
			int quality = 2;
			yield return new WaitForSeconds(sampleLength);
			
			// we hit the minimum framerate, fall back to medium
			if((Time.frameCount-startFrame)/sampleLength < minimumFramerate) {
				startFrame = Time.frameCount;
				QualitySettings.currentLevel = QualityLevel.Simple;
				quality = 1;
				
				yield return new WaitForSeconds(sampleLength);
				
				if((Time.frameCount-startFrame)/sampleLength < minimumFramerate) {
					// hit the minimum framerate, fall back to the worst setting
					QualitySettings.currentLevel = QualityLevel.Fastest;
					quality = 0;
					Debug.Log("Autoset quality to low");
				} else {
					Debug.Log("Autoset quality to medium");
				}
			} else {
				Debug.Log("Autoset quality to high");
			}
			
			PlayerPrefs.SetInt("QualityLevel", quality);
			
			StartCoroutine( FadeInShadows() );
		} else {
			FinalizeShadows();
			int quality = PlayerPrefs.GetInt("QualityLevel", 2);
			// Any stored value other than 0 or 1, or none (a first run quit while sampling), falls
			// back to the best setting.
			switch( quality ) {
				case 0:
					QualitySettings.currentLevel = QualityLevel.Fastest;
					break;
				case 1:
					QualitySettings.currentLevel = QualityLevel.Simple;
					break;
				default:
					QualitySettings.currentLevel = QualityLevel.Beautiful;
					break;
			}
		}
	}
	
	/// <summary>
	/// Ramps shadow strength from zero to finalShadowStrength over one second, one step per frame.
	/// </summary>
	protected IEnumerator FadeInShadows() {
		float startTime = Time.time;
		while( Time.time < startTime + 1.0f ) {
			foreach( Light l in lights) {
				if(l)
					l.shadowStrength = (Time.time-startTime)*finalShadowStrength;
			}
			yield return 0;
		}
		
		// Sets the exact final value, since the last loop step stops just short of one second.
		FinalizeShadows();
	}
	
	protected void FinalizeShadows() {
		foreach (Light l in lights) {
			if(l)
				l.shadowStrength = finalShadowStrength;
		}
	}
}
