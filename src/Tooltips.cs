/*
 * Holds one tooltip slot shared by the whole game: an ITooltipped object claims it with Set and
 * releases it with Unset or UnsetAll. OnGUI draws the current holder in a boxed group beside the
 * mouse and lets it draw its own content inside.
 */
using UnityEngine;

public class Tooltips : MonoBehaviour {

    static public void InitializeStatics() {

    }

    static ITooltipped tooltip;
    static bool showing;

    static public void Set(ITooltipped tip) {
        showing = true;
        tooltip = tip;
    }

    /// <summary>
    /// Clears only if tip still owns the slot, so a newer tooltip is not cleared by an older one
    /// letting go.
    /// </summary>
    static public void Unset(ITooltipped tip) {
        if(tooltip == tip) {
            tooltip = null;
            showing = false;
        }
    }

    static public void UnsetAll() {
        tooltip = null;
        showing = false;
    }

    static public void OnGUI() {
        GUI.skin = GraveyardGUI.skin;
        GUI.depth = -100;
        if(showing && tooltip != null) {
            GUI.color = tooltip.TipColor;
            Vector2 size = tooltip.TooltipSize();
            // Input y counts from the bottom and GUI y from the top, so it is flipped: with the
            // mouse at (100, 50) on a 600-high screen the box starts at (120, 570).
            var totalRect = new Rect(Input.mousePosition.x + 20, Screen.height - Input.mousePosition.y + 20, size.x, size.y);
            GUI.BeginGroup(totalRect, "", "Box");
            // Leaves a 20-pixel margin on every side, so TooltipSize must include 40 pixels of
            // width and height beyond the content.
            var insideRect = new Rect(20, 20, size.x - 40, size.y - 40);
            GUI.BeginGroup(insideRect);
                tooltip.Tooltip();
            GUI.EndGroup();
            GUI.EndGroup();
        }
    }
}
