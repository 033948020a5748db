using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test plays on a fresh player: HOME points at a temporary folder before anything reads it, so
/// profiles, saves, leaderboards and PlayerPrefs never touch the real one.
/// </summary>
public static class Setup {
	public static readonly string Home = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "graveyard-tests-" + Environment.ProcessId);

	[ModuleInitializer]
	public static void Init() {
		Directory.CreateDirectory(Home);
		Environment.SetEnvironmentVariable("HOME", Home);
		Engine.Log = TextWriter.Null;
	}

	/// <summary>The game's save folder under the test HOME.</summary>
	public static string DataPrefix { get { return CrossPlatform.DataPrefix; } }

	/// <summary>Forgets all objects and saved state, then starts the game as the player does.</summary>
	public static void Fresh() {
		Engine.Reset();
		if (Directory.Exists(DataPrefix)) Directory.Delete(DataPrefix, true);
		PlayerPrefs.DeleteAll();
		Application.dataPath = Program.FindDataPath();
		Scenes.Register();
	}

	/// <summary>Arrives in a new graveyard as the title menu sends the player there: profile, graveyard, level 1.</summary>
	public static void Arrive() {
		Fresh();
		Profile.Create("ann");
		Profile.CreateGraveyard("hill");
		Profile.currentGraveyard = "hill";
		Application.LoadLevel(1);
		Engine.Step(3);
	}

	public static Square At(int x, int y) {
		return Grid.GetSquare(new IntVector2(x, y));
	}
}
