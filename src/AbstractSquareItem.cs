/*
 * Component holding only a public collectible flag, added through the Valuables component menu.
 */
using UnityEngine;

[AddComponentMenu( "Valuables/AbstractSquareItem" )]
public class AbstractSquareItem : MonoBehaviour {
	public bool collectible;
}
