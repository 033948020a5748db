/*
 * Builds one static key-to-text dictionary from line-aligned text assets, where line n of keys
 * maps to line n of the translation picked by language. Awake fills it once for all instances, so
 * Translate needs Awake to have run first. Translate returns the key unchanged when the language
 * index is out of range. For an unknown key it returns "XX" and logs a warning only the first time
 * that key is seen.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

[AddComponentMenu("Localization/Localization")]
public class Localization : MonoBehaviour
{
	public TextAsset keys;
	public TextAsset[] translations;
	public int language;
	static Dictionary<string, string> dictionary = null;
	static Dictionary<string, string> missing = null;
	static bool noTranslation = false;
	
	[ContextMenu("Create Longest Dictionary")]
	void CreateLongestDictionary()
	{
		string longestContent = "";
		StringReader[] texts = new StringReader[translations.Length+1];
		texts[translations.Length] = new StringReader(keys.text);
		for (int x = 0; x < translations.Length; x++)
		{
			texts[x] = new StringReader(translations[x].text);
		}
		
		// The loop stops when the first translation runs out of lines, so every other file needs
		// at least that many lines.
		while (texts[0].Peek() != -1)
		{
			string longest = "";
			int longestSize = 0;
			for (int i = 0; i < texts.Length; i++)
			{
				string line = texts[i].ReadLine();
				if (line.Length > longestSize)
				{
					longestSize = line.Length;
					longest = line;
				}
			}
			longestContent += (longest + "\n");
		}
		File.WriteAllText(Application.dataPath + "/Localization/longest.txt", longestContent);
	}
	
	protected void Awake()
	{
		if (dictionary != null)
		{
			Debug.Log("dictionary already initialized");
			return;
		}
		// An out-of-range index turns translation off. For example, language 2 with two
		// translations fails the check 2 > 1.
		if (language < 0 || language > translations.Length-1)
		{
			Localization.noTranslation = true;
			return;
		}
		dictionary = new Dictionary<string, string>();
		StringReader keysText = new StringReader(keys.text);
		StringReader translation = new StringReader(translations[language].text);
		// The keys file drives the loop, so the chosen translation must have at least as many
		// lines as keys.
		while (keysText.Peek() != -1)
		{
			string key = NextToken(keysText);
			string value = NextToken(translation);
			try{
				dictionary.Add(key, value);
			}
			catch (ArgumentException e)
			{
				Debug.LogError(key + " is already in the dictionary\n" + e.Message);
			}
		}
		missing = new Dictionary<string, string>();
		Debug.Log(dictionary.Count + " entries in dictionary");
		// Mapping the empty key to empty text lets Translate("") succeed without a missing-key
		// warning.
		dictionary.Add("", "");
	}

	static string NextToken(StringReader reader)
	{
		string entry = reader.ReadLine();
		// Turns the two-character sequence backslash-n into a real line break, so one file line
		// can hold multi-line text.
		entry = entry.Replace(@"\n", "\n");
		return entry;
	}
	
	public static string[] Translate(string[] keys)
	{
		string[] strings = new string[keys.Length];
		for (int x = 0; x < keys.Length; x++)
		{
			strings[x] = Localization.Translate(keys[x]);
		}
		return strings;
	}
	
	/// <summary>
	/// Localizes the string
	/// </summary>
	/// <returns>
	/// localized string
	/// </returns>
	/// <param name='key'>
	/// Key for the string (in English)
	/// </param>
	public static string Translate(string key)
	{
		if (Localization.noTranslation)
		{
			return key;
		}
		if (key == null)
		{
			return null;
		}
		if (dictionary.ContainsKey(key))
		{
			return dictionary[key];
		}
		
		else
		{
			if (!missing.ContainsKey(key))
			{
				missing.Add(key, key);
				Debug.LogWarning("Couldn't find key: " + key);
			}
			return "XX";
		}
	}
}
