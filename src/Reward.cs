/*
 * Holds one reward's cost, display textures, renderer, audio clip and lock level.
 */
using UnityEngine;

[System.Serializable]
public class Reward
{
	public string name;
	public int cost;
	public Texture collected;
	public Texture notCollected;
	public Renderer renderer;
	public SubbedAudioClip clip;
	public int lockLevel;
}
