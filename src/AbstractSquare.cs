/*
 * Empty abstract MonoBehaviour base, offered in the Add Component menu under Valuables.
 */
using UnityEngine;

[AddComponentMenu( "Valuables/AbstractSquare" )]
public abstract class AbstractSquare : MonoBehaviour {
}
