/*
 * Shows a help orb, a timed prompt and a paged help window keyed to the player's early-game step.
 * UpdateStages, run from Start and Touch, maps the current early job to a stage from -1 to 6, and
 * a new stage restarts the prompt timer and re-arms the prompt. Opening the window pushes the MENU
 * state and pauses time; closing reverses both, while Grow and Shrink animate scale and alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("Interface/HelpScreen")]
public class HelpScreen : MonoBehaviour, ICursorOccluding, ICleanup
{
    public static HelpScreen instance;
    private bool tooltipsEnabled;

    public Texture glowTexture;
    public Rect windowRect;
    public Rect promptRect;
    public Texture2D[] pages;
	public string promptText = "Would you like help with the next step?";
    /// <summary>
    /// Delay for each stage 0 to 6 before the prompt appears, counted from lastCompletedTime.
    /// </summary>
    public float[] promptTimes = new float[] {3600, 3600, 3600, 3600, 3600, 3600, 3600};

    /// <summary>
    /// Set by opening help or dismissing the prompt; only a stage change clears it.
    /// </summary>
    bool helpGiven;

    public bool showingHelp;
	int currentPage;
	int currentStage;
    
	float lastCompletedTime;
    
    float scale;
    float glowScale;

    /// <summary>
    /// Orb and return clicks are ignored while Grow or Shrink runs, so two coroutines never drive
    /// scale at once.
    /// </summary>
    bool animating;




    // *** Accessible

    public static void Touch()
    {
        instance.UpdateStages();
    }

    public bool Prompting
    {
        get
        {
            // The stage >= 0 check comes before the promptTimes lookup, so stage -1 never indexes
            // it. With the default 3600 and lastCompletedTime 28800, the prompt appears once
            // TimeOfDay passes 32400; a nudge stage skips the wait.
            return !helpGiven
                && currentStage >= 0
                && InterfaceStates.AllowedAction(InterfaceAction.SHOWGAMEGUI)
                && (Tutorials.instance.mainTutorialsDone || Tutorials.IsNudgeStage())
                && Tutorials.PlayerWantsTutorials
                && !TimeManager.instance.dayEnding
                && (!(TimeManager.TimeOfDay - lastCompletedTime <= promptTimes[currentStage]) || Tutorials.IsNudgeStage())
                && !Tutorials.instance.showingTip
                && !BuyMenu.instance.showMenu; //Hide when buy menu pops up
        }
    }




    // *** Update

    protected void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("Second instance of HelpScreen. Something has gone terribly wrong!", this);
        }
    }

    protected void Start()
    {
        InterfaceStates.RegisterCursorOcclusion(this);
        TimeManager.RegisterCleanup(this);

        UpdateStages();

        // Overrides any time UpdateStages just stored, so the first wait counts from the day's
        // start.
        if (TimeManager.instance)
            lastCompletedTime = TimeManager.instance.dayStarts * 3600.0f;
    }

    protected void OnGUI()
    {
        if (!InterfaceStates.AllowedAction(InterfaceAction.SHOWGAMEGUI))
        {
            return;
        }


        GUI.skin = GraveyardGUI.skin;
        GUI.depth = -98;
        if (!Tutorials.instance.ShowTutorials() || Tutorials.IsNudgeStage())
        {
            if (GUILayout.Button("", GUI.skin.GetStyle("helporb")) && !animating)
            {
                if (showingHelp)
                {
                    StopShowing();
                }
                else
                {
                    currentPage = 0;
                    StartShowing();
                }
            }
        }

        GUI.depth = -97;
        if (Prompting)
        {
            // The glow pulses between scale 1.5 and 2.5 around the orb; the matrix is reset so the
            // prompt box draws unscaled.
            float fscale = 2 + Mathf.Sin(Time.realtimeSinceStartup * 5) * 0.5f;
            GUIUtility.ScaleAroundPivot(new Vector2(fscale, fscale), new Vector2(50, 50));
            Rect r = new Rect(-96, -106, 300, 300);
            GUI.Label(r, glowTexture);

            GUI.matrix = Matrix4x4.identity;
            GUILayout.BeginArea(promptRect, "", GUI.skin.GetStyle("tutorialBox"));
            GUILayout.Label(Localization.Translate(promptText), GUI.skin.GetStyle("tutorialText"));
            GUILayout.EndArea();

            Rect xrect = new Rect(promptRect.x + promptRect.width - 41 + 8, promptRect.y - 8, 41, 41);
            if (GUI.Button(xrect, "", GUI.skin.GetStyle("tutorialx")))
            {
                helpGiven = true;
            }
        }

        // Stays true while Shrink runs, so the window keeps drawing as it shrinks and fades with
        // alpha equal to scale.
        if (showingHelp)
        {
            GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(50, 50));
            Color c = new Color(1, 1, 1, scale);
            GUI.color = c;
            GUILayout.BeginArea(windowRect);
            GUILayout.Label(pages[currentPage], GUIStyle.none);
            GUILayout.EndArea();

			Rect navRect = new Rect(windowRect.x, windowRect.y + 520, windowRect.width, windowRect.height);
            GUILayout.BeginArea(navRect);
            GUILayout.BeginHorizontal();
			
            if(currentPage > 0)
			{
				if(GUILayout.Button("", GUI.skin.GetStyle("help_prev")))
				{
                    if (pages != null)
                    {
                        // Prev only shows above page 0, so the wrap never triggers: with eight
                        // pages, page 1 gives (0 + 8) % 8 = 0.
                        currentPage = (currentPage - 1 + pages.Length) % pages.Length;
                    }
				}
			}
			else
			{
				// Fills the hidden button's place so the return button keeps its position.
				GUILayout.Space(153);
			}
		   GUILayout.FlexibleSpace();
		    GUILayout.BeginVertical();
			GUILayout.Space(20);
			if(GUILayout.Button("", GUI.skin.GetStyle("help_return")) && !animating)
			{
				StopShowing();
			}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
            if (currentPage < pages.Length-1)
			{
				if(GUILayout.Button("", GUI.skin.GetStyle("help_next")))
				{
                    if (pages != null)
                    {
                        currentPage = (currentPage + 1) % pages.Length;
                    }
				}
			}
			else
			{
				GUILayout.Space(153);
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			
			//Reset
			GUI.color = Color.white;
			
        }


    }


    void StartShowing()
    {
        windowRect.x = (Screen.width - windowRect.width) / 2;
        windowRect.y = (Screen.height - windowRect.height) / 2;

        InterfaceStates.SetAndPush(InterfaceState.MENU);

        showingHelp = true;
        helpGiven = true;
        TimeManager.Pause();

        // Stage -1 opens page 0 and stage 6 opens page 7, so pages needs eight entries to cover
        // every stage.
        currentPage = currentStage + 1;
        
        StartCoroutine(Grow());
    }

    void StopShowing()
    {
        InterfaceStates.Pop();
        TimeManager.UnPause();
        StartCoroutine(Shrink());
    }

    IEnumerator Grow()
    {
        animating = true;
        while (scale < 1)
        {
            // The clamp lifts the initial 0 to 0.01; at 1.3 per frame scale then reaches 1 after
            // 18 frames.
            scale = Mathf.Clamp(scale * 1.3f, 0.01f, 1);
            yield return 1;
        }
        animating = false;
    }

    IEnumerator Shrink()
    {
        animating = true;
        while (scale > 0.01f)
        {
            // At 0.8 per frame scale falls from 1 to the 0.01 floor in 21 frames, which ends the
            // loop and leaves the start value Grow needs.
            scale = Mathf.Clamp(scale * 0.8f, 0.01f, 1);
            yield return 1;
        }
        animating = false;
        showingHelp = false;
    }


	void UpdateStages()
	{
		int oldStage = currentStage;
		
		//** Determine the current stages
		if(JobManager.EarlyJobsDone())
		{
			currentStage = -1;
		}
		else
		{
			Job currentJob = JobManager.CurrentEarlyJob();
			
			// Early jobs remain but none is current: stage 0.
			if(currentJob == null)
			{
				Tutorials.Action(Tutorials.instance.enterEndDayTutorial);
				currentStage = 0;
			}
			else
			{
				switch(currentJob.state)
				{
				case JobState.Accepted:
					bool emptyGraves = false;
					bool niceEmpty = false;
					bool niceReady = false;
					
					if(Grave.graves == null)
					{
						// Returns before the change check, so stage, timer and helpGiven stay
						// unchanged.
						return;
					}
					
					// A grave with no headstone counts as empty; an unassigned one with a
					// headstone is scored against the job, and assigned ones set nothing. The best
					// flag wins: a score at or above lowerPrice gives 4, a lower one 3, only empty
					// graves 2, otherwise 1.
					foreach(Grave grave in Grave.graves)
					{
						if(grave == null)
						{
							continue;
						}
						
                        if (grave.headStone == null)
                        {
							emptyGraves = true;
						}
						else if (!grave.assigned && currentJob != null)
						{
							if (Value.ScoreGrave(grave, currentJob) >= currentJob.GetTypeDef().lowerPrice)
							{
								niceReady = true;
							}
							else
							{
								niceEmpty = true;
							}
						}
					}
					
					if(niceReady)
					{
						Tutorials.Action(Tutorials.instance.enterDecorationTutorial);
						Tutorials.Action(Tutorials.instance.thirdNudgeSegment);
						currentStage = 4;
					}
					else if(niceEmpty)
					{
						Tutorials.Action(Tutorials.instance.enterDecorationTutorial);
						Tutorials.Action(Tutorials.instance.thirdNudgeSegment);
						currentStage = 3;
					}
					else if(emptyGraves)
					{
						currentStage = 2;
					}
					else
					{
						currentStage = 1;
					}
					

					
				break;
				
				case JobState.Finished:
				case JobState.Buried:
					currentStage = 6;
				break;
				
				default:
					currentStage = 5;
				break;
				}
			}
		}
		
		//Reshow the prompt
		if(currentStage != oldStage)
		{
			lastCompletedTime = TimeManager.TimeOfDay;
			helpGiven = false;
		}
	}
    
    public void Cleanup()
    {
        // Restarts the prompt wait whenever TimeManager runs cleanup or loads.
        lastCompletedTime = TimeManager.TimeOfDay;
    }

    public void CleanupForLoad()
    {
        Cleanup();
    }

    public bool OccludesPosition(Vector2 position)
    {
        // The fixed 103-pixel square at the top left covers the orb, which GUILayout places there
        // with no enclosing area.
        return  new Rect(0, 0, 103, 103).Contains(position)
                || (showingHelp && windowRect.Contains(position))
                || (Prompting && promptRect.Contains(position));
    }
}
