using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Xml;
using Externals;

public class Profile
{

    /// <summary>
    /// These fields are static and shared by the whole game; currentGraveyard is read by Map.Start
    /// as the name overlay.
    /// </summary>
    public static string currentProfile;
    public static string currentGraveyard;
    private static List<string> listOfProfiles;
    private static List<GraveyardInfo> listOfGraveyards;
    public static string saveDirectoryPrefix = "";

    static string profileExistsString = "A profile with the name \"{0}\" already exists.";
	
	public static string CurrentProfile
	{
		get
		{
			return currentProfile;
		}
		// The setter goes through Load, so assigning a profile that does not exist leaves
		// currentProfile unchanged.
		set
		{
			Load(value);
		}
	}

    /// <summary>
    /// Load the profile with the given name
    /// </summary>
    /// <param name="name">Name of the profile you want to load</param>
    public static bool Load(string name)
    {
        if (Exists(name))
        {
            Debug.Log("Loading profile. Exists: " + CrossPlatform.DataPrefix + "/profiles/" + name + "/");
            // Every graveyard path is built from this prefix, so graveyard methods only work after
            // a profile has loaded.
            saveDirectoryPrefix = CrossPlatform.DataPrefix + "/profiles/" + name + "/";
            currentProfile = name;

            // Make sure the list of graveyards is up-to-date
            UpdateGraveyardListing();
            Debug.Log("Finished loading profile.");
            return true;
        }
        else
        {
            Debug.LogError("Could not load profile. Profile does not exist: " + CrossPlatform.DataPrefix + "/profiles/" + name + "/");
            return false;
        }
    }

    /// <summary>
    /// Check if there are no profiles.
    /// </summary>
    public static bool NoneExist()
    {
        ConfirmProfileDirectory();
        DirectoryInfo di = new DirectoryInfo(CrossPlatform.DataPrefix + "/profiles/");
        return (di.GetDirectories().Length == 0);
    }

    /// <summary>
    /// Check if a profile of a given name exists.
    /// </summary>
    /// <param name="name">The name of the profile.</param>
    /// <returns>Returns true if the profile exists.</returns>
    public static bool Exists(string name)
    {
        ConfirmProfileDirectory();
        DirectoryInfo di = new DirectoryInfo(CrossPlatform.DataPrefix + "/profiles/" + name + "/");
        return (di.Exists);
    }

    /// <summary>
    /// Creates a new profile with a given name.
    /// Returns an error message if the profile already exists.
    /// </summary>
    /// <param name="name">The name of the profile.</param>
    public static string Create(string name)
    {
        if (Exists(name))
        {
            Debug.LogError("Could not create profile; already exists: " + CrossPlatform.DataPrefix + "/profiles/" + name + "/");
            // A non-empty return value means failure and holds the localized message; an empty
            // string means success.
            return string.Format(Localization.Translate(profileExistsString), name);
        }
        else
        {
            // Create new profile
            Debug.Log("Creating profile: " + CrossPlatform.DataPrefix + "/profiles/" + name + "/");
            DirectoryInfo di = new DirectoryInfo(CrossPlatform.DataPrefix + "/profiles/" + name + "/");
            di.Create();
            // The new profile becomes the current one straight away.
            Load(name);
        }

        UpdateProfileListing();
        Debug.Log("Finished creating profile");
        return "";
    }

    public static void DeleteProfile(string name)
    {
        DirectoryInfo di = new DirectoryInfo(CrossPlatform.DataPrefix + "/profiles/" + name + "/");
        if (di.Exists)
        {
            di.Delete(true);
            UpdateProfileListing();
        }
    }

    public static void DeleteGraveyard(string graveyard)
    {
        // Delete the file
        FileInfo fi = new FileInfo(saveDirectoryPrefix + graveyard + ".xml");
        // FileInfo.Delete does not throw when the file is missing, so deleting an unknown
        // graveyard just refreshes the listing.
        fi.Delete();
        // Update graveyard listing
        UpdateGraveyardListing();
    }

    /// <summary>
    /// Confirms that the "profiles" directory exists, and creates it if not.
    /// </summary>
    static void ConfirmProfileDirectory()
    {
        DirectoryInfo di = new DirectoryInfo(CrossPlatform.DataPrefix + "/profiles/");
        if (!di.Exists)
        {
            di.Create();
        }
    }

    /// <summary>
    /// Updates the listing of all profiles.
    /// </summary>
    static void UpdateProfileListing()
    {
        listOfProfiles = new List<string>();
        DirectoryInfo di = new DirectoryInfo(CrossPlatform.DataPrefix + "/profiles/");

        foreach (DirectoryInfo dirInfo in di.GetDirectories())
        {
            listOfProfiles.Add(dirInfo.Name);
        }
    }

    /// <summary>
    /// Gets a list of the currently stored profiles.
    /// </summary>
    public static List<string> ListProfiles()
    {
        if (listOfProfiles == null)
        {
            UpdateProfileListing();
        }
        return listOfProfiles;
    }


    /// <summary>
    /// Create a new graveyard with the given name
    /// </summary>
    /// <param name="name">Name of the new graveyard</param>
    public static bool CreateGraveyard(string name)
    {
        FileInfo fi = new FileInfo(saveDirectoryPrefix + name + ".xml");
        if (fi.Exists)
        {
            return false;
        }
        else
        {
            // A new graveyard is a copy of the template SavedMap.xml in the data folder.
            FileInfo template = new FileInfo(Application.dataPath + "/SavedMap.xml");
            template.CopyTo(saveDirectoryPrefix + name + ".xml", true);
        }
        UpdateGraveyardListing();
        return true;
    }
	
	public static bool HasGraveyard()
	{
		DirectoryInfo dir = new DirectoryInfo(saveDirectoryPrefix);
		// Any file counts, including hidden ones that UpdateGraveyardListing skips.
		if (dir.GetFiles().Length == 0)
			{ return false; }
		
		return true;
	}

    /// <summary>
    /// Updates the listing of all graveyards for this profile.
    /// </summary>
    static void UpdateGraveyardListing()
    {
        listOfGraveyards = new List<GraveyardInfo>();
        DirectoryInfo di = new DirectoryInfo(saveDirectoryPrefix);

        foreach (FileInfo fileInfo in di.GetFiles())
        {
            // If it's a hidden file or folder
            if (fileInfo.Name.Substring(0, 1) == ".")
            {
                continue;
            }

            // Create and parse the info
            GraveyardInfo info = new GraveyardInfo();

            // Removing the last four characters drops ".xml", which assumes every listed file has
            // that extension.
            info.name = fileInfo.Name.Substring(0, fileInfo.Name.Length - 4);
            using (FileStream stream = fileInfo.OpenRead())
            {
                XmlReader reader = XmlReader.Create(stream);
                reader.MoveToContent();
                reader.ReadToDescendant("player");
                // The save must list player, difficulty, day and reputation as siblings in that
                // order; the forward-only reader finds nothing if they are reordered.
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    int money = int.Parse(reader.GetAttribute("money"));

                    reader.ReadToNextSibling("difficulty");
                    int diff = int.Parse(reader.GetAttribute("index"));

                    // These reads step past the difficulty element so ReadToNextSibling searches
                    // from the right depth.
                    reader.Read();
                    reader.ReadToNextSibling("day");
                    reader.ReadStartElement();
                    int day = int.Parse(reader.Value);
                    reader.Read();

                    reader.ReadToNextSibling("reputation");
                    reader.ReadStartElement();
                    // The invariant culture parses "0.5" the same way on any locale.
                    float reputation = float.Parse(reader.Value, CultureInfo.InvariantCulture);

                    info.money = money;
                    info.diff = diff;
                    info.day = day;
                    info.reputation = reputation;

                    string filename = saveDirectoryPrefix + "Save Screenshots/" + info.name + ".png";
                    FileInfo fi = new FileInfo(filename);
                    if (fi.Exists)
                    {
                        byte[] bytes = File.ReadAllBytes(filename);
                        // The 2x2 size is only a placeholder; LoadImage resizes the texture to
                        // match the PNG.
                        info.screenshot = new Texture2D(2, 2);
                        info.screenshot.LoadImage(bytes);
                    }
                }
                else
                {
                    // This branch does not set diff, so it stays 0.
                    info.money = 0;
                    info.day = 1;
                    info.reputation = 0;
                }
            }

            listOfGraveyards.Add(info);
        }
    }
	
	/// <summary>
    /// Gets a list of the graveyards stored for this profile.
    /// </summary>
    public static List<GraveyardInfo> ListGraveyards()
    {
        // The listing is cached and refreshed only by the create, delete and load calls, so file
        // changes made elsewhere stay invisible until then.
        if (listOfGraveyards == null)
        {
            UpdateGraveyardListing();
        }
        return listOfGraveyards;
    }
}
/// <summary>
/// Used by the main menu for a brief crossfade on the black out plane, if it's used.
/// </summary>
public class SimpleStartFade : MonoBehaviour {

    public GUITexture blackness;
	public float fadeInOverSeconds;

	void Start () {
        StartCoroutine(FadeIn());
	}

    IEnumerator FadeIn()
    {
        if (!blackness)
        {
            yield break;
        }
        while (blackness.color.a > 0)
        {
            // Alpha drops by deltaTime / fadeInOverSeconds / 2, so a full fade from 1 takes twice
            // fadeInOverSeconds.
            blackness.color = new Color(0.5f, 0.5f, 0.5f, blackness.color.a - Time.deltaTime / fadeInOverSeconds / 2);
            yield return 1;
        }
    }
}
