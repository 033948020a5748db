/*
 * Keeps end-of-game records in an XML file in the platform data folder. GetList seeds that file
 * from the application's data folder when absent, then parses each report element into an entry.
 * RecordScore reads the whole list, appends the new entry and rewrites the file. GetListSortedBy
 * reads the list, optionally sorts it and trims it to a maximum.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// One finished game, stored as the attributes of a report element.
/// </summary>
public class LeaderboardEntry {
	public string playerName;
	public string graveyardName;
	public int days;
	public int cash;
	public int difficulty;
}

public class Leaderboards2 : MonoBehaviour {

	/// <summary>
	/// Starts with a slash because it is appended straight to a folder path, with ".xml" added at
	/// each use.
	/// </summary>
	static string fileForLeaderboards = "/endgameRecords";
	
	public static void RecordScore(string playerName, string graveyardName, int days, int cash, int diff) {

		// The records are read before the writer below opens and truncates the same file.
		var list = GetList();
	
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.CloseOutput = true;
		settings.Indent = true;
		settings.IndentChars = "\t";
		// XmlWriter.Create replaces the file; with CloseOutput set, the Close call at the end also
		// closes the underlying stream.
		XmlWriter writer = XmlWriter.Create(CrossPlatform.DataPrefix + fileForLeaderboards + ".xml", settings);
		writer.WriteStartDocument();
		
		AddNewEntry(list, playerName, graveyardName, days, cash, diff);
		
		// Writes a leaderboards element with one report per entry carrying all five fields as
		// attributes, the shape GetList reads back.
		writer.WriteStartElement("leaderboards");
		foreach (var entry in list) {
			writer.WriteStartElement("report");
				writer.WriteStartAttribute("playerName");
				writer.WriteValue(entry.playerName);
				writer.WriteEndAttribute();
				writer.WriteStartAttribute("graveyardName");
				writer.WriteValue(entry.graveyardName);
				writer.WriteEndAttribute();
				writer.WriteStartAttribute("days");
				writer.WriteValue(entry.days);
				writer.WriteEndAttribute();
				writer.WriteStartAttribute("cash");
				writer.WriteValue(entry.cash);
				writer.WriteEndAttribute();
				writer.WriteStartAttribute("difficulty");
				writer.WriteValue(entry.difficulty);
				writer.WriteEndAttribute();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.Flush();
		writer.Close();
	}
	
	public static void AddNewEntry(List<LeaderboardEntry> list, string playerName, string graveyardName, int days, int cash, int diff)
	{
		LeaderboardEntry newEntry = new LeaderboardEntry();
		newEntry.playerName = playerName;
		newEntry.graveyardName = graveyardName;
		newEntry.days = days;
		newEntry.cash = cash;
		newEntry.difficulty = diff;
		list.Add(newEntry);
	}
	
	public static List<LeaderboardEntry> GetListSortedBy(string sortedBy, int maxEntries) {
		var list = GetList();
		
		if (sortedBy == "days")
			list.Sort(delegate(LeaderboardEntry i, LeaderboardEntry j) {if(i.days > j.days) return 1; if(i.days < j.days) return -1; return 0;});
		else if (sortedBy == "cash") {
			// Cash sorts descending (most cash first). Any other key keeps file order.
			list.Sort(delegate(LeaderboardEntry i, LeaderboardEntry j) {if(i.cash < j.cash) return 1; if(i.cash > j.cash) return -1; return 0;});
		}
		
		// Removes from the end until at most maxEntries remain, keeping the front of the sorted
		// list; zero or less empties it.
		while (list.Count > maxEntries) {
			list.RemoveAt(list.Count-1);
		}
		
		return list;
	}
	
	public static List<LeaderboardEntry> GetList() {
	
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.IgnoreWhitespace = true;
		settings.CloseInput = true;
		// A null resolver stops the reader from fetching external DTDs or entities.
		settings.XmlResolver = null;
		
		// The data folder is created first so the seed copy below has a destination.
		DirectoryInfo info = new DirectoryInfo(CrossPlatform.DataPrefix);
		if (!info.Exists) {
			info.Create();
		}
		
		FileInfo fileInfo = new FileInfo(CrossPlatform.DataPrefix + fileForLeaderboards + ".xml");
		if (! fileInfo.Exists) {
			// it doesn't exist in the persistent folder, copy it from the application folder instead
			FileInfo src = new FileInfo(Application.dataPath + fileForLeaderboards + ".xml");
			// If the application's copy is also absent, CopyTo throws FileNotFoundException before
			// any reading.
			src.CopyTo(CrossPlatform.DataPrefix + fileForLeaderboards + ".xml", true);
		}
		
		XmlReader reader = XmlReader.Create(CrossPlatform.DataPrefix + fileForLeaderboards + ".xml", settings);

		List<LeaderboardEntry> retval = new List<LeaderboardEntry>();

		try {
		while (reader.Read()) {
			if (reader.LocalName == "graveyard" && reader.NodeType != XmlNodeType.EndElement) {
				reader.ReadStartElement("graveyard");
			}
			else if (reader.LocalName == "report") {
				string playerName = reader.GetAttribute("playerName");
				string graveyardName = reader.GetAttribute("graveyardName");
				// Convert.ToInt32 of a missing attribute gives 0, while non-numeric text throws
				// FormatException, which is not caught, though the file is still closed.
				int days = Convert.ToInt32(reader.GetAttribute("days"));
				int cash = Convert.ToInt32(reader.GetAttribute("cash"));
				int difficulty = Convert.ToInt32(reader.GetAttribute("difficulty"));
				
				AddNewEntry(retval, playerName, graveyardName, days, cash, difficulty);
			}
			
		}
		}
		catch (XmlException e) {
			// Malformed XML is logged and the entries parsed before the error are still returned.
			Debug.LogError("Could not load leaderboard file: " + e);
		}
		finally {
			reader.Close();
		}
		return retval;
	}


}
