/*
 * Saves and loads the game as one XML file under Profile.saveDirectoryPrefix. The file has a
 * graveyard root with a version attribute and the grid's squares. A full save adds a gamestate
 * element, whose sections each manager writes and reads in one fixed order. The static methods
 * reach inspector references through the instance set in Awake, so a SaveLoad component must have
 * woken first. Update and OnGUI provide a cheat-only debug menu for saving and loading by file
 * name.
 */
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Signature for a step that reads from an open XmlReader.
/// </summary>
public delegate void LoadAction(XmlReader reader);

/// <summary>
/// Contains static methods to save and load the game
/// </summary>
[AddComponentMenu("Save and Load/SaveLoad")]
public class SaveLoad : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake. A second SaveLoad only logs an error, and the static methods never
    /// use it.
    /// </summary>
    public static SaveLoad instance;
    [DontLocalize]
    public string version;

    public TiledDecal dirtPath;
    public TiledDecal cobblePath;
    public Path pathTool;

    public bool showMenu;
    [DontLocalize]
    public string debugFileName;

    public bool loadOnStart;

    public FadableGUIText         saveText;
    public FadableGUIText         saveIndicator;
    public Screenshot             screenshotter;


    void Awake()
    {
        if (!instance) instance = this;
        else Debug.LogError("Two SaveLoad objects: One on " + name);
    }

    void Start()
    {
        // With no profile yet, the default profile is loaded or created and its graveyard is named
        // default, so loadOnStart reads default.xml.
        if (Profile.CurrentProfile == null)
        {
            if (Profile.Exists("default"))
            {
                Profile.Load("default");
                Profile.CreateGraveyard("default");
                Profile.currentGraveyard = "default";
            }
            else
            {
                Profile.Create("default");
                Profile.CreateGraveyard("default");
                Profile.currentGraveyard = "default";
            }
        }
        if (loadOnStart) LoadGraveyard(Profile.currentGraveyard + ".xml");
        // A new graveyard is saved at once, so it keeps the difficulty chosen for it.
        if (Difficulty.loadScreenDifficulty >= 0) SaveGraveyard(Profile.currentGraveyard + ".xml");
    }

    /// <summary>
    /// Saves all the grave information about the map
    /// </summary>
    /// <param name="filename">
    /// A <see cref="System.String"/> name of the new file
    /// </param>
    public static void SaveMap(string filename)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.CloseOutput = true;
        settings.Indent = true;
        settings.IndentChars = "	";
        // Map files hold only the grid with no gamestate, and exceptions here reach the caller.
        XmlWriter fileWriter = XmlWriter.Create(Profile.saveDirectoryPrefix + filename, settings);

        fileWriter.WriteStartDocument();
        fileWriter.WriteStartElement("graveyard");
        fileWriter.WriteStartAttribute("version"); fileWriter.WriteValue(instance.version); fileWriter.WriteEndAttribute();

        Grid.SaveToXml(fileWriter);

        fileWriter.WriteEndElement();

        fileWriter.Flush();
        fileWriter.Close();
    }
    
    /// <summary>
    /// Saves the whole game state
    /// </summary>
    /// <param name="filename">
    /// A <see cref="System.String"/>
    /// </param>
    public static void SaveGraveyard(string filename)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.CloseOutput = true;
        settings.Indent = true;
        settings.IndentChars = "	";
        // The whole write is inside the try, so a failure is logged and also skips the saving
        // message and screenshot.
        try
        {
            XmlWriter fileWriter = XmlWriter.Create(Profile.saveDirectoryPrefix + filename, settings);
            fileWriter.WriteStartDocument();
            fileWriter.WriteStartElement("graveyard");
            fileWriter.WriteStartAttribute("version"); fileWriter.WriteValue(instance.version); fileWriter.WriteEndAttribute();

            // Save the town
                Grid.SaveToXml(fileWriter);
            
            // Save the gamestate
            fileWriter.WriteStartElement("gamestate");
                
				// This order must match the reads in LoadGraveyard, because each loader reads the
				// next section from the shared reader position.
				Player.SaveToXml(fileWriter);
				Difficulty.SaveToXml(fileWriter);
                EndgameManager.SaveToXml(fileWriter);
				TimeManager.SaveToXml(fileWriter);
                Grave.SaveAllToXml(fileWriter);
				JobManager.SaveToXml(fileWriter);
				Tutorials.SaveToXml(fileWriter);
				ProgressRewardManager.SaveToXml(fileWriter);
				Stock.SaveToXml(fileWriter);
				DayEndScreen.SaveToXml(fileWriter);

            // Closes gamestate, then graveyard.
            fileWriter.WriteEndElement();

            fileWriter.WriteEndElement();
            fileWriter.Flush();
            fileWriter.Close();
        }
        catch (System.Exception e)
        {
            Debug.LogError("Could not save graveyard: " + e.ToString());
            return;
        }

        // Reached only after a successful write.
        instance.ShowSavingMessage();
        instance.screenshotter.DoScreenshot();
    }
    /// <summary>
    /// Turns on each assigned indicator and fades it out over 4 seconds; unassigned ones are
    /// skipped.
    /// </summary>
    public void ShowSavingMessage()
    {
        if (saveText)
        {
            saveText.TurnOn();
            saveText.FadeOutOverSeconds(4f);
        }
        if (saveIndicator)
        {
            saveIndicator.TurnOn();
            saveIndicator.FadeOutOverSeconds(4f);
        }
    }
    /// <param name="filename">
    /// A <see cref="System.String"/>
    /// </param>
    public static void LoadGraveyard(string filename)
    {
		// Runs before the file is opened, so the schedule is cleared even when the load then
		// fails.
		FuneralScheduler.ClearSchedule();
        
        // Loads the graveyard after transferring to new level
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.IgnoreWhitespace = true;
        settings.CloseInput = true;
        XmlReader reader = null;
        try
        {
            reader = XmlReader.Create(Profile.saveDirectoryPrefix + filename, settings);
            // goes to the first element/tag (the graveyard)
            while(reader.Read())
            {
                // The same name also matches the closing tag, which the next check ignores.
                if (reader.LocalName == "graveyard")
                {
                    if(reader.NodeType != XmlNodeType.EndElement)
                    {
                        string version = reader.GetAttribute("version");
                        // The attribute is read first because ReadStartElement moves the reader
                        // past the start tag.
                        reader.ReadStartElement("graveyard");

                        // A mismatch closes the reader and returns before any section is read, and
                        // no post-load refresh happens.
                        if (version != instance.version)
                        {
                            Debug.LogError("Could not load, save file is version " + version + ". This loads version " + instance.version);
                            reader.Close();
                            return;
                        }

                        // Both sections are optional, so a map file loads its squares and skips
                        // the gamestate block. Each check looks at the node the reader sits on
                        // now.
                        if (reader.LocalName == "squares")
                        {
                            Grid.LoadFromXml(reader);
                        }

						if (reader.LocalName == "gamestate")
						{
							reader.ReadStartElement("gamestate");
			
							// Same order as SaveGraveyard writes them.
							Player.LoadFromXml(reader);
							Difficulty.LoadFromXml(reader);
                            EndgameManager.LoadFromXml(reader);
							TimeManager.LoadFromXml(reader);
                            Grave.LoadAllFromXml(reader);
							JobManager.LoadFromXml(reader);
							Tutorials.LoadFromXml(reader);
							ProgressRewardManager.LoadFromXml(reader);
							Stock.LoadFromXml(reader);
							DayEndScreen.LoadFromXml(reader);
							
							reader.ReadEndElement();
						}

						reader.ReadEndElement();
                    }
                }
            }
            reader.Close();
        }
        catch (System.Exception e)
        {
			// On any error the post-load refresh below is skipped, including TimeManager.UnPause.
			Debug.LogError("Could not load savefile: " + e.ToString());
            if (reader != null) reader.Close();
            return;
        }
        
        // After a successful read, path meshes and connections are rebuilt, each level updater is
        // set instantly to the loaded job level, and time resumes.
        instance.dirtPath.UpdateMesh();
        instance.cobblePath.UpdateMesh();
        instance.pathTool.ConnectPaths();
		LevelUpdater.UpdateAllInstant(JobManager.GetLevel());
		TimeManager.UnPause();
    }
    
    /// <summary>
    /// Saves the location as a location element
    /// Call this only from begin element. Method will properly close element
    /// </summary>
    /// <param name="location">
    /// A <see cref="IntVector2"/> to be saved in an element format
    /// </param>
    public static void SaveLocation(IntVector2 location, XmlWriter writer)
    {
        // For location (3,5) this writes <location xpos="3" ypos="5" /> as an empty element.
        writer.WriteStartElement("location");
        writer.WriteStartAttribute("xpos");
        writer.WriteValue(location.x);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("ypos");
        writer.WriteValue(location.y);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Loads a location from a location element
    /// </summary>
    /// <param name="reader">
    /// A <see cref="XmlReader"/>
    /// </param>
    /// <returns>
    /// A <see cref="IntVector2"/>
    /// </returns>
    public static IntVector2 LoadLocation(XmlReader reader)
    {
        // The reader must be on a location start tag, and a missing attribute makes int.Parse
        // throw. ReadStartElement then moves past the empty element written by SaveLocation.
        int xpos = int.Parse(reader.GetAttribute("xpos"));
        int ypos = int.Parse(reader.GetAttribute("ypos"));
        
        reader.ReadStartElement("location");
        
        return new IntVector2(xpos, ypos);
    }
    
    public void Update()
    {
        // Cheat-only toggle. O opens the debug menu by pushing the MENU state or closes it by
        // popping, but only when InterfaceStates allows that action.
        if(!Player.cheatsEnabled)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.O)) {
			if (!showMenu && InterfaceStates.AllowedAction(InterfaceAction.MENUOPEN))
			{
				InterfaceStates.SetAndPush(InterfaceState.MENU);
				showMenu = true;
			}
			else if (showMenu && InterfaceStates.AllowedAction(InterfaceAction.MENUCLOSE))
			{
				InterfaceStates.Pop();
				showMenu = false;
			}
		}
	}

    public void OnGUI()
    {
		if (!showMenu) return;

        GUI.skin = GraveyardGUI.skin;
        GUI.depth = 0;
        
        // Centred 200 by 300 box. On a 1280 by 720 screen it spans x 540 to 740 and y 210 to 510.
        Rect bounds = new Rect (Screen.width/2-100, Screen.height/2-150, 200, 300);
        
		GUILayout.BeginArea(bounds, GUI.skin.box);
            
		debugFileName = GUILayout.TextField(debugFileName);
		if (GUILayout.Button("Load"))
		{
			// Load does not call LoadGraveyard here; it sets TimeManager.mapToLoad to the typed
			// name and ends the day.
			TimeManager.mapToLoad = debugFileName;
			TimeManager.DayEnd();
            showMenu = false;
            InterfaceStates.Pop();
		}
		if (GUILayout.Button("Save as Map"))
		{
			SaveMap(debugFileName);
		}

        if (GUILayout.Button("Save as Save"))
		{
			SaveGraveyard(debugFileName);
		}
        
        if (GUILayout.Button("Close"))
        {
            showMenu = false;
            InterfaceStates.Pop();
        }

		GUILayout.EndArea();
    }
}
