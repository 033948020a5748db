/*
 * Holds the ordered nodes that cars drive through, plus a grid rectangle that is blocked while a
 * car stands on the path. SwapBlockers fills every grid square in unpassableArea with the blocking
 * type, or resets them to the empty item type. In the editor the path is drawn as lines in
 * debugColor.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/CarPath")]
public class CarPath : MonoBehaviour
{

    public CarNode[] path;
    public Rect unpassableArea;
    public Color debugColor;
    
    [ContextMenu("Reverse Path")]
    public void Reverse()
    {
        Array.Reverse(path);
    }

    public void SwapBlockers(bool on)
    {
        if (on)
        {
            Square[] squares = Grid.FlattenSquareArray(GridSelection.GetSquaresFromSelection(unpassableArea));
            foreach (Square square in squares)
            {
                Grid.ReplaceSquare(square.location, Grid.blockingType);
            }
        }
        if (!on)
        {
            Square[] squares = Grid.FlattenSquareArray(GridSelection.GetSquaresFromSelection(unpassableArea));
            foreach (Square square in squares)
            {
                Grid.ReplaceSquare(square.location, Grid.noItemType);
            }    
        }
    }
    
    void OnDrawGizmos()
    {
        Gizmos.color = debugColor;
        for (int i = 1; i < path.Length; i++)
        {
            // Segments with a missing node at either end are skipped, so a half-built path still
            // draws.
            if (path[i] && path[i - 1])
            {
                Gizmos.DrawLine(path[i - 1].transform.position,path[i].transform.position);
            }
        }
    }
}
