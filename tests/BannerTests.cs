/*
 * Checks the menu's news banner and the layout of the screens. Each banner case starts a run on
 * the menu with a location and writes three files under the folder that WWW reads: a geocode
 * answer, a feed answer and a photo. It then lets game time pass and reads the text meshes,
 * renderers and textures in the scene. The failure cases differ only in the geocode status or the
 * feed's success value handed to Banner.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BannerTests
{
	const string Comment = "Bowled the middle stump three times in a row at the nets today";

	/// <summary>A feed answer of one item with a photo; success is written as it stands (a JSON value).</summary>
	static string Feed(string success, string comment)
	{
		// The item is there whatever success says, so AFeedThatFailedLeavesTheBannerBlank tests
		// the flag and not an empty list.
		return "{\"success\":" + success + ",\"result\":[{\"comment\":\"" + comment
			+ "\",\"photo\":\"http://photos.test/wide.png\",\"like_count\":12,\"dislike_count\":3,\"first_name\":\"R\",\"last_name\":\"K\",\"cyvofenSmile\":false}]}";
	}

	static Run Banner(string geocodeStatus, string success, string comment = Comment, int photoWidth = 1100)
	{
		Run run = new Run(0, "UNITY_LOCATION=18.5,73.75");
		// WWW ignores the query, so this file answers the request whatever coordinates it carries.
		run.Write("www/maps.googleapis.com/maps/api/geocode/xml", "<GeocodeResponse><status>" + geocodeStatus + "</status><result>"
			+ "<address_component><long_name>Pune</long_name><type>locality</type></address_component>"
			+ "<address_component><long_name>India</long_name><type>country</type></address_component></result></GeocodeResponse>");
		run.Write("www/newsfeed.example/newsfeed/game", Feed(success, comment));
		run.Write("www/photos.test/wide.png", Run.Png(photoWidth, 40));
		run.Do("wait 1.5");
		return run;
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	/// <summary>
	/// Splitting on null separators splits on any whitespace, so line breaks fold into single
	/// spaces and the result compares with the comment as written.
	/// </summary>
	static string Words() { return string.Join(" ", (Text("Banner_Text1") + " " + Text("Banner_Text2")).Split((char[])null, StringSplitOptions.RemoveEmptyEntries)); }

	[Fact]
	public void TheFeedItemIsLaidOutWithTheCityTheWrappedCommentTheCountsAndTheScaledPhoto()
	{
		// With a comma separator, a latitude formatted in the current culture would read 18,5 and
		// fail the URL check. The old culture is restored in finally for later tests.
		CultureInfo culture = CultureInfo.CurrentCulture, decimalComma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		decimalComma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = decimalComma;
		try
		{
			using (Run run = Banner("OK", "true"))
			{
				Assert.EndsWith("&latitude=18.5&longitude=73.75", NewsFeedConnector.NewsFeedURL);
				Assert.Equal("Pune, India", NewsFeedConnector.CountryCode);
				// The renderer is off here; the failure cases below find it still on.
				Assert.False(GameObject.Find("NewsBanner").renderer.enabled);
				Assert.Contains("\n", Text("Banner_Text1") + " " + Text("Banner_Text2"));
				Assert.Equal(Comment, Words());
				Assert.Equal("12", Text("Banner_Like_Count"));
				Assert.Equal("3", Text("Banner_DisLike_Count"));
				Texture photo = GameObject.Find("Banner_Image").renderer.material.mainTexture;
				// 40 * 1024 / 1100 ≈ 37.2, so the photo keeps its ratio at width 1024 and height
				// 37.
				Assert.Equal(new[] { 1024, 37 }, new[] { photo.width, photo.height });
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ANewItemIsLaidOutOnceOverAPhotoHeldFromBefore()
	{
		// Starts with an empty comment and a 50-pixel photo, then swaps both files; the new item
		// must show at full width after the trip to the game and back.
		using (Run run = Banner("OK", "true", "", 50))
		{
			run.Write("www/newsfeed.example/newsfeed/game", Feed("true", Comment));
			run.Write("www/photos.test/wide.png", Run.Png(1100, 40));
			run.Click("ButtonNo");
			run.Do("tap playbtn", "frames 1");
			run.Click("backBtn");
			run.Do("wait 1.5");
			Assert.Equal(Comment, Words());
			Assert.Equal(1024, GameObject.Find("Banner_Image").renderer.material.mainTexture.width);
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
			// x: 10 / 1080 * 1920 ≈ 17.78, / 20.48 ≈ 0.868; y: 10 / 10.24 ≈ 0.977; both compared
			// to three decimals.
			Assert.Equal(10f / 1080 * 1920 / 20.48f, scale.x, 3);
			Assert.Equal(10f / 10.24f, scale.y, 3);
		}
	}
}
