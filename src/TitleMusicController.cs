/*
 * Each frame, silences or restores this object's audio from the global music flag.
 */
using UnityEngine;

[AddComponentMenu("Audio/TitleMusicController")]
public class TitleMusicController : MonoBehaviour {
	
	protected void Update() {
		if( this.audio ) {
			this.audio.volume = (AudioSettings.musicEnabled)?1:0;
		}
	}
}
