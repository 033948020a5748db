/*
 * Plain data holder describing one saved graveyard for listing and preview.
 */
using UnityEngine;

public class GraveyardInfo {
	public string name;
	public int money;
	public int diff;
	public int day;
	public float reputation;
	public Texture2D screenshot;
}
