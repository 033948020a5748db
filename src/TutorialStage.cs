/*
 * Serializable inspector data for one tutorial step. Tutorials reads it by stage index to choose
 * how to show the message and which tools, squares, indicators, audio and time limit apply.
 */
using UnityEngine;

[System.Serializable]
public class TutorialStage
{

	[DontLocalize]
	public string name;
	public TutorialStageType type;
	public string message;
	public bool specialSquareAllowed;
	[DontLocalize]
	public string blockAllToolsButWalkAnd;
	public Texture image;
	public float maximumTime;
	[DontLocalize]
	public string gameObjToIndicate;
	[DontLocalize]
	public string toolToIndicate;
	public bool clickingToolAdvancesTut;
	public AudioClip audio;
	public float delay;
}
