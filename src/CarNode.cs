/*
 * Marks a point on a car path; a car may stop once at a node with wait set.
 */
using UnityEngine;

public class CarNode : MonoBehaviour
{
    public bool wait = false;
}
