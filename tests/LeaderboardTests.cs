using System.Linq;
using Xunit;

public class LeaderboardTests {
	[Fact]
	public void RecordedResultsComeBackSortedByDaysOrByCash() {
		Setup.Fresh();
		Leaderboards2.RecordScore("ann", "hill", 30, 500, 0);
		Leaderboards2.RecordScore("bob", "vale", 50, 100, 1);
		Leaderboards2.RecordScore("cy", "moor", 40, 900, 2);

		Assert.Equal(new[] { 50, 40, 30 }, Leaderboards2.GetListSortedBy("days", 10).Select(e => e.days));
		Assert.Equal(new[] { "bob", "ann" }, Leaderboards2.GetListSortedBy("cash", 2).Select(e => e.playerName));
		Assert.Equal(2, Leaderboards2.GetList().Single(e => e.graveyardName == "moor").difficulty);
	}
}
