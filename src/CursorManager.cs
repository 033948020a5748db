using UnityEngine;


///<summary>
///Create a blank object and attach one of your textures (i.e. cursors) and attach this script to it. During the play mode, it will serve as your mouse cursor!
///</summary>

[AddComponentMenu("Interface/CursorManager")]
public class CursorManager : MonoBehaviour
{
    public Texture defaultCursor;
    public Texture specialCursor;
 
    private Texture currentCursor;
    public static CursorManager instance;
 
    public static void UseDefault(){
        if(instance)
            instance.currentCursor = instance.defaultCursor;
    }
 
    public static void UseSpecial(){
        if(instance)
            instance.currentCursor = instance.specialCursor;
    }
 
    public static void UseThis(Texture t){
        if(!instance)
            return;
        if(t)
            instance.currentCursor = t;
        else
            UseDefault();
    }
 
    void Start()
    {
        // A second manager logs an error, and the first stays the instance.
        if(instance)
            Debug.LogError("Woah Nelly! Duplicate Cursor Manager!");
        else
            instance = this;
        Screen.showCursor = false;
        currentCursor = defaultCursor;
    }
 
    void OnGUI()
    {	
        Vector3 mousePos = Input.mousePosition;
 
        // The most negative depth draws the pointer above other GUI.
        GUI.depth = -99999;
        float size = 1;
        if(currentCursor != defaultCursor && currentCursor != specialCursor)
            size = 1 + (Mathf.Sin(Time.realtimeSinceStartup*5) + 1)*0.1f;
        // Default and special images draw at 0.6; pulsing ones range from 0.6 to 0.72.
        size *= 0.6f;
        // GUI coordinates count y down from the top while Input.mousePosition counts up from the
        // bottom, so y is flipped to pivot at the pointer.
        GUIUtility.ScaleAroundPivot(new Vector2(size, size), new Vector2(mousePos.x, Screen.height - mousePos.y));
        Rect position = new Rect(mousePos.x-16, Screen.height - mousePos.y - 16, 100, 100);
        GUI.Label(position, currentCursor);
     }
}
