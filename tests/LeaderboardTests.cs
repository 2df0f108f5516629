/*
 * Checks the leaderboard screen and the connector behind it. Most cases build a store file of
 * players with Run.Players, then read the labels drawn each frame. One case calls
 * LeaderBoardConnector's state choice directly. Rows keeps only non-empty labels, three per
 * player: rank, name, score.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderboardTests
{
	static string[] Rows() { return Run.Drawn("Label").Where(t => t != "").ToArray(); }

	[Fact]
	public void TheTabsListThePlayersWithRankNameAndScoreAndCloseAndBackReturnToTheMenu()
	{
		using (Run run = new Run(0, "FB_USER_ID=1001", "FB_USER_NAME=Priya", "UNITY_PLATFORM=Android", "APP42_STORE"))
		{
			// Only 1003 is a friend. Only 1003 gets a picture, an 8 by 8 PNG, so the other picture
			// requests find no file.
			run.Players(new[] { "1003" }, ("1002", "Asha", 340), ("1003", "Ben", 260), ("1004", "Chloe", 410));
			run.Write("www/pics.test/1003", Run.Png(8, 8));
			run.Frames(2);
			run.Click("ButtonYes");
			run.Do("frames 5", "tap playbtn", "frames 2", "swipe cricketBall 540 1500 540 900", "collide cricketBall stick2");
			run.Click("backBtn");
			run.Do("frames 5", "tap LeaderboardBtn");
			// Four players of three labels each: the three stored players by score, then Priya
			// with the 2 just scored.
			Assert.True(run.Until(() => Rows().Length == 12));
			Assert.Equal(new[] { "1", "Chloe", "410", "2", "Asha", "340", "3", "Ben", "260", "4", "Priya", "2" }, Rows());
			run.Do("frames 30");
			run.Click("FRIENDS");
			run.Frames(1);
			// The friends tab keeps only Ben, ranked 1.
			Assert.Equal(new[] { "1", "Ben", "260" }, Rows());
			Assert.Contains("(8x8)", Run.Drawn("Texture"));
			run.Click("CloseTexture");
			Assert.Equal(0, Application.loadedLevel);
			run.Do("frames 2", "tap LeaderboardBtn", "frames 2", "key Escape");
			Assert.Equal(0, Application.loadedLevel);
		}
	}

	[Fact]
	public void ADragAtTheFootOfTheListScrollsIt()
	{
		using (Run run = new Run(0, "APP42_STORE"))
		{
			// Ten players, ids 101 to 109 and 1010, scoring 10 to 100, give 30 labels.
			run.Players(new string[0], Enumerable.Range(1, 10).Select(i => ("10" + i, "P" + i, i * 10)).ToArray());
			run.Frames(2);
			run.Click("ButtonNo");
			run.Do("tap LeaderboardBtn");
			Assert.True(run.Until(() => Rows().Length == 30));
			float top = Engine.Drawn.First(d => d.text == "1").rect.y;
			// The drag starts near the foot of the screen, and the rank-1 label must move up.
			run.Do("drag 990 1850 -40", "frames 5");
			Assert.True(Engine.Drawn.First(d => d.text == "1").rect.y < top);
		}
	}

	[Fact]
	public void AnEmptyAnswerKeepsTheRowsThereWere()
	{
		using (Run run = new Run(0))
		{
			// The harness made this list anew, so this row is its only one. The run has no store
			// setting, and after the fetch reports success the row must still be alone.
			LeaderBoardConnector.GlobalLeaderBoardResult_Easy.Add(new List<object> { "1002", "Asha", "", "340" });
			Assert.True(run.Until(() => Engine.Log.Contains("LeaderBoard Success")));
			Assert.Equal("Asha", LeaderBoardConnector.GlobalLeaderBoardResult_Easy.Single()[1]);
		}
	}

	[Fact]
	public void TheMissedScoresSendTheirBestOrRefreshOnlyTheFriendsBoard()
	{
		using (Run run = new Run(0, "FB_USER_ID=1001", "APP42_STORE"))
		{
			run.Write("store.json", "{}");
			// Of three queued entries, only the best, 300, may reach the store.
			PlayerPrefs.SetString("localPushScore", "120_1,300_2,90");
			run.Frames(2);
			run.Click("ButtonYes");
			Assert.True(run.Until(() => run.Store.Contains("\"value\"")));
			Assert.Contains("\"value\": 300", run.Store);
			Assert.DoesNotContain("\"value\": 120", run.Store);
		}
		using (Run run = new Run(0, "FB_USER_ID=1001"))
		{
			// Entries without a number: no score line is logged and the friends board still
			// refreshes.
			PlayerPrefs.SetString("localPushScore", "x_1,,_2");
			run.Frames(2);
			run.Click("ButtonYes");
			Assert.True(run.Until(() => Engine.Log.Contains("Friends LeaderBoard Success")));
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("score--->"));
		}
	}

	[Fact]
	public void TheLatestStateIsTheOneWithTheHigherLevel()
	{
		Dictionary<string, object> one = new Dictionary<string, object> { { "level", 1 } }, two = new Dictionary<string, object> { { "level", 2 } },
			alsoTwo = new Dictionary<string, object> { { "level", "2" } }, odd = new Dictionary<string, object> { { "level", "two" } };
		// The higher level wins. At equal levels, 2 and "2", the second argument is returned. A
		// null side gives the other, and a level that is not a number gives null.
		Assert.Same(two, LeaderBoardConnector.GetLatestState(two, one));
		Assert.Same(alsoTwo, LeaderBoardConnector.GetLatestState(two, alsoTwo));
		Assert.Same(one, LeaderBoardConnector.GetLatestState(null, one));
		Assert.Same(one, LeaderBoardConnector.GetLatestState(one, null));
		Assert.Null(LeaderBoardConnector.GetLatestState(odd, one));
	}
}
