/*
 * Tests the saved manifest: the stored level only rises, each level keeps its best rating, the
 * third argument sets the stars, non-JSON text reads as null and negative difficulty becomes zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// <summary>
	/// Reads the nested entry keyed "level" plus the number and returns its levelRating as text.
	/// </summary>
	static string Rating(int level) { return ((Dictionary<string, object>)Settings.getManifest()["level" + level])["levelRating"].ToString(); }

	[Fact]
	public void TheLevelOnlyRisesTheRatingKeepsItsBestAndLivesLostGiveTheStars()
	{
		using (new Run(0))
		{
			Settings.setManifest(3, 10, 0, 0);
			Settings.setManifest(2, 10, 1, 0);
			Assert.Equal("3", Settings.getManifest()["level"].ToString());
			Assert.Equal(new[] { "3", "2" }, new[] { Rating(3), Rating(2) });
			// Three lost would rate lower, so the stored 2 stays.
			Settings.setManifest(2, 10, 3, 0);
			Assert.Equal("2", Rating(2));
			Settings.setManifest(2, 10, 0, 0);
			Assert.Equal("3", Rating(2));
			// Following 0→3 and 1→2, two lost gives 1.
			Settings.setManifest(4, 10, 2, 0);
			Assert.Equal(new[] { "4", "1" }, new[] { Settings.getManifest()["level"].ToString(), Rating(4) });
		}
	}

	[Fact]
	public void AManifestThatIsNotJsonReadsAsNoneAndANegativeDifficultyAsZero()
	{
		using (new Run(0))
		{
			PlayerPrefs.SetString("manifest", "level 3");
			Assert.Null(Settings.getManifest());
			Settings.setDifficulty(-2);
			Assert.Equal(0, Settings.getDifficulty());
		}
	}
}
