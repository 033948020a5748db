/*
 * Builds the folder path for saved data once. It uses the application-data folder on Windows and
 * Library/Application Support under the user profile elsewhere, then appends a fixed game
 * subfolder.
 */
using UnityEngine;

public class CrossPlatform {
	private static string dataPrefix = "";
	
	public static string DataPrefix {
		get {
			if(dataPrefix == "") {
				if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
					dataPrefix = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
				} else {
					dataPrefix = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + "/Library/Application Support";
				}
				dataPrefix += "/GraveyardShift";
			}
			return dataPrefix;
		}
	}
}
