using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The start: plays the part of the Unity player. It builds the scenes in code and runs frames on the
/// commands of a script, one a line, read from the file named on the command line or from standard input.
/// </summary>
public static class Program {
	const int WaitFrameCap = 100000;

	public static int Main(string[] args) {
		Start();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (!Run(line, Console.Out)) break;
		}
		return 0;
	}

	/// <summary>Sets the data path, registers the scenes and loads the title scene, as the player does.</summary>
	public static void Start() {
		Application.dataPath = FindDataPath();
		Scenes.Register();
		Engine.LoadScene(0);
	}

	/// <summary>The data/ folder beside the project: from the working folder, above the program, or beside its source.</summary>
	public static string FindDataPath([CallerFilePath] string source = "") {
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, System.IO.Path.GetDirectoryName(source) }) {
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
				string candidate = System.IO.Path.Combine(d.FullName, "data");
				if (File.Exists(System.IO.Path.Combine(candidate, "endgameRecords.xml"))) return candidate;
			}
		}
		return System.IO.Path.Combine(Directory.GetCurrentDirectory(), "data");
	}

	/// <summary>Carries out one command; false for quit.</summary>
	public static bool Run(string line, TextWriter output) {
		string[] words = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		string command = words[0].ToLowerInvariant();
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (command) {
		case "frames":
			Engine.Step(int.Parse(rest));
			break;
		case "wait":
			Engine.Wait(Number(rest), WaitFrameCap);
			break;
		case "key":
			Engine.PressKey(rest);
			Engine.Step(1);
			break;
		case "hold":
			Engine.HoldKey(rest);
			break;
		case "release":
			Engine.ReleaseKey(rest);
			break;
		case "click":
			GUIPass.Click(rest);
			Engine.Step(1);
			break;
		case "type":
			GUIPass.Type(rest);
			Engine.Step(1);
			break;
		case "slide": {
			string[] p = rest.Split(' ');
			GUIPass.Slide(int.Parse(p[0]), Number(p[1]));
			Engine.Step(1);
			break;
		}
		case "mouse": {
			string[] p = rest.Split(' ');
			Engine.SetMouse(Number(p[0]), Number(p[1]));
			break;
		}
		case "square": {
			string[] p = rest.Split(' ');
			Vector3 world = new Vector3(Number(p[0]) * Grid.squareSize.x, 0f, Number(p[1]) * Grid.squareSize.y);
			Vector3 screen = Camera.main.WorldToScreenPoint(world);
			Engine.SetMouse(screen.x, screen.y);
			break;
		}
		case "scroll":
			Engine.Scroll(Number(rest));
			Engine.Step(1);
			break;
		case "down":
			Engine.MouseDown();
			Engine.Step(1);
			break;
		case "up":
			Engine.MouseUp();
			Engine.Step(1);
			break;
		case "screen":
			output.Write(GUIPass.Dump());
			break;
		case "objects":
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
				if (rest.Length > 0 && !go.name.Contains(rest)) continue;
				output.WriteLine(go.name + " " + go.transform.position + " "
					+ string.Join(", ", go.GetComponents(typeof(Component)).Select(c => c.GetType().Name)));
			}
			break;
		case "load":
			int level;
			if (int.TryParse(rest, out level)) Engine.LoadScene(level);
			else Engine.LoadScene(rest);
			break;
		case "quit":
			return false;
		default:
			output.WriteLine("unknown command: " + line);
			break;
		}
		return true;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
