/*
 * Shows a full-screen map of the graveyard that swings on and off screen by rotating. Opening the
 * map pushes a menu interface state, pauses time and captures a 512-pixel texture from the
 * screenshot component; ShowMap then drives mapRotation down to 0. Closing pops the state,
 * unpauses, and HideMap drives mapRotation back up to fullyHiddenRotation. OnGUI draws whenever
 * mapRotation is below that value, so the map stays visible while it swings away. The map, hand,
 * fog, buttons and population label all rotate together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Externals;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Target state that both coroutines check each frame, so toggling mid-swing ends the loop
    /// running in the old direction.
    /// </summary>
    bool showingMap = false;
	
	Texture2D mapTexture;
	int height = 512;
    int width = 512;

    public float fullyHiddenRotation = 90;
    public int handPositionX, handPositionY, fogPositionX, fogPositionY;
    public Texture2D handGraphic;
    public Texture2D[] fogGraphics;
    public Screenshot screenShotter;
	
	public AudioClip snapshotClip;
	bool tookSnapshot = false;
	public int saveButtonWidth = 600;
	public string populationString = "Population: {0}";
	public string savedString = "Saved Image!";
	public string saveString = "Save Image to Pictures Folder";
	public string closeString = "Close Map";
	
	public Vector2 rotationPivot;
	public float rotationRate;
	/// <summary>
	/// 0 means fully shown; fullyHiddenRotation means off screen and not drawn.
	/// </summary>
	float mapRotation;

	public int buttonPositionX, buttonPositionY;
	public int buttonWidth, buttonHeight;
	public int popPositionX, popPositionY, popWidth, popHeight;
	public GUIStyle popStyle;

	public Texture2D saveIcon;
	public Texture2D tookSnapshotIcon;

	public GUIText nameOverlay, populationOverlay;
	
	// "You are here" sign
	public MeshRenderer youAreHere;
	public Transform youAreHereHolder;
	
    // GUI Methods

    void Start()
    {
        // Starting fully hidden means OnGUI draws nothing until the first toggle.
        mapRotation = fullyHiddenRotation;
        showingMap = false;

        nameOverlay.text = Profile.currentGraveyard;
    }
	
	//this triggers the display or removal of the full screen map.
	public void ToggleMap() {
		if (showingMap) {
            InterfaceStates.Pop();
			TimeManager.UnPause();
			showingMap = false;
			// moves map off screen, keeps rendered until map off screen (prevents visual errors)
			StartCoroutine(HideMap());
			return;
		} else if (InterfaceStates.AllowedAction(InterfaceAction.MENUOPEN) && youAreHere && screenShotter) {
            InterfaceStates.SetAndPush(InterfaceState.MENU);
			TimeManager.Pause();
			showingMap = true;
			
			//turn the you are here marker back on
			youAreHere.enabled = true;
			//make the sign point towards the center of the action
			youAreHereHolder.transform.LookAt(screenShotter.cam.transform, Vector3.up);
			// The sign is enabled only for this capture, then hidden again in the scene.
			mapTexture = screenShotter.GetTextureFromScreenshot(512);
			//turn it off so that the pasted image looks more plain
			youAreHere.enabled = false;
		
            StartCoroutine(ShowMap());
		}
	}

    IEnumerator HideMap()
    {
        while (!showingMap && mapRotation < fullyHiddenRotation)
        {
            // A full swing takes rotationRate seconds, and Min stops it exactly at the target.
            // With 90 degrees, rotationRate 0.5 and deltaTime 0.02, each step is 3.6 degrees, so
            // the swing takes 25 frames.
            mapRotation += Mathf.Min(1 / rotationRate * Time.deltaTime * fullyHiddenRotation, fullyHiddenRotation - mapRotation);
            yield return 1;
        }

    }

    IEnumerator ShowMap()
    {
        // The population text is set once per opening, and tookSnapshot is reset so the save
        // button works again each time.
        populationOverlay.text = string.Format(Localization.Translate(populationString), JobManager.GraveyardPopulation);
        tookSnapshot = false;
        while (showingMap && mapRotation > 0)
        {
            // Steps by fixedDeltaTime instead of deltaTime; Min makes the rotation land exactly on
            // 0.
            mapRotation -= Mathf.Min(1 / rotationRate * Time.fixedDeltaTime * fullyHiddenRotation, mapRotation);
            yield return 1;
        }

    }
	
	
	/// Main GUI render method
	void OnGUI()
	{
        // A low depth draws this GUI above GUI with higher depth.
        GUI.depth = -100;
		GUI.skin = GraveyardGUI.skin;
		
		//don't do unnecessary calculations if we're not rendering the map this frame.
		if (mapRotation < fullyHiddenRotation)
		{
            float rotationAngle = -mapRotation;
            Vector2 mapTopLeft = new Vector2((Screen.width - width) / 2, (Screen.height - height) / 2);

            // The rotation applies to every GUI call after it in this OnGUI pass, so the map,
            // hand, fog and buttons all swing together around mapTopLeft + rotationPivot.
            GUIUtility.RotateAroundPivot(rotationAngle, mapTopLeft + rotationPivot);

            Rect r = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
            // Offsets are subtracted from the map's top-left corner, so positive values move
            // elements up and left.
            Rect hR = new Rect(r.x - handPositionX, r.y - handPositionY, handGraphic.width, handGraphic.height);
            Rect fR = new Rect(r.x - fogPositionX, r.y - fogPositionY, fogGraphics[0].width, fogGraphics[0].height);
            Rect b = new Rect(r.x - buttonPositionX, r.y - buttonPositionY, buttonWidth, buttonHeight);
            Rect popLabel = new Rect(r.x - popPositionX, r.y - popPositionY, popWidth, popHeight);
            GUI.Label(r, mapTexture);
            GUI.Label(hR, handGraphic);
            // Levels 0 to 2 select the matching fog overlay; level 3 and above show no fog.
            int level = Mathf.Min(JobManager.GetLevel(), 3);
            if (level < 3)
            {
                GUI.Label(fR, fogGraphics[level]);
            }

            GUIContent guiTextContent = new GUIContent();
            guiTextContent.text = "   " + ((!tookSnapshot) ? Localization.Translate(saveString) : Localization.Translate(savedString));
            guiTextContent.image = ((!tookSnapshot) ? saveIcon : tookSnapshotIcon);

            GUILayout.BeginArea(b);
            GUILayout.BeginHorizontal();
            // After saving, the button is drawn as a button-styled label so it can't be clicked
            // again during this opening.
            if (tookSnapshot)
            {
                GUILayout.Label(guiTextContent, "button", GUILayout.Width(saveButtonWidth));
            }
            else if (GUILayout.Button(guiTextContent, GUILayout.Width(saveButtonWidth)))
            {
                tookSnapshot = true;
                AudioSource.PlayClipAtPoint(snapshotClip, Player.transform.position);
                if (screenShotter)
                {
                    screenShotter.SaveSnapshot();
                }
            }
            if (GUILayout.Button(Localization.Translate(closeString)))
            {
                // showingMap is true here, so this call takes the closing branch.
                ToggleMap();
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            GUI.Label(popLabel, string.Format(Localization.Translate(populationString), JobManager.GraveyardPopulation), popStyle);
        }
	}
}
