using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

public class EndgameManager : MonoBehaviour
{
	/// <summary>
	/// Kept static and captured before the closing scene loads, so the newspaper can show them
	/// after the game scene is gone.
	/// </summary>
	private static int endMoney;
	private static int endDay;
	private static string grade;
    private EndgameState state = EndgameState.NON;
	
	public static EndgameManager instance;
    private static bool gameHasBeenScored = false;
    private static List<string> trophiesToDisplay = new List<string>();
	
	//all the strings for our newspaper to be displayed at the game's close.
	public bool displayStats = false;
	public Texture newspaper;
	public float width = 300;
	public float height = 200;
	public string newspaperBodyString = "LOREM IPSUM CITY -- An unassuming and endearing little man by the name of Mr. M. Jones was awarded the International Award for Really Great Graveyard in a ceremony yesterday. \"I couldn't have done it without my manager, {0}\" Jones commented. His plan is to go on vacation for a while, taking a break from the hectic world of graveyarding. The award winning graveyard \"{1}\" will be accepting new customers when Jones returns from his hard earned break.";
    private enum EndgameState
    {
        NON,
        LOAD_CONCLUSION,
        SHOW_TROPHIES,
        DISPLAY_STATS,
    }
	
	/// <summary>
	/// One instance survives scene loads, so Update can carry on into the closing cutscene; a
	/// duplicate removes only its component.
	/// </summary>
	void Awake()
	{
		if (!instance)
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Debug.Log("Two endgame managers, destroying new one", this);
			Destroy(this);
		}
	}
	
    /// <summary>
    /// Only the scored flag is saved; trophies and end stats are not persisted.
    /// </summary>
    public static void SaveToXml(XmlWriter writer)
    {
        writer.WriteStartElement("endgame");

        writer.WriteStartAttribute("hasBeenScored");
        writer.WriteValue(gameHasBeenScored);
        writer.WriteEndAttribute();

        
        writer.WriteEndElement();
    }

    public static void LoadFromXml(XmlReader reader)
    {
        if (reader.LocalName != "endgame")
        {
            Debug.LogError("Unexpected Xml State near EndgameManager : token " + reader.LocalName);
            return;
        }

        // Boolean.Parse throws if the attribute is missing or not "True"/"False"; reading then
        // advances one token past the element.
        gameHasBeenScored = Boolean.Parse(reader.GetAttribute("hasBeenScored"));
        reader.Read();
    }
    void Update()
    {
        if (state == EndgameState.LOAD_CONCLUSION)
        {
            // Money and day are read here, while the game scene still exists.
            endMoney = Player.money;
            if (TimeManager.instance)
            {
                endDay = TimeManager.instance.day;
            }
            Application.LoadLevel("ClosingCutscene");
            // The next Update runs in the loaded cutscene.
            state = EndgameState.SHOW_TROPHIES;
        }
        else if (state == EndgameState.SHOW_TROPHIES)
        {
            //get the trophies from this script, and reveal them in the closing scene.
			EndgameTrophyManager trophyManager = GameObject.Find("EndgameTrophyManager").GetComponent(typeof(EndgameTrophyManager)) as EndgameTrophyManager;
			// The trophy pass is retried each frame until the cutscene's manager component is
			// found.
			if(!trophyManager)
				return;
			
            foreach(string s in trophiesToDisplay)
            {
                trophyManager.displayTrophy(s);
            }
            state = EndgameState.DISPLAY_STATS;
        }
    }

	void OnGUI()
	{
		GUI.skin = GraveyardGUI.skin;
		if (state == EndgameState.DISPLAY_STATS)
		{
			if (displayStats)
			{
				// The offsets below assume the texture's own layout and do not scale with width or
				// height.
				Rect newspaperRect = new Rect((Screen.width - width) / 2, Screen.height - height, width, height);
				GUI.Box(newspaperRect, newspaper, GUIStyle.none);
				//Rect box to print the body String;
				Rect newspaperBodyRect = new Rect(newspaperRect.x + 56, newspaperRect.y + 348, 407, 123);
				// {0} is the profile and {1} the graveyard, matching the placeholder order in the
				// body text.
				string body = string.Format(newspaperBodyString, Profile.currentProfile, Profile.currentGraveyard);
				GUI.Box(newspaperBodyRect, body, "newspaperText");
				//here we print the date.
				Rect dateRect = new Rect(newspaperRect.x + 254, newspaperRect.y + 135, 208, 18);
				GUI.Box(dateRect, DateTime.Now.ToString("D"), "newspaperTextCenter");
				//and here we print the statistics.
				//the days:
				Rect daysPlayedRect = new Rect(newspaperRect.x + 552, newspaperRect.y + 174, 101, 28);
				Rect moneyEarnedRect = new Rect(newspaperRect.x + 552, newspaperRect.y + 206, 101, 28);
				Rect producedRect = new Rect(newspaperRect.x + 580, newspaperRect.y + 236, 73, 31);
				Rect gradeRect = new Rect(newspaperRect.x + 523, newspaperRect.y + 340, 105, 57);
				GUI.Box(daysPlayedRect, endDay.ToString(), "newspaperTextStat");
				GUI.Box(moneyEarnedRect, "$" + GraveyardGUI.Cash(endMoney), "newspaperTextStat");
				GUI.Box(producedRect, "100%", "newspaperTextStat");
				GUI.Box(gradeRect, grade, "newspaperTextGrade");
			}
		}
		
	}
    /// <summary>
    /// Duplicate names are ignored, so each trophy is shown once.
    /// </summary>
    public static void ShowTrophyAtEndgame(string s)
    {
        //make sure the list is initialized;
        if (trophiesToDisplay == null)
            return;
        //and don't add the same trophy twice
        if (!trophiesToDisplay.Contains(s))
        {
            trophiesToDisplay.Add(s);
        }
    }
	
    public static void UnShowTrophyAtEndgame(string s)
    {
        if (trophiesToDisplay == null)
            return;
        // Removes every copy of the name, not only the first.
        while (trophiesToDisplay.Contains(s))
        {
            trophiesToDisplay.Remove(s);
        }
    }
    public static bool AbleToOfferEndgame()
    {
        //When we score the game, and finalize the determination of Endgame states, that's when we flip this variable. Once we flip it, we don't need to score anymore.
        return gameHasBeenScored;
    }
	
	public static string GenerateGrade()
	{
		return "B+";
	}

    public void EndTheGame()
    {
        // Setting the flag first makes AbleToOfferEndgame report true from now on.
        grade = GenerateGrade();
        //only want to require this calculation to be one once.
        gameHasBeenScored = true;
		if(TimeManager.instance)
			TimeManager.instance.IncrementDay(); //this way, the closing of the graveyard on day 30 gets recorded
        Leaderboards2.RecordScore(Profile.currentProfile, Profile.currentGraveyard, TimeManager.instance ? TimeManager.instance.day : 0, Player.money, Difficulty.instance.difficulty);
        Debug.Log("Unlock Achievement!");
        // Update picks this up on the next frame and loads the closing scene.
        state = EndgameState.LOAD_CONCLUSION;
    }
}
