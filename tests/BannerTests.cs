using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BannerTests
{
	const string Comment = "Bowled the middle stump three times in a row at the nets today";

	static Run Banner(string geocodeStatus, string success)
	{
		Run run = new Run(0, "UNITY_LOCATION=18.5,73.75");
		run.Write("www/maps.googleapis.com/maps/api/geocode/xml", "<GeocodeResponse><status>" + geocodeStatus + "</status><result>"
			+ "<address_component><long_name>Pune</long_name><type>locality</type></address_component>"
			+ "<address_component><long_name>India</long_name><type>country</type></address_component></result></GeocodeResponse>");
		run.Write("www/newsfeed.example/newsfeed/game", "{\"success\":\"" + success + "\",\"result\":[{\"comment\":\"" + Comment
			+ "\",\"photo\":\"http://photos.test/wide.png\",\"like_count\":12,\"dislike_count\":3,\"first_name\":\"R\",\"last_name\":\"K\",\"cyvofenSmile\":false}]}");
		run.Write("www/photos.test/wide.png", Run.Png(1100, 40));
		run.Do("wait 1.5");
		return run;
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	[Fact]
	public void TheFeedItemIsLaidOutWithTheCityTheWrappedCommentTheCountsAndTheScaledPhoto()
	{
		using (Run run = Banner("OK", "true"))
		{
			Assert.Equal("Pune, India", NewsFeedConnector.CountryCode);
			Assert.False(GameObject.Find("NewsBanner").renderer.enabled);
			string text = Text("Banner_Text1") + " " + Text("Banner_Text2");
			Assert.Contains("\n", text);
			Assert.Equal(Comment, string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
			Assert.Equal("12", Text("Banner_Like_Count"));
			Assert.Equal("3", Text("Banner_DisLike_Count"));
			Texture photo = GameObject.Find("Banner_Image").renderer.material.mainTexture;
			Assert.Equal(new[] { 1024, 37 }, new[] { photo.width, photo.height });
		}
	}

	[Fact]
	public void AFailedGeocodeFetchesNoFeed()
	{
		using (Run run = Banner("ZERO_RESULTS", "true"))
		{
			Assert.Null(NewsFeedConnector.CountryCode);
			Assert.True(GameObject.Find("NewsBanner").renderer.enabled);
			Assert.Equal("", Text("Banner_Text2"));
		}
	}

	[Fact]
	public void AFeedThatFailedLeavesTheBannerBlank()
	{
		using (Run run = Banner("OK", "false"))
		{
			Assert.Equal("Pune, India", NewsFeedConnector.CountryCode);
			Assert.True(GameObject.Find("NewsBanner").renderer.enabled);
			Assert.Equal("", Text("Banner_Text2"));
		}
	}

	[Fact]
	public void WithAReachablePingHostTheGameAndLeaderboardLeaveRoomForAds()
	{
		foreach (bool reachable in new[] { true, false })
			using (Run run = new Run(0, reachable ? new[] { "UNITY_PING_HOST=127.0.0.1" } : new string[0]))
			{
				run.Do("wait 0.5");
				run.Click("ButtonNo");
				run.Do("tap playbtn", "frames 1");
				Assert.Equal(reachable ? 140 : 5, Engine.Drawn.First(d => d.text.StartsWith("Score")).rect.y);
				run.Click("backBtn");
				run.Do("frames 1", "tap LeaderboardBtn", "frames 1");
				Assert.Equal(reachable ? 155 : 100, Engine.Drawn.First(d => d.kind == "Box").rect.y);
			}
	}

	[Fact]
	public void TheBackgroundIsStretchedToTheCameraView()
	{
		using (Run run = new Run(0, "UNITY_SCREEN=1920x1080"))
		{
			run.Frames(1);
			Vector3 scale = GameObject.Find("Background").transform.localScale;
			Assert.Equal(10f / 1080 * 1920 / 20.48f, scale.x, 3);
			Assert.Equal(10f / 10.24f, scale.y, 3);
		}
	}
}
