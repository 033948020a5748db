/*
 * Holds the current interface state with a stack for returning to earlier states, answers which
 * actions a state allows, and tests the cursor against registered occluders. Awake creates the
 * occluder list, so registration must wait until Start. Push and SetAndPush save the current state
 * for Pop to restore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// "This doesn't need to be a singleton"
/// Yes, it does.
/// </summary>
[AddComponentMenu("Managers/Interface State")]
public class InterfaceStates : MonoBehaviour
{
    public static InterfaceStates instance;
    private static List<ICursorOccluding> cursorOccluders;
    

    public InterfaceState state;

    public InterfaceStateStruct[] states;

    public Stack<InterfaceState> stateStack = new Stack<InterfaceState>();

    public bool debug;


    public static bool CursorOccluded
    {
        get
        {
            
            // Input.mousePosition counts y from the bottom, while GUI rects count from the top, so
            // y is flipped before testing.
            Vector2 mousePosition = Input.mousePosition;
            mousePosition.y = Screen.height - mousePosition.y;
            foreach (ICursorOccluding occluder in cursorOccluders)
            {
                if (occluder.OccludesPosition(mousePosition))
                {
                    // Stops at the first occluder hit and resets the cursor as a side effect.
                    CursorManager.UseDefault();
                    return true;
                }
            }

            return false;
        }
    }

    public static string WhatOccludesCursor()
    {
        Vector2 mouse = Input.mousePosition;
        mouse.y = Screen.height - mouse.y;
        string output = "";
        foreach (ICursorOccluding occluder in cursorOccluders)
        {
            if (cursorOccluders != null && occluder.OccludesPosition(mouse))
            {
                // The cast requires each occluder to be a Component; names come one per line.
                output += ((Component)occluder).name + '\n';
            }
        }
        return output;
    }

    public static void Push()
    {
        instance.stateStack.Push(instance.state);
    }

    public static void Pop()
    {
        // Popping an empty stack leaves the state as it is.
        if (instance.stateStack.Count > 0)
            instance.state = instance.stateStack.Pop();
    }

    public static void Clear()
    {
        instance.stateStack.Clear();
        instance.state = InterfaceState.NORMAL;
    }

    public static void SetAndPush(InterfaceState newState)
    {
        instance.stateStack.Push(instance.state);
        instance.state = newState;
        CursorManager.UseDefault();
    }

    public static void Set(InterfaceState newState)
    {
        instance.state = newState;
        CursorManager.UseDefault();
    }

    public static bool AllowedAction(InterfaceAction action)
    {
        // states is indexed by the enum's integer value, not by each entry's state field, so
        // entries must follow enum order and each mask needs a slot for every action.
        return instance.states[(int)instance.state].mask[(int)action];
    }

    public static void RegisterCursorOcclusion(ICursorOccluding occluder)
    {
        if (occluder == null)
            return;
        if (cursorOccluders == null)
        {
            // A null list means no InterfaceStates has run Awake yet; the occluder is dropped, not
            // deferred.
            Debug.LogError("Register cursor occluders in Start, not Awake");
            return;
        }
        cursorOccluders.Add(occluder);
    }

    void Awake()
    {
        if (!instance)
        {
            instance = this;
            cursorOccluders = new List<ICursorOccluding>();
        }
        else
        {
            Debug.LogError("Two InterfaceState: Try removing " + this.name, this);
        }
    }

    public void OnGUI()
    {
        if (debug)
        {
            Rect r = new Rect(10, 10, 200, 200);
            GUI.Label(r, "Current InterfaceState: " + this.state.ToString());
        }
    }


}


/// <summary>
/// Serializable so the states array can be set up in the inspector; mask is indexed by
/// InterfaceAction value.
/// </summary>
[System.Serializable]
public class InterfaceStateStruct
{
    public InterfaceState state;
    public Color color;
    public bool[] mask = new bool [10];
}



public class WindowID
{
    public const int ToolSelectionPopup = 0;
    public const int TimeManagerDebug = 1;
    public const int Tutorials = 2;
    public const int GridEditor = 3;
}
