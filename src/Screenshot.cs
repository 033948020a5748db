using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Renders the map camera into textures: the graveyard's picture after each save (shown in the
/// graveyard list), the map, and the map saved to the player's Pictures folder.
/// </summary>
[AddComponentMenu("Scripts/Screenshot")]
public class Screenshot : MonoBehaviour {
	public Camera cam;
	public int screenshotSize = 256;
	public int snapshotSize = 512;
	public string snapshotName = "Map";

	/// <summary>
	/// Writes the profile's "Save Screenshots/<graveyard>.png", which the graveyard list reads.
	/// </summary>
	public void DoScreenshot() {
		string folder = Profile.saveDirectoryPrefix + "Save Screenshots/";
		try {
			Directory.CreateDirectory(folder);
			Texture2D texture = GetTextureFromScreenshot(screenshotSize);
			File.WriteAllBytes(folder + Profile.currentGraveyard + ".png", texture.EncodeToPNG());
			Destroy(texture);
		} catch (Exception e) {
			Debug.LogError("Could not save screenshot: " + e.ToString());
		}
	}

	public Texture2D GetTextureFromScreenshot(int size) {
		Texture2D texture = new Texture2D(size, size);
		if (!cam) {
			return texture;
		}
		RenderTexture target = new RenderTexture(size, size, 24);
		RenderTexture oldTarget = cam.targetTexture;
		cam.targetTexture = target;
		cam.Render();
		RenderTexture.active = target;
		texture.ReadPixels(new Rect(0, 0, size, size), 0, 0);
		texture.Apply();
		RenderTexture.active = null;
		cam.targetTexture = oldTarget;
		Destroy(target);
		return texture;
	}

	/// <summary>
	/// Saves the map as a new picture under the user's Pictures folder, numbered so that nothing
	/// is overwritten.
	/// </summary>
	public void SaveSnapshot() {
		string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
		if (string.IsNullOrEmpty(folder)) {
			folder = Environment.GetEnvironmentVariable("HOME") + "/Pictures";
		}
		string baseName = folder + "/" + snapshotName + " - " + (Profile.currentGraveyard ?? "Graveyard");
		string filename = baseName + ".png";
		for (int i = 2; File.Exists(filename); i++) {
			filename = baseName + " " + i + ".png";
		}
		try {
			Directory.CreateDirectory(folder);
			Texture2D texture = GetTextureFromScreenshot(snapshotSize);
			File.WriteAllBytes(filename, texture.EncodeToPNG());
			Destroy(texture);
		} catch (Exception e) {
			Debug.LogError("Could not save snapshot: " + e.ToString());
		}
	}
}
