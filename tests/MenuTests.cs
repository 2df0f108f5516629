/*
 * Drives the menu level with taps, clicks and key presses. It checks which level loads, the mute
 * setting and music, the sign-in prompt's Yes and No, the share post and the Android exit prompt.
 * Sign-in cases set FB_USER_ID, often with APP42_STORE, so what reaches the store file can be read
 * back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TapsLoadTheGameAndTheLeaderboardButNotWhileTheLoginPromptShows()
	{
		using (Run run = new Run(0))
		{
			run.Frames(2);
			Assert.Contains("ButtonYes", Run.Drawn("Texture"));
			// While the prompt is drawn the tap must leave level 0; after No the same tap loads
			// level 1.
			run.Do("tap playbtn");
			Assert.Equal(0, Application.loadedLevel);
			run.Click("ButtonNo");
			run.Do("tap playbtn");
			Assert.Equal(1, Application.loadedLevel);
		}
		using (Run run = new Run(0))
		{
			run.Frames(2);
			run.Click("ButtonNo");
			run.Do("tap LeaderboardBtn");
			Assert.Equal(2, Application.loadedLevel);
		}
	}

	[Fact]
	public void MuteFlipsTheSettingAndTheMusicInTheMenuAndInTheGame()
	{
		foreach (int level in new[] { 0, 1 })
			using (Run run = new Run(level))
			{
				run.Frames(2);
				// Music plays on the Main Camera in both levels. Clicking soundUnmutebtn mutes it
				// and soundMuteBtn brings it back.
				AudioSource music = GameObject.Find("Main Camera").audio;
				Assert.True(music.isPlaying);
				run.Click("soundUnmutebtn");
				Assert.True(Settings.getIsMute());
				Assert.False(music.isPlaying);
				run.Click("soundMuteBtn");
				Assert.False(Settings.getIsMute());
				Assert.True(music.isPlaying);
			}
	}

	[Fact]
	public void YesSignsInStoresTheProfileWithItsGeotagAndSendsTheBestScoreThatWaited()
	{
		using (Run run = new Run(0, "FB_USER_ID=1001", "FB_USER_NAME=Priya Sharma", "UNITY_LOCATION=12.5,77.25", "APP42_STORE"))
		{
			run.Write("store.json", "{}");
			PlayerPrefs.SetString("localPushScore", "7_0");
			// Waits until the location is read before Yes, so the stored profile can carry lat
			// 12.5.
			Assert.True(run.Until(() => NewsFeedConnector.Latitude != 0));
			run.Click("ButtonYes");
			// The queued "7_0" must go out as value 7 once signed in.
			Assert.True(run.Until(() => run.Store.Contains("Priya Sharma") && run.Store.Contains("\"value\": 7")));
			Assert.True(FB.IsLoggedIn);
			Assert.Equal("Priya Sharma", LeaderBoardConnector.FBUserName);
			Assert.Contains("\"lat\": 12.5", run.Store);
		}
	}

	[Fact]
	public void NoHidesTheLoginPrompt()
	{
		using (Run run = new Run(0, "FB_USER_ID=1001"))
		{
			run.Frames(2);
			run.Click("ButtonNo");
			run.Frames(1);
			Assert.DoesNotContain("ButtonYes", Run.Drawn("Texture"));
			// FB_USER_ID alone does not sign in; only Yes does.
			Assert.False(FB.IsLoggedIn);
		}
	}

	[Fact]
	public void ShareWhenSignedInPostsAndKeepsTheAnswerAndSignedOutPostsNothing()
	{
		using (Run run = new Run(0, "FB_USER_ID=1001"))
		{
			run.Frames(2);
			run.Click("ButtonYes");
			run.Do("frames 2", "tap fbshare", "frames 2");
			Assert.Contains(Engine.Log, l => l.StartsWith("[facebook] feed post by 1001"));
			// The replace lets either suffix, _1 or _2, match.
			Assert.Equal("Success Response:\n{\"id\":\"1001_1\"}", LeaderBoardConnector.lastResponse.Replace("_2", "_1"));
		}
		using (Run run = new Run(0, "FB_USER_ID=1001"))
		{
			run.Frames(2);
			run.Click("ButtonNo");
			run.Do("tap fbshare", "frames 2");
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[facebook] feed"));
			// Signed out, nothing is posted and lastResponse stays empty.
			Assert.Equal("", LeaderBoardConnector.lastResponse);
		}
	}

	[Fact]
	public void AfterTheGameTheMenuAnswersATapOnceAndItsToggleStaysInTheMenu()
	{
		using (Run run = new Run(0, "FB_USER_ID=1001"))
		{
			run.Frames(2);
			run.Click("ButtonYes");
			run.Do("frames 2", "tap playbtn", "frames 2");
			// In the game only one sound button is drawn. Back in the menu, one tap on fbshare
			// must post exactly once.
			Assert.Single(Run.Drawn("Texture"), "soundUnmutebtn");
			run.Click("backBtn");
			run.Do("frames 2", "tap fbshare", "frames 2");
			Assert.Single(Engine.Log, l => l.StartsWith("[facebook] feed post"));
		}
	}

	[Fact]
	public void BackOnAndroidAsksBeforeQuittingAndEscapeElsewhereQuits()
	{
		using (Run run = new Run(0, "UNITY_PLATFORM=Android"))
		{
			run.Do("frames 2", "key Escape");
			Assert.Contains(Run.Drawn("Label"), t => t.Contains("You want to exit?"));
			run.Click("ButtonNo");
			run.Frames(1);
			Assert.DoesNotContain(Run.Drawn("Label"), t => t.Contains("exit"));
			Assert.False(Engine.QuitRequested);
			run.Do("key Escape");
			run.Click("ButtonYes");
			Assert.True(Engine.QuitRequested);
		}
		// The harness clears UNITY_PLATFORM, and with it unset Escape quits without a prompt.
		using (Run run = new Run(0))
		{
			run.Do("frames 2", "key Escape");
			Assert.True(Engine.QuitRequested);
		}
	}
}
