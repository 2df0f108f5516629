// Stand-in for the App42 cloud SDK: the score board service and its Game result, working on the
// local store (see Store.cs).
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace com.shephertz.app42.paas.sdk.csharp.game
{
	public class ScoreBoardService
	{
		internal ScoreBoardService()
		{
		}

		/// <summary>Kept for inspection only; the rankings do not filter on it.</summary>
		internal Query Query { get; private set; }

		public void SetQuery(string collectionName, Query query)
		{
			Query = query;
		}

		public Game SaveUserScore(string gameName, string userName, double score)
		{
			return new Game(new[] { Store.AddScore(gameName, userName, score) });
		}

		/// <summary>Each user's best score in the game, highest first, at most max of them.</summary>
		public Game GetTopNRankers(string gameName, int max)
		{
			return new Game(Store.BestScores(gameName, false, max));
		}

		/// <summary>As GetTopNRankers, over the store's "friends" ids alone; the token is not checked.</summary>
		public Game GetTopNRankersFromFacebook(string gameName, string accessToken, int max)
		{
			return new Game(Store.BestScores(gameName, true, max));
		}
	}

	public class Game
	{
		private readonly List<Score> scoreList = new List<Score>();

		internal Game(IEnumerable<Store.ScoreRow> rows)
		{
			foreach (Store.ScoreRow row in rows)
			{
				scoreList.Add(new Score(row.User, row.Value));
			}
		}

		public IList<Score> GetScoreList()
		{
			return scoreList;
		}

		public class Score
		{
			private readonly string userName;
			private readonly double value;

			internal Score(string userName, double value)
			{
				this.userName = userName;
				this.value = value;
			}

			public string GetUserName()
			{
				return userName;
			}

			public double GetValue()
			{
				return value;
			}
		}
	}
}
