/*
 * Static immediate-mode GUI helpers for the graveyard screens, meant to be called during an OnGUI
 * pass because they issue GUILayout calls. They draw item like and dislike rows with their score
 * bonus, the markup row for every other item, and a rule. They also format cash, hit-test the
 * mouse against a GUI rect and build a toolbar whose selection can be cleared. InitializeStatics
 * supplies the strings that EverythingElse translates, and the everythingElse texture is a public
 * static assigned outside these methods.
 */
using UnityEngine;
using System;

[AddComponentMenu("Interface/Graveyard GUI")]
public class GraveyardGUI : MonoBehaviour
{
    /// <summary>
    /// Stores the skin and the two localization keys read by EverythingElse; until this runs, those
    /// keys are null.
    /// </summary>
    public static void InitializeStatics(GUISkin skin, string normalItemsString, string normalMarkupString)
    {
        GraveyardGUI.skin = skin;
        GraveyardGUI.normalItemsString = normalItemsString;
        GraveyardGUI.normalMarkupString = normalMarkupString;
    }
    #region Rendering Functions
    /// <summary>
    /// Builds the rule from three empty labels with 5-pixel gaps, so its look comes entirely from
    /// the named skin styles.
    /// </summary>
    public static void HorizontalRule()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("", "HorizontalRuleLeft");
        GUILayout.Space(5);
        GUILayout.Label("", "HorizontalRuleCenter");
        GUILayout.Space(5);
        GUILayout.Label("", "HorizontalRuleRight");
        GUILayout.EndHorizontal();
    }
    /// <summary>
    /// For each item type, draws a 50×50 icon well, then either a wide description with a large
    /// bonus (verbose) or a short name stacked above a small bonus. likes chooses the text, sign
    /// and color; for dislikes the score is negated so Cash formats a positive number after the
    /// minus sign.
    /// </summary>
    public static void IconLikesList(SquareItemType[] list, bool likes, bool verbose, Job job)
    {
        foreach (SquareItemType t in list)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(t.Icon, "ResizableWell", new GUILayoutOption[]{
				GUILayout.Width(50),
				GUILayout.Height(50)}
            );
			// The red X is drawn over the icon's rect only on Repaint, since GetLastRect yields
			// the real rect only after layout has been computed.
			if (!likes && Event.current.type == EventType.Repaint) {
				Rect r = GUILayoutUtility.GetLastRect();
				GUI.Label(r, "", "redX");
			}
            if (verbose)
            {
                if (likes)
                {
                    GUILayout.Label(Localization.Translate(t.LikeDescription), new GUILayoutOption[]{GUILayout.Width(200)});
                    // GUI.color is global, so it is set back to white after each bonus label to
                    // keep later controls uncolored.
                    GUI.color = Color.green;
                    GUILayout.Label("+$" + Cash(Value.ScoreItem(t, job)), "BonusLarge", new GUILayoutOption[] { });
                    GUI.color = Color.white;
                }
                else
                {
					GUILayout.Label(Localization.Translate(t.DislikeDescription), new GUILayoutOption[]{GUILayout.Width(200)});
                    GUI.color = Color.red;
                    // If ScoreItem returns -250, the negation gives 250 and the label reads
                    // "-$250".
                    GUILayout.Label("-$" + Cash(-Value.ScoreItem(t, job)), "BonusLarge", new GUILayoutOption[] { });
                    GUI.color = Color.white;
                }
            }
            else
            {
                GUILayout.BeginVertical();
                if (likes)
                {
					GUILayout.Label(Localization.Translate(t.ShortName), new GUILayoutOption[]{});
                    GUI.color = Color.green;
                    GUILayout.Label("+$" + Cash(Value.ScoreItem(t, job)), "BonusSmall", new GUILayoutOption[] { });
                    GUI.color = Color.white;
                }
                else
                {
					GUILayout.Label(Localization.Translate(t.ShortName), new GUILayoutOption[]{});
                    GUI.color = Color.red;
                    GUILayout.Label("-$" + Cash(-Value.ScoreItem(t, job)), "BonusSmall", new GUILayoutOption[] { });
                    GUI.color = Color.white;
                }
                GUILayout.EndVertical();
            }
			GUILayout.EndHorizontal();
        }
    }
    /// <summary>
    /// Rounds to whole units and abbreviates exact thousands: 25000 gives "25K", 1500 gives
    /// "1,500", 0.4 gives "0". The #,### format prints nothing for zero, hence the explicit zero
    /// case.
    /// </summary>
    public static string Cash(float amount)
    {
        int rounded = Mathf.RoundToInt(amount);
        if (rounded == 0)
        {
            return "0";
        }
        // Only exact multiples of 1000 shorten, so 1000000 becomes "1,000K"; negative amounts
        // never shorten.
        if (rounded >= 1000 && rounded % 1000 == 0)
        {
            rounded = rounded / 1000;
            return String.Format("{0:#,###}K", rounded);
        }
        else
        {
            return String.Format("{0:#,###}", rounded);
        }
    }
    /// <summary>
    /// Same rounding and zero case as Cash, but never abbreviates to K.
    /// </summary>
    public static string CashNoK(float amount)
    {
        int rounded = Mathf.RoundToInt(amount);
        if (rounded == 0)
        {
            return "0";
        }
        return String.Format("{0:#,###}", rounded);
    }
    public static void EverythingElse(bool verbose)
    {
		// Uses the current difficulty's markup multiplier as a percent, so 0.25 shows as 25%.
		EverythingElse(verbose, Difficulty.Get().markupMultiplier*100);
	}
    /// <summary>
    /// Draws the row for items with no like or dislike, laid out like IconLikesList's verbose or
    /// compact row, with the percent in place of a cash bonus.
    /// </summary>
    public static void EverythingElse(bool verbose, float percent)
    {
        GUILayout.BeginHorizontal();

        GUILayout.Label(everythingElse, "ResizableWell", new GUILayoutOption[]{
			GUILayout.Width(50),
			GUILayout.Height(50)}
		);
		if (verbose) {
            GUILayout.Label(Localization.Translate(normalItemsString), new GUILayoutOption[] {GUILayout.Width(200)});
			GUILayout.Label(percent + "%", "BonusLarge", new GUILayoutOption[]{});
        }
        else
        {
            GUILayout.BeginVertical();
            GUILayout.Label(Localization.Translate(normalMarkupString), new GUILayoutOption[] { });
			GUILayout.Label(percent + "%", "BonusSmall", new GUILayoutOption[]{});
            GUILayout.EndVertical();
        }
		GUILayout.EndHorizontal();
    }
    public static bool MouseOver(Rect r, IntVector2 offset)
    {
        int x;
        int y;
        x = (int)Input.mousePosition.x;
        // Input.mousePosition has its origin at bottom left while GUI rects use top left, so y is
        // flipped with Screen.height.
        y = Screen.height - (int)Input.mousePosition.y;
        // offset shifts the rect, such as one drawn inside a group; points exactly on an edge
        // count as outside.
        if (x > r.x + offset.x && x < r.x + r.width + offset.x && y > r.y + offset.y && y < r.y + r.height + offset.y)
        {
            return true;
        }
        return false;
	}
    
    /// <summary>
    /// Creates a toolbar that allows deselect.
    /// </summary>
    /// <param name="selection">Selected index.</param>
    /// <param name="contents">Labels for buttons.</param>
    /// <param name="style">Styling.</param>
    /// <param name="options">Options.</param>
    public static int DeselectToolbar(int selection, GUIContent[] contents, GUIStyle style, params GUILayoutOption[] options)
    {
        GUILayout.BeginHorizontal();
        // A copy of the caller's style whose states all show onNormal, so the selected button
        // keeps its selected look when hovered or focused without changing the caller's style.
        GUIStyle unfocusedStyle = new GUIStyle(style);
        GUIStyleState normal = unfocusedStyle.onNormal;
        unfocusedStyle.onFocused = normal;
        unfocusedStyle.focused = normal;
        unfocusedStyle.onHover = normal;
        unfocusedStyle.hover = normal;
        unfocusedStyle.normal = normal;
        for (int i = 0; i < contents.Length; i++)
        {
            if (GUILayout.Button(contents[i], selection != i ? style : unfocusedStyle))
            {
                // Clicking the selected button clears the selection to -1; clicking another
                // selects it. An input of -1 shows every button unselected.
                if (selection == i)
                    selection = -1;
                else
                    selection = i;
            }
        }
        GUILayout.EndHorizontal();

        return selection;
    }
    /// <summary>
    /// Default deselectable toolbar.
    /// </summary>
    /// <param name="selection">Selection.</param>
    /// <param name="texts">Texts for buttons.</param>
    /// <param name="style">Styling.</param>
    public static int DeselectToolbar(int selection, string[] texts, GUIStyle style)
    {
        return DeselectToolbar(selection, TempContent(texts), style);
    }
    /// <summary>
    /// Default deselectable toolbar, using default style.
    /// </summary>
    /// <param name="selection">Selection.</param>
    /// <param name="texts">Texts for buttons.</param>
    public static int DeselectToolbar(int selection, string[] texts)
    {
        return DeselectToolbar(selection, TempContent(texts), GUI.skin.button);
    }


    
    /// <summary>
    /// Builds new GUIContent objects on each call, one per string.
    /// </summary>
    private static GUIContent[] TempContent(string[] texts)
    {
        GUIContent[] content = new GUIContent[texts.Length];
        for(int i = 0; i < texts.Length; i++)
        {
            content[i] = new GUIContent(texts[i]);
        }
        return content;
    }
    #endregion
    public static GUISkin skin;
    public static Texture everythingElse;
    private static string normalItemsString;
    private static string normalMarkupString;
}
