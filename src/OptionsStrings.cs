/*
 * Persistent singleton that holds inspector-editable labels for the options menu. The first
 * instance to wake is kept across scene loads and exposed through I. Any later instance destroys
 * its own GameObject.
 */
using UnityEngine;

[AddComponentMenu("Localization/OptionsStrings")]
public class OptionsStrings : MonoBehaviour {
    
    private static OptionsStrings i;

    public static OptionsStrings I
    {
        get { return i; }
    }

    public string resolutionSwitchWarningString = "If your monitor does not support a selected resolution, it will switch back after 15 seconds.";
    public string qualityString = "Quality";
    public string fullscreenString = "Fullscreen";
    public string graphicsString    = "Graphics";
    public string musicString       = "Music";
    public string muteString        = "Mute";
    public string volumeString      = "Volume";
    public string resolutionString  = "Resolution";
    public string yesString         = "Yes";
    public string noString          = "No";
    public string useSelectedResolutionString = "Use selected resolution?";
    /// <summary>
    /// Each revert string has a {0} placeholder for the seconds count, with one form for singular
    /// and one for plural.
    /// </summary>
    public string revertString = "Setting will revert in {0} second";
    public string revertStringPlural = "Setting will revert in {0} seconds";
    
    public string[] qualityStrings = new string[3] { "Good",  "Better",  "Best"  };

	// Use this for initialization
	protected void Awake () {
        // Unity's bool conversion treats a destroyed instance as false, so a new instance can take
        // over after the old object is gone.
        if (i)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this);
            i = this;
        }
	}
}
