/*
 * Plays the game level through the harness's swipe, collide, wait and click commands and checks
 * the ball, the arrow, the score and what is stored. A full throw is the constant Throw. Hits come
 * from the collide command, not from physics, so each case picks which stick is struck and when.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// 600 pixels straight up from (540, 1500); the 10-pixel swipe below must be ignored.
	/// </summary>
	const string Throw = "swipe cricketBall 540 1500 540 900";

	[Fact]
	public void AThrowScoresOnAHitComesBackAfterThreeSecondsAndAMissResetsTheScore()
	{
		using (Run run = new Run(1))
		{
			run.Frames(2);
			GameObject ball = GameObject.Find("cricketBall"), sticks = GameObject.FindGameObjectWithTag("stick");
			Vector3 start = ball.transform.position;
			run.Do(Throw);
			Assert.False(ball.rigidbody.isKinematic);
			Assert.True(ball.rigidbody.velocity.z > 0);
			Assert.False(GameObject.Find("arrow").renderer.enabled);
			// stick2 gives 2 and stick1 later adds 1 to make 3, so hits add up until a throw
			// misses.
			run.Do("collide cricketBall stick2");
			Assert.Equal(2, swipeandroid.tempGamescore);
			Assert.NotNull(GameObject.Find("Numberanimation(Clone)"));
			// 3.1 seconds passes the three-second return. After it the ball is kinematic at its
			// start, the arrow shows and the object tagged stick is a new one.
			run.Do("wait 3.1");
			Assert.True(ball.rigidbody.isKinematic);
			Assert.Equal(start, ball.transform.position);
			Assert.True(GameObject.Find("arrow").renderer.enabled);
			Assert.NotSame(sticks, GameObject.FindGameObjectWithTag("stick"));
			run.Do(Throw, "collide cricketBall stick1");
			Assert.Equal(3, swipeandroid.tempGamescore);
			// The middle throw has no collide, so it misses, and after its return the score is 0.
			run.Do("wait 3.1", Throw, "wait 3.1");
			Assert.Equal(0, swipeandroid.tempGamescore);
		}
	}

	[Fact]
	public void AShortSwipeIsIgnoredAndASecondHitInOneThrowScoresNothing()
	{
		using (Run run = new Run(1))
		{
			run.Do("frames 2", "swipe cricketBall 540 1500 540 1490");
			Assert.True(GameObject.Find("cricketBall").rigidbody.isKinematic);
			Assert.True(GameObject.Find("arrow").renderer.enabled);
			// The second collide in one throw leaves the score at stick2's 2.
			run.Do(Throw, "collide cricketBall stick2", "collide cricketBall stick1");
			Assert.Equal(2, swipeandroid.tempGamescore);
		}
	}

	[Fact]
	public void PauseFreezesTheCountdownPlayResumesItAndBackShowsTheAdAndLoadsTheMenu()
	{
		using (Run run = new Run(1))
		{
			run.Frames(2);
			run.Click("pauseBtn");
			run.Click("playBtn");
			GameObject ball = GameObject.Find("cricketBall"), arrow = GameObject.Find("arrow");
			Assert.True(ball.rigidbody.isKinematic);
			run.Do(Throw);
			// Pausing mid-flight sets timeScale to 0, and 100 frames later the arrow is still
			// hidden, so the return countdown has not run.
			run.Click("pauseBtn");
			Assert.Equal(0, Time.timeScale);
			run.Frames(100);
			Assert.False(arrow.renderer.enabled);
			run.Click("playBtn");
			Assert.Equal(1, Time.timeScale);
			Assert.False(ball.rigidbody.isKinematic);
			Assert.True(run.Until(() => arrow.renderer.enabled, 3.2f));
			run.Click("backBtn");
			Assert.Contains("[ads] interstitial shown", Engine.Log);
			Assert.Equal(0, Application.loadedLevel);
		}
	}

	[Fact]
	public void ANewBestIsStoredAndQueuedWhenSignedOut()
	{
		using (Run run = new Run(1))
		{
			run.Do("frames 2", Throw, "collide cricketBall stick2");
			Assert.Equal(2, PlayerPrefs.GetInt("GameScore"));
			// Signed out, the best goes to PlayerPrefs and is queued as "2_0".
			Assert.Equal("1", Settings.getManifest()["level"].ToString());
			Assert.Equal("2_0", Settings.getLocalPushScore());
		}
	}

	[Fact]
	public void ANewBestIsSentWithThePlayersStateWhenSignedIn()
	{
		// APP42_STORE with no value points the store at store.json in the run's folder, written as
		// {} first.
		using (Run run = new Run(0, "FB_USER_ID=1001", "FB_USER_NAME=Priya Sharma", "APP42_STORE"))
		{
			run.Write("store.json", "{}");
			run.Frames(2);
			run.Click("ButtonYes");
			Assert.True(run.Until(() => run.Store.Contains("Priya Sharma")));
			run.Do("tap playbtn", "frames 2", Throw, "collide cricketBall stick2");
			Assert.True(run.Until(() => run.Store.Contains("userState")));
			Assert.Contains("\"value\": 2", run.Store);
			Assert.Equal("", Settings.getLocalPushScore());
		}
	}

	[Fact]
	public void TheArrowTurnsByBandsAndStaysBetweenThem()
	{
		using (Run run = new Run(1))
		{
			anglerotate arrow = GameObject.Find("arrow").GetComponent<anglerotate>();
			float[] turns = { -7, -4, -1, 0, 1, 4, 7 };
			// Each turn must give the angle at the same index; the values are exact because the
			// stub keeps Euler angles as set.
			float[] angles = { 180, 120, 105, 90, 75, 60, 30 };
			for (int i = 0; i < turns.Length; i++)
			{
				arrow.arrowRotate(turns[i]);
				Assert.Equal(angles[i], arrow.transform.rotation.eulerAngles.z);
			}
			// -5.5 falls between the bands of -4 and -7, so the angle stays at the 30 left by the
			// turn of 7.
			arrow.arrowRotate(-5.5f);
			Assert.Equal(30, arrow.transform.rotation.eulerAngles.z);
		}
	}
}
