using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>The rules the graveyard jobs rest on: A* paths, the grid's save format, grave scoring, reputation bands.</summary>
public class RulesTests {
	static Square At(int x, int y) { return Setup.At(x, y); }

	static List<Square> PathBetween(int x1, int y1, int x2, int y2, float modifier, out bool succeeded) {
		return Grid.GetPath(At(x1, y1), At(x2, y2), modifier, out succeeded).ToList();
	}

	[Fact]
	public void AStarCostsDiagonalsAvoidsBlockedSquaresGivesUpAtTheCutoffAndFollowsPathTiles() {
		Setup.Arrive();
		bool ok;
		// A diagonal (1.5) beats two straight steps (2): one diagonal and one straight step.
		List<Square> path = PathBetween(4, 4, 6, 5, 0, out ok);
		Assert.True(ok);
		Assert.Equal(2, path.Count);
		Assert.Equal(At(6, 5), path.Last());

		// A wall across x = 6 from y 2 to 8 is walked around, never through.
		for (int y = 2; y <= 8; y++) Grid.ReplaceSquare(new IntVector2(6, y), Grid.blockingType);
		path = PathBetween(4, 5, 8, 5, 0, out ok);
		Assert.True(ok);
		Assert.All(path, s => Assert.True(s.Passable));
		Assert.Contains(path, s => s.location.y == 9);

		// A goal walled in all round is never reached: the search stops at the cutoff.
		foreach (IntVector2 d in new[] { new IntVector2(-1, -1), new IntVector2(0, -1), new IntVector2(1, -1), new IntVector2(-1, 0),
			new IntVector2(1, 0), new IntVector2(-1, 1), new IntVector2(0, 1), new IntVector2(1, 1) })
			Grid.ReplaceSquare(new IntVector2(15, 15) + d, Grid.blockingType);
		path = PathBetween(4, 12, 15, 15, 0, out ok);
		Assert.False(ok);
		Assert.Empty(path);

		// Among equally long ways, a path modifier steers onto the path tiles.
		for (int x = 5; x <= 11; x++) At(x, 13).tileType = TileType.DirtPath;
		Assert.True(PathBetween(4, 12, 12, 14, 0, out ok).Count(s => s.tileType == TileType.DirtPath) < 7);
		Assert.Equal(7, PathBetween(4, 12, 12, 14, 0.5f, out ok).Count(s => s.tileType == TileType.DirtPath));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GridSavedAndReadBackRestoresSquareTypesTilesAndItemsWithTheirRotation() {
		Setup.Arrive();
		SquareItemType bench = Grid.squareItemTypes.First(t => t.name == "Bench");
		Grid.ReplaceSquare(new IntVector2(5, 5), Grid.blockingType);
		SquareItem placed = Grid.PlaceItem(new IntVector2(6, 6), bench);
		placed.transform.rotation = Quaternion.Euler(0, 90, 0);
		At(7, 7).tileType = TileType.CobblePath;

		StringWriter text = new StringWriter();
		using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment })) {
			Grid.SaveToXml(writer);
			writer.WriteElementString("after", "");
		}

		Grid.ReplaceSquare(new IntVector2(5, 5), Grid.normalType);
		Grid.DestroyItem(new IntVector2(6, 6));
		At(7, 7).tileType = TileType.None;
		Grid.PlaceItem(new IntVector2(8, 8), Grid.squareItemTypes.First(t => t.name == "Old Boot"));
		Engine.Step(1);

		using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString()), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment, IgnoreWhitespace = true })) {
			reader.MoveToContent();
			Grid.LoadFromXml(reader);
			Assert.Equal("after", reader.LocalName);
		}
		Engine.Step(1);
		Assert.Equal("Blocked", At(5, 5).FullName);
		Assert.False(At(5, 5).Passable);
		Assert.Equal("Bench", At(6, 6).item.type.name);
		Assert.Equal(90f, At(6, 6).item.transform.eulerAngles.y, 2);
		Assert.Equal(TileType.CobblePath, At(7, 7).tileType);
		Assert.Null(At(8, 8).item);
		Assert.Equal("Headstone Depot", At(9, 3).item.type.FullName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GraveScoreAddsLikesTakesDislikesRewardsPathsAndSpaceAndCutsForAZombie() {
		Setup.Arrive();
		SquareItemType roses = Grid.squareItemTypes.First(t => t.name == "Roses");
		SquareItemType bench = Grid.squareItemTypes.First(t => t.name == "Bench");
		Grave grave = Grave.Create(new Rect(10, 10, 1, 2));
		Job job = JobManager.GenerateSpecificJob(0, new[] { roses }, new[] { bench });
		DifficultyDef d = Difficulty.Get();
		int price = job.GetTypeDef().lowerPrice;
		int space = Mathf.Max(1, (int)(price * d.spaceBonus));
		// The ground around the grave counts square by square, and no grave nearby earns the space bonus.
		int ground = Grid.FlattenSquareArray(GridSelection.GetSquaresFromSelection(Grave.GetSurroundingSelection(grave))).Sum(s => s.type.Value);
		Assert.Equal(ground + space, Value.ScoreGrave(grave, job));

		Grid.PlaceItem(new IntVector2(11, 12), roses);
		int liked = roses.Value + Mathf.Max(1, (int)(price * d.likeBonus));
		Assert.Equal(ground + space + liked, Value.ScoreGrave(grave, job));

		Grid.PlaceItem(new IntVector2(9, 9), bench);
		int disliked = Mathf.Max(1, (int)(price * d.dislikeBonus));
		Assert.Equal(ground + space + liked - disliked, Value.ScoreGrave(grave, job));

		// A dirt path from the gate to the grave's surroundings, connected by the path tool.
		for (int y = 1; y <= 8; y++) At(11, y).tileType = TileType.DirtPath;
		((Path)Player.tools.GetTool("Path")).ConnectPaths();
		int path = Mathf.Max(1, (int)(price * d.pathBonus));
		int full = ground + space + liked - disliked + path;
		Assert.Equal(full, Value.ScoreGrave(grave, job));

		// Another grave within two squares takes the space bonus away; a zombie seen cuts a share.
		Grave neighbour = Grave.Create(new Rect(12, 10, 1, 2));
		Assert.Equal(full - space, Value.ScoreGrave(grave, job));
		job.sawZombie = true;
		int seen = full - space;
		Assert.Equal(seen - Mathf.Max(1, (int)(seen * d.sawZombiePercentage)), Value.ScoreGrave(grave, job));
		Assert.Equal(0, Value.ScoreGrave(grave, null));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ReputationStaysInItsLevelsBandUntilTheNextLevelIsBought() {
		Setup.Arrive();
		float band = 1f / JobManager.instance.jobTypeDef.Length;
		Job job = JobManager.GenerateSpecificJob(0, new SquareItemType[0], new SquareItemType[0]);
		// Failures never take reputation below the bought level.
		JobManager.UpdateReputation(job, false);
		Assert.Equal(0f, JobManager.instance.reputation);
		// Successes rise to the top of the band and stop there, ready to buy the next level.
		for (int i = 0; i < 100 && !JobManager.ReadyToBuyLevel(1); i++) JobManager.UpdateReputation(job, true);
		Assert.True(JobManager.ReadyToBuyLevel(1));
		JobManager.UpdateReputation(job, true);
		Assert.Equal(band, JobManager.instance.reputation, 5);
		Assert.True(JobManager.ReputationIsLocked());

		JobManager.IncreaseLevel();
		Assert.Equal(1, JobManager.GetLevel());
		Assert.False(JobManager.ReadyToBuyLevel(1));
		JobManager.UpdateReputation(job, false);
		Assert.Equal(band, JobManager.instance.reputation, 5);
		JobManager.UpdateReputation(job, true);
		Assert.True(JobManager.instance.reputation > band);
		Assert.Empty(Engine.Errors);
	}
}
