using UnityEngine;
using System.Xml;

[AddComponentMenu("Managers/Difficulty")]
public class Difficulty : MonoBehaviour {
	public static Difficulty instance;

	/// <summary>
	/// The difficulty chosen on the title screen for a new graveyard, or -1 when none was chosen.
	/// ApplyLoadScreenDifficulty applies it and the new graveyard's first save, at once, uses it up;
	/// a loaded save clears it, since a save keeps its own.
	/// </summary>
	public static int loadScreenDifficulty = -1;

	public DifficultyDef[] difficulties;
	public int difficulty;

	void Awake() {
		if (!instance) {
			instance = this;
		} else {
			Debug.LogError("Two Difficulty objects: one on " + name, this);
		}
	}

	/// <summary>
	/// Null when there is no Difficulty in the scene.
	/// </summary>
	public static DifficultyDef Get() {
		if (!instance || instance.difficulties == null || instance.difficulties.Length == 0) return null;
		return instance.difficulties[Mathf.Clamp(instance.difficulty, 0, instance.difficulties.Length - 1)];
	}

	public static void ApplyLoadScreenDifficulty() {
		if (!instance || loadScreenDifficulty < 0) return;
		instance.difficulty = loadScreenDifficulty;
	}

	/// <summary>
	/// An empty element, &lt;difficulty index="1"/&gt;, which Profile reads for the graveyard list.
	/// </summary>
	public static void SaveToXml(XmlWriter writer) {
		writer.WriteStartElement("difficulty");
		writer.WriteStartAttribute("index");
		writer.WriteValue(instance ? instance.difficulty : 0);
		writer.WriteEndAttribute();
		writer.WriteEndElement();
		loadScreenDifficulty = -1;
	}

	public static void LoadFromXml(XmlReader reader) {
		if (reader.LocalName != "difficulty") {
			Debug.LogError("Unexpected Xml State near Difficulty : token " + reader.LocalName);
			return;
		}
		if (instance) {
			instance.difficulty = System.Convert.ToInt32(reader.GetAttribute("index"));
		}
		loadScreenDifficulty = -1;
		reader.Read();
	}
}
