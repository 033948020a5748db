/*
 * At startup, loads numbered splash images from the Splash data folder into the GUI textures. It
 * then times the black-screen fade and the start button's lock from how many images were found.
 * The loaded textures are destroyed when the component is disabled.
 */
using UnityEngine;

public class SplashParade : MonoBehaviour {
	public GUITexture[] splashGUITex;
	Texture2D[] loadedTextures;
	public FadeAlpha blackScreenFader;
	public FadeAlphaText copyright;
	public EmitParticlesMouseOver startButton;
	public float secondsPerSplash = 3f;
	public bool skip = false;
	void Awake () 
	{
		// loadedCount counts the images found. Missing files are skipped and later images move
		// down to fill the slots.
		int loadedCount = 0;
		loadedTextures = new Texture2D[splashGUITex.Length];
		for (int x = 0; x < splashGUITex.Length; x++)
		{
			string filepath = Application.dataPath + "/Splash/" + x + ".jpg";
			WWW www = new WWW("file://" + filepath);
		    while (!www.isDone);
		    if (www.error == null)
			{
				Debug.Log("Loaded: " + filepath);
				Texture2D tex = www.texture;
				loadedTextures[loadedCount] = tex;
				splashGUITex[loadedCount].texture = tex;
				loadedCount++;
			}
			else
			{
				Debug.Log("Doesn't exist: " + filepath);
			}
		}
		// The fade starts after one second plus one slot per image. Three images at 3 seconds each
		// start it at 10 s and end it at 13 s.
		blackScreenFader.alphaTimes[0].startTime = 1f + loadedCount*secondsPerSplash;
		blackScreenFader.alphaTimes[0].endTime = blackScreenFader.alphaTimes[0].startTime + 3f;
		if (!skip)
		{
			startButton.unskippableTime = blackScreenFader.alphaTimes[0].startTime;
		}
	}
	
	void OnDisable () 
	{
		foreach (Texture2D tex in loadedTextures)
		{
			Destroy(tex);
		}
	}
}
