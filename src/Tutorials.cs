/*
 * Runs the scripted tutorial and the one-off tips through a single instance whose stage index
 * points into stages. Game code asks the static gates whether an action is allowed and calls
 * Action with a stage index when the player does what that stage waits for, which moves to the
 * next stage. Popup stages advance through their Okay button instead. Each OnGUI frame draws one
 * thing: the quit dialogue, a tip, the intro or the current stage. Popups pause time and push an
 * interface state until they are dismissed. The preference flags and tip completion go to and from
 * XML.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

/// <summary>
/// A one-off hint that ShowTip finds by name; complete stops it from showing again and is saved
/// with the game.
/// </summary>
[System.Serializable]
public class SpecialTip {
    [DontLocalize]
    public string name;
    public bool complete;
    public string message;
    public AudioClip audio;
    public float delay;
}
public class Tutorials : MonoBehaviour, ICursorOccluding {
	public TutorialStage[] stages;
	/// <summary>
	/// These index fields hold positions in stages, set in the inspector; the gates below compare
	/// stage against them, and Action takes them as its argument.
	/// </summary>
	public int moveAroundIndex;
	public int stageWhereYouCantDecline; //think I can just do this going through the list, but just in case...
	public int speakToNPCIndex;
	public int acceptJobIndex;
	
	public Rect walkArea;
	public Rect walkIntoYardArea;
	public int walkIntoYardIndex;
	
	public int pickShovelIndex;
	public int finishedDigIndex;
	
	public int goToGraveDepotIndex;
	public int tookGraveIndex;
	public int placedGraveIndex;
	
	public int useChiselIndex;
	public int engraveTheOneNameIndex;
	
	public int talkToFuneralNPCIndex;
	public int firstNudgeSegment; //on the funeral tutorial

	public int mustAcceptSecondJobIndex;

	public int enterDecorationTutorial;
	public int mouseOverJobPaneIndex;
	public int goToStructureDepotIndex;
	public int tookStructureIndex;
	public int placedStructureIndex;

	public int goToFlowerDepotIndex;
	public int tookFlowerIndex;
	public int placedFlowerIndex;
	
	public int secondNudgeSegment;
	
	public int enterEndDayTutorial;
	public int endTheDayIndex;
	public int clickSleepIndex;

	public int thirdNudgeSegment;
	public int laidPathIndex;
	public int stageWhereYouCantAccept;
	public int declineJobIndex;

	public static bool isAllowedToWalk;
	
	public SpecialTip[] tips;
	
	
	
	/// <summary>
	/// Set in Awake; every static member dereferences it, so none of them may run before Awake.
	/// </summary>
	static public Tutorials instance;
	public int width = 300;
	public int height = 200;
	public bool mainTutorialsDone;
	/// <summary>
	/// Pairs ActivatePopup with DeactivatePopup, so the state push and the pause happen once per
	/// popup even though OnGUI calls ActivatePopup every frame.
	/// </summary>
	bool popupActive;
	Rect popupRect;
	Rect directiveRect;
	/// <summary>
	/// -1 means the intro has not been answered; 0 to Length-1 is a live stage; Length or more
	/// means GoToNextStage has marked the main tutorials done.
	/// </summary>
	public int stage = -1;
	
    [ContextMenu("Remove underscores")]
    void RemoveUnderscores() {
        for (int i = 0; i < stages.Length; i++)
        {
            // Stored "__" becomes one newline here; any "__" left is turned into two newlines by
            // GUIPopupBox when drawn.
            stages[i].message = stages[i].message.Replace("__", "\n");
        }

        for (int i = 0; i < tips.Length; i++) {
            tips[i].message = tips[i].message.Replace("__", "\n");
        }
    }

    static public bool PlayerWantsTutorials {
        get {
            return instance.playerWantsTutorials;
        }
    }

    [ContextMenu("Sort Array by Name")]
    public void SortArray() {
        // The index fields refer to stages by position, so after sorting they point at whatever
        // stage now sits at those positions.
        System.Array.Sort(stages, (TutorialStage a, TutorialStage b) => a.name.CompareTo(b.name));
    }

    [ContextMenu("Fix Array")]
    public void FixArray() {
        // Moves stages after index 16 two places later and leaves empty TutorialStage entries at
        // 17 and 18; the result replaces stages.
        int positionToFix = 16;
        int numberOfIndicesToAdd = 2;
        TutorialStage[] newArray = new TutorialStage[stages.Length + numberOfIndicesToAdd];

        for (int i = 0; i < newArray.Length; i++) {
            // At i == 16 the loop jumps to 19, so slot 19 takes stages[17] and the last slot takes
            // the last old stage.
            int index = i <= positionToFix ? i : i - numberOfIndicesToAdd;

            newArray[i] = stages[index];

            if (i == positionToFix) {
                i += numberOfIndicesToAdd;
            }
        }


        // The jump skipped slots 17 and 18 and left them null; here they get new empty stages.
        for (int i = positionToFix + 1; i < positionToFix + 1 + numberOfIndicesToAdd; i++) {
            newArray[i] = new TutorialStage();

        }

        stages = newArray;
    }

    void Awake() {
        if(!instance) {
            instance = this;
        } else {
            Debug.LogError("Two Tutorial instances.", this);
        }
    }

    void Start() {
        // Registering makes cursor checks consult OccludesPosition.
        InterfaceStates.RegisterCursorOcclusion(this);
    }

    /// <summary>
    /// Most gates below allow everything when this is false.
    /// </summary>
    public bool ShowTutorials() {
		return playerWantsTutorials && !mainTutorialsDone;
	}

    public static bool IsNudgeStage() {
        // Covers the intro (-1) and the finished state, so indexing below stays in range.
        if (instance.stage < 0 || instance.stage >= instance.stages.Length) {
            return false;
        }

        return instance.stages[instance.stage].type == TutorialStageType.NUDGE;
    }
    
	void ActivatePopup(float delay) {
		if(!popupActive) {
            
			InterfaceStates.SetAndPush(InterfaceState.TUTORIALPOPUP);
			TimeManager.Pause();
			popupActive = true;

            // Started by name so DeactivatePopup can stop it by the same name.
            StartCoroutine("FadeIn", delay);
		} 
	}

    public void DeactivatePopup() {
        
		if(popupActive) {
            
			// Undoes each step of ActivatePopup; alpha goes back to 0 so the next popup fades in
			// from transparent.
			InterfaceStates.Pop();
			TimeManager.UnPause();
			popupActive = false;
            StopCoroutine("FadeIn");
            popupAlpha = 0;
		}
	}

    float popupAlpha;
    /// <summary>
    /// Waits delay seconds, then raises alpha by 0.1 each frame, taking ten frames to go from 0 to
    /// 1; yielding a plain value waits one frame.
    /// </summary>
    IEnumerator FadeIn(float delay) {
        popupAlpha = 0;

        yield return new WaitForSeconds(delay);

        while (popupAlpha < 1) {
            

            popupAlpha = Mathf.Clamp01(popupAlpha + 0.1f);

            yield return 1;
            
            
        }
    }

	/// <summary>
	/// Clears the previous stage's indicators before setting up the new one. Past the last stage it
	/// marks the tutorials done and unpauses; otherwise it starts the new stage's indicators and
	/// voice.
	/// </summary>
	static void GoToNextStage() {
        instance.stage++;
        if(instance.stage == 31) {
            Player.AddMoney(1, false, false);
        }
        ScreenspaceIndicatorManager.ClearAllIndicators();
        if(instance.stage >= instance.stages.Length) {
			instance.mainTutorialsDone = true;
			
			TimeManager.UnPause();
		} else {
			// The object may not exist yet, so FindInTime waits for it rather than indicating it
			// now.
			if(instance.stages[instance.stage].gameObjToIndicate != "") {
				instance.StartCoroutine(FindInTime(instance.stages[instance.stage].gameObjToIndicate));
			}
			// "jobpane" gets a fixed screen point 175 pixels from the right and 70 from the top.
			// Other tool names are not indicated here; they are stored in the static
			// toolToIndicate with requestIndicator set.
			if(instance.stages[instance.stage].toolToIndicate == "jobpane") {
				ScreenspaceIndicatorManager.AddIndicator(new Vector2(Screen.width-175, 70));
			} else if(instance.stages[instance.stage].toolToIndicate != "") {
                toolToIndicate = instance.stages[instance.stage].toolToIndicate;
                requestIndicator = true;
			}
            if(instance.stages[instance.stage].audio) {
            TutorialAudio(instance.stages[instance.stage].audio);
            }
		}
	}

    static void TutorialAudio(AudioClip clip) {
        // Stopping first keeps voices from overlapping; a null clip just silences the speaker.
        instance.speaker.Stop();
        instance.speaker.clip = clip;
        if (instance.speaker.clip) {
            instance.speaker.Play();
        }
    }
	
	/// <summary>
	/// Polls every half second until an object of that name exists, then indicates its position.
	/// </summary>
	static IEnumerator FindInTime(string s) {
		while(!GameObject.Find(s)) 
			yield return new WaitForSeconds(0.5f);
        if (instance.ShowTutorials()) { // just in case clicking the tutorial stuff beat it
            ScreenspaceIndicatorManager.AddIndicator(GameObject.Find(s).transform.position);
        }
	}
	
	/// <summary>
	/// Returns true when tutorials are off, so the action goes ahead, or when i is the current
	/// stage, which advances it. For example, at stage 5 Action(5) moves to stage 6 and returns
	/// true, while Action(7) returns false and changes nothing.
	/// </summary>
	public static bool Action(int i) {
        if (!instance.ShowTutorials()) {
            return true;
        }

		if(instance.stage == i) {
			GoToNextStage();
			return true;
		}
		return false;
    }

    static public bool ShowTip(string s) {

        // Refused when tutorials are unwanted or the day is ending; before the main tutorials
        // finish only "gogetcash" can show.
        if ((!instance.playerWantsTutorials || (!instance.mainTutorialsDone && s != "gogetcash")) || TimeManager.instance.dayEnding) {
            return false;
        }

        foreach (SpecialTip t in instance.tips) {
            if (t.name == s) {
                // A found tip that is complete, or blocked by another tip or the help screen, is
                // not marked complete, so the Update checks try it again next frame.
                if (!t.complete && !instance.showingTip && !HelpScreen.instance.showingHelp) {

                    TimeManager.Pause();
                    t.complete = true;
                    instance.showingTip = true;
                    instance.currentTipString = t.message;
                    instance.currentTipDelay = t.delay;

                    TutorialAudio(t.audio);

                    return true;
                } else {
                    return false;
                }
            }
        }

        // Reached only when no tip has the given name.
        Debug.LogError("Couldn't find tip with name: `" + s + "`.");

        return false;
    }

    public bool showingTip;
    string currentTipString;
    float currentTipDelay;

	/// <summary>
	/// True only while a live stage names exactly this tool.
	/// </summary>
	public static bool ShouldIndicate(string s) {
		return instance.ShowTutorials() 
            && instance.stage >= 0 && instance.stage < instance.stages.Length 
            && s == instance.stages[instance.stage].toolToIndicate;
	}

    public static void ClickedIndicatedTool() {
		if(instance.ShowTutorials() && instance.stage >= 0 && instance.stage < instance.stages.Length 
		   && instance.stages[instance.stage].clickingToolAdvancesTut) {
			// Advances only at stages marked clickingToolAdvancesTut.
			GoToNextStage();
		}
	}
	
    static public bool SpecialSquareAllowed() {
		if(!instance.ShowTutorials() || instance.stage > instance.stages.Length) {
            return true;
        }
		// During the intro no special square is allowed.
		if(instance.stage < 0) {
			return false;
		}
		return instance.stages[instance.stage].specialSquareAllowed;
    }

    static public bool ZombiesAllowed() {
        if(!instance.playerWantsTutorials) {
            return true;
        }
        // With tutorials wanted, zombies come only from day 4 onward, whatever the stage.
        return (TimeManager.instance.day > 3);
    }

    /// <summary>
    /// Nudge stages and the off state allow every tool. In other stages only Walk and the stage's
    /// one named tool are allowed, so with blockAllToolsButWalkAnd set to "Shovel", only "Walk" and
    /// "Shovel" pass.
    /// </summary>
    public static bool AllowedToPickTool(string s) {
        if(!instance.ShowTutorials() || IsNudgeStage()) {
            return true;
        }

        if(instance.stage == -1) {
            return false;
        }

        if(instance.stage > instance.stages.Length) {
            return true;
        }

		return s == "Walk" || s == instance.stages[instance.stage].blockAllToolsButWalkAnd;
    }

    public static bool AllowedToDeclineJob() {
        if(!instance.ShowTutorials()) {
            return true;
        }
        // Declining is blocked at exactly two stages.
        return (instance.stage != instance.stageWhereYouCantDecline && 
                !(instance.stage == instance.mustAcceptSecondJobIndex));
    }

	/// <summary>
	/// The order matters. Unwanted tutorials allow everything. Once the tutorials are no longer
	/// shown, a player who has declined a rich job may take anything. Otherwise job types above
	/// QUEST are refused, and any job is refused at stageWhereYouCantAccept.
	/// </summary>
	public static bool AllowedToAcceptJob(Job j) {

        if(!PlayerWantsTutorials) {
            return true;
        }

        if(!instance.ShowTutorials() && hasDeclinedRich) {
			return true;
		}
        if(j.type > JobType.QUEST) {
			return false;
		}
		return (instance.stage != instance.stageWhereYouCantAccept);
	}

    public static bool CanBuyExpansion() {
        if(!instance.ShowTutorials()) {
            return true;
        }

        return instance.mainTutorialsDone;
    }

    public static bool CanSave() {
        if(!instance.ShowTutorials()) {
            return true;
        }

        return instance.mainTutorialsDone;
    }

    public static bool CanCancelEngrave() {
        if(!instance.ShowTutorials()) {
            return true;
        }

        return IsNudgeStage();
    }

    /// <summary>
    /// Sleep can never be cancelled while the tutorial is shown; CanUseLithodeSpot below behaves
    /// the same way.
    /// </summary>
    public static bool CanCancelSleep() {
        if(!instance.ShowTutorials()) {
            return true;
        }
        return false;
    }

    public static bool CanCancelBuyOrTake() {
        if(!instance.ShowTutorials()) {
            return true;
        }
        return IsNudgeStage();
    }

    public static bool CanUseLithodeSpot() {
        if(!instance.ShowTutorials()) {
            return true;
        }
        return false;
    }

    Grave firstGrave;
    /// <summary>
    /// WithinRangeOfFirstGrave reports false until a grave is recorded here.
    /// </summary>
    public static void RecordFirstGrave(Grave g) {
        instance.firstGrave = g;
    }

    public static bool WithinRangeOfFirstGrave(Square s) {
        if(instance.firstGrave == null) {
            return false;
        }
        // True when the square lies in the grave's surrounding selection.
        return Grave.GetSurroundingSelection(instance.firstGrave).Contains(s.location);
    }

    public static bool CanBlockTime() {
        // Does not check the upper bound; CurrentTimeBlock covers that by returning 9999.
        return instance.ShowTutorials() && instance.stage != -1;
    }

	public static float CurrentTimeBlock() {
		if(!instance.ShowTutorials() || instance.stage == -1 || instance.stage >= instance.stages.Length) {
			Debug.Log("Asking for CurrentTimeBlock when you really shouldn't... You'll also get an insane time message.");
			return 9999;
		}

        return instance.stages[instance.stage].maximumTime;
	}

    /// <summary>
    /// Calls Action, so opening the matching depot at its go-to stage advances the tutorial and
    /// returns true. Otherwise a category opens only at the nudge stages listed. For example,
    /// Headstone stock at goToGraveDepotIndex moves the stage on and returns true.
    /// </summary>
    public static bool AllowedToAccessStock(StockCategory type) {
        if(!instance.ShowTutorials()) {
            return true;
        }

        if(type == StockCategory.Headstone) {
            if(Action(instance.goToGraveDepotIndex) || instance.stage == instance.firstNudgeSegment || instance.stage == instance.thirdNudgeSegment) {
                return true;
            }
        }
        if(type == StockCategory.Structure) {
            if(Action(instance.goToStructureDepotIndex) || instance.stage == instance.thirdNudgeSegment) {
                return true;
            }
        }
        if(type == StockCategory.Flower) {
            if(Action(instance.goToFlowerDepotIndex) || instance.stage == instance.thirdNudgeSegment) {
                return true;
            }
        }

        return false;

    }

	public static bool usedAxe = false;

    public static bool DigRewardsAllowed() {
        if(!instance.ShowTutorials()) {
            return true;
        }

        return instance.mainTutorialsDone;
    }

    public static bool hasDeclinedRich;

    static public void GrayOutLastRect() {
        // Only on Repaint, because GetLastRect gives no real rect during the layout pass; the
        // empty "disabled" label is drawn over the previous control.
        if(Event.current.type == EventType.Repaint) {
            Rect lastRect = GUILayoutUtility.GetLastRect();
            GUI.Label(lastRect, "", "disabled");
        }
    }


	private bool quitTutorialDialogue;
    private bool playerWantsTutorials = true;

    /// <summary>
    /// Writes one tutorials element with four bool attributes and a tutorialtip child for each tip;
    /// LoadFromXml reads back the same names.
    /// </summary>
    public static void SaveToXml(XmlWriter writer) {
        writer.WriteStartElement("tutorials");
        writer.WriteStartAttribute("enabled");
        writer.WriteValue(instance.playerWantsTutorials);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("displayStoreHelp");
        writer.WriteValue(displayStoreHelp);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("usedAxe");
        writer.WriteValue(usedAxe);
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("hasDeclinedRich");
        writer.WriteValue(hasDeclinedRich);
        writer.WriteEndAttribute();
        foreach (SpecialTip t in instance.tips) {
            writer.WriteStartElement("tutorialtip");
            writer.WriteStartAttribute("name");
            writer.WriteValue(t.name);
            writer.WriteEndAttribute();
            writer.WriteStartAttribute("complete");
            writer.WriteValue(t.complete);
            writer.WriteEndAttribute();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The reader must sit on the tutorials start element; bool.Parse throws if an attribute is
    /// missing.
    /// </summary>
    public static void LoadFromXml(XmlReader reader) {
        if(reader.LocalName != "tutorials") {
            Debug.LogError("xml error near tutorials");
            return;
        }
        instance.playerWantsTutorials = bool.Parse(reader.GetAttribute("enabled"));
        displayStoreHelp = bool.Parse(reader.GetAttribute("displayStoreHelp"));
        usedAxe = bool.Parse(reader.GetAttribute("usedAxe"));
        hasDeclinedRich = bool.Parse(reader.GetAttribute("hasDeclinedRich"));

        // A save from any day but the first counts the main tutorials as done.
        if(TimeManager.instance.day != 1) {
            instance.mainTutorialsDone = true;
        }

        while(reader.Read()) {
            if(reader.LocalName == "tutorialtip") {
                string name = reader.GetAttribute("name");
                bool complete = bool.Parse(reader.GetAttribute("complete"));

                foreach (SpecialTip t in instance.tips) {
                    // Saved names that match no tip are skipped.
                    if(t.name == name) {
                        t.complete = complete;
                    }
                }
                
            } else if(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "tutorials") {
                break;
            } else {
                Debug.LogError("xml error near tutorial tips");
                return;
            }
        }
        // Consumes the end element so the caller's reader continues after it.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Each check needs a day and a time of day. A successful ShowTip sets showingTip, so later
    /// checks in the same frame skip, at most one tip starts per frame, and earlier-listed tips
    /// win. These tips also wait until the main tutorials are done.
    /// </summary>
    protected void Update() {
        if (!showingTip && TimeManager.instance.day >= 3 && TimeManager.instance.timeOfDay > TimeManager.ConvertTime(7.2f)) {
            ShowTip("pathLaying");
        }

        if (!usedAxe && !showingTip && TimeManager.instance.day >= 3 && TimeManager.instance.timeOfDay > TimeManager.ConvertTime(12)) {
            ShowTip("axe");
        }

        if (!showingTip && TimeManager.instance.day >= 4 && TimeManager.instance.timeOfDay > TimeManager.ConvertTime(7.2f)) {
            ShowTip("hotbuttons");
        }

        if (!showingTip && TimeManager.instance.day >= 5 && TimeManager.instance.timeOfDay > TimeManager.ConvertTime(7.2f)) {
            ShowTip("rightclick");
        }

        if (!showingTip && TimeManager.instance.day >= 6 && TimeManager.instance.timeOfDay > TimeManager.ConvertTime(7.2f)) {
            ShowTip("filling");
        }

        if (!showingTip && TimeManager.instance.day >= 7 && TimeManager.instance.timeOfDay > TimeManager.ConvertTime(7.2f)) {
            ShowTip("mapzoom");
        }

        if (!showingTip && TimeManager.instance.day >= 8 && TimeManager.instance.timeOfDay > TimeManager.ConvertTime(7.2f)) {
            ShowTip("sellstuff");
        }

    }
    public Texture redgreenyellowExplain;

    public AudioSource speaker;
    static public string toolToIndicate;
    static public bool requestIndicator;
    public string storeHelp;
    public AudioClip storeAudio;
    public static bool displayStoreHelp = true;
    public static bool storeMenuOpen;
    public Rect storeHelpRect;

    void GUIPopupBox(string s, bool mainTut) {
        // Alpha comes from FadeIn, so a delayed popup stays invisible until its delay passes.
        GUI.color = new Color(1f,1f,1f,popupAlpha);
        GUILayout.BeginArea(popupRect, GUIStyle.none);
        GUILayout.BeginVertical("TutorialBox");
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label("","TutorialLabel");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Label(Localization.Translate(s).Replace("__", "\n\n"), "TutorialText");
        // Tests the untranslated key, so the colour-key image follows the English text whatever
        // the language.
        if(s.Contains("specifically ask for.")){
            GUILayout.Label(redgreenyellowExplain);
        }
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(Localization.Translate(okayString), "TutorialButton")) {
            DeactivatePopup();
			// Okay either advances the main tutorial or ends the current tip.
			if(mainTut) {
	            GoToNextStage();
			} else {
                ScreenspaceIndicatorManager.ClearAllIndicators();
				showingTip = false;
			}
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.EndArea();
        // Drawn after EndArea so its rect is in screen coordinates, beside the box.
        CloseButton(popupRect);
        GUI.color = Color.white;
    }

    /// <summary>
    /// Shown while stage is -1. The first button (cancelString) starts stage 0. The second
    /// (confirmString) turns tutorials off and leaves stage at -1, which is harmless because
    /// ShowTutorials is then false.
    /// </summary>
    public void TutorialIntro() {
        ActivatePopup(0);
        GUILayout.BeginArea(popupRect, GUIStyle.none);
        GUILayout.BeginVertical("TutorialBox");
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label("","TutorialLabel");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUILayout.Label (Localization.Translate(welcomeString), "TutorialText");
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        if (GUILayout.Button(Localization.Translate(cancelString), "TutorialButton")) {
            Tools.instance.SelectNoTool();
            DeactivatePopup();
            GoToNextStage();
        }
        if (GUILayout.Button(Localization.Translate(confirmString), "TutorialButton")) {
            DeactivatePopup();
            playerWantsTutorials = false;
            JobManager.MoveToLastEarlyJob();
        }
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    public string turnOffTutorialsString = "Do you want to turn off the tutorials?";
    public string confirmString = "I'm a seasoned graveyard veteran";
    public string cancelString = "This is my first time playing";
    public string welcomeString = "Welcome to \n Mr. Jones' Graveyard Shift";
    public string okayString = "Okay";
    public string doItOnMyOwnString = "Yes, I want to do it on my own.";
    public string stillWantHelpString = "No, I still want help.";

    protected void OnGUI() {
        if (!InterfaceStates.AllowedAction(InterfaceAction.SHOWGAMEGUI)) {
            return;
        }
        GUI.skin = GraveyardGUI.skin;
        GUI.depth = -99;
        // Centres the popup: a 300 by 200 box on an 800 by 600 screen starts at (250, 200).
        popupRect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
        // The close button's question comes first, then a shown tip, then the main tutorial.
        if (quitTutorialDialogue) {
            ActivatePopup(0);
            GUILayout.BeginArea(popupRect, GUIStyle.none);
            GUILayout.BeginVertical("TutorialBox");
            GUILayout.Label(Localization.Translate(turnOffTutorialsString), "TutorialText");
            if (GUILayout.Button(Localization.Translate(doItOnMyOwnString), "TutorialButton")) {
                // Turning tutorials off also drops any shown tip.
                playerWantsTutorials = showingTip = quitTutorialDialogue = false;
                DeactivatePopup();
            }
            if (GUILayout.Button(Localization.Translate(stillWantHelpString), "TutorialButton")) {
                quitTutorialDialogue = false;
                DeactivatePopup();
            }
            GUILayout.EndVertical();
            GUILayout.EndArea();
        } else if (showingTip) {
            ActivatePopup(currentTipDelay);
            GUIPopupBox(currentTipString, false);
        } else if (ShowTutorials() && stage == -1) {
            TutorialIntro();
        } else if (ShowTutorials() && stage < stages.Length) {
            TutorialStage s = stages[stage];
            if (s.type == TutorialStageType.POPUP) {
                ActivatePopup(s.delay);
                GUIPopupBox(s.message, true);
            } else {
                // Directives and nudges are a line at the top centre that leaves the game playable.
                directiveRect = new Rect((Screen.width - width) / 2, 10, width, height / 2);
                GUILayout.BeginArea(directiveRect, GUIStyle.none);
                GUILayout.BeginHorizontal("TutorialBox");
                if (s.image) {
                    GUILayout.Label(s.image);
                }
                GUILayout.Label(Localization.Translate(s.message), "TutorialText");
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }
        }
    }



    /// <summary>
    /// Ignores position: while a popup or the quit dialogue is up, the whole screen counts as
    /// covered.
    /// </summary>
    public bool OccludesPosition(Vector2 position) {
        return popupActive || quitTutorialDialogue;
    }

    void CloseButton(Rect r) {
     // A 41-pixel square that sticks 8 pixels past the top-right corner: for a box at x 100, y 50,
     // width 300, it sits at (367, 42).
     Rect closeButtonRect = new Rect(r.x + r.width - 41 + 8, r.y - 8, 41, 41);
     if (GUI.Button(closeButtonRect, "", "tutorialx")) {
            DeactivatePopup();
            // Opens the quit dialogue; OnGUI checks it before anything else.
            quitTutorialDialogue = true;   
         } 
     }
}
