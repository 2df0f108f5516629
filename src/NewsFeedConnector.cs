/*
 * Fetches one news-feed entry for the device's location and lays it out on a banner built from
 * child objects. Start caches the children, registers this instance with LeaderBoardConnector,
 * builds the feed URL and starts a location lookup. The lookup reverse-geocodes the coordinates to
 * a place name, rebuilds the URL and calls Init. Init requests the feed, and its response fills
 * static fields and starts an image download. Update lays out the banner once both a comment and
 * an image are present. Because the feed data is static, it outlives the component and is shared
 * by every instance.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MiniJSON;

public class NewsFeedConnector : MonoBehaviour
{
	
	#region Constants
	
	private const string const_NewsFeedURL = "http://newsfeed.example/newsfeed/game?user_name=sample_user&auth_key=YOUR_AUTH_KEY";
	
	#endregion
	
	#region Fields
	
	//BannerViewObject//
	private GameObject imageObject;
	/// <summary>
	/// Each child is found by name in Start. A failed lookup leaves that field and all the later
	/// ones null.
	/// </summary>
	private GameObject text1Object;
	private GameObject text2Object;
	private GameObject likeIconObject;
	private GameObject dislikeIconObject;
	private GameObject likeCountObject;
	private GameObject dislikeCountObject;
	private GameObject cyvofenSmileIconObject;
	
	/// <summary>
	/// isLoaded is set after a layout and stops Start from repeating the location lookup.
	/// isDisplayed stops Update from laying out on every frame. getGeographicalCoordinates clears
	/// both.
	/// </summary>
	private bool isLoaded;
	private bool isDisplayed;
	
	public static string NewsFeedURL = string.Empty;
	public static float Latitude = 0;
	public static float Longitude = 0;
	
	/// <summary>
	/// Filled by WaitForRequest from the first feed result. The banner shows only when both comment
	/// and image are present.
	/// </summary>
	private static Dictionary<string, object> NewsFeedResult = null;
	private static int disLikeCount = 0;
	private static int likeCount = 0;
	private static string comment = string.Empty;
	private static string firstName = string.Empty;
	private static string lastName = string.Empty;
	private static string imageURL = string.Empty;
	private static bool isCyvofenSmile = false;
	private static Texture2D image = null;
	
	/// <summary>
	/// Set to "City, Country" or "Country" by the location coroutine. Start resets it to null
	/// before each lookup.
	/// </summary>
	public static string CountryCode = string.Empty;
	
	#endregion
	
	#region Init
	
	void Start()
	{
		LeaderBoardConnector.newsFeedConnector = this;
		/* Fetch Objects*/
		try
		{
			// FindChild returns null for a missing name, so .gameObject throws here and the empty
			// catch leaves this field and the later ones unset.
			imageObject = gameObject.transform.FindChild("Banner_Image").gameObject;
			text1Object = gameObject.transform.FindChild("Banner_Text1").gameObject;
			text2Object = gameObject.transform.FindChild("Banner_Text2").gameObject;
			likeIconObject = gameObject.transform.FindChild("Banner_Like_Icon").gameObject;
			likeCountObject = gameObject.transform.FindChild("Banner_Like_Count").gameObject;
			dislikeIconObject = gameObject.transform.FindChild("Banner_DisLike_Icon").gameObject;
			dislikeCountObject = gameObject.transform.FindChild("Banner_DisLike_Count").gameObject;
			cyvofenSmileIconObject = gameObject.transform.FindChild("Banner_CyvofenSmile").gameObject;
		}
		catch { }


	// If a comment and an image survive from an earlier load, this lays them out at once. That
	// sets isLoaded and skips the lookup below. Otherwise only the placeholder renderer is shown.
	SetDisplayState ();
		FormNewsFeedURL();
		// If the lookup fails or finds no country, this stays null.
		CountryCode = null;
		if(!this.isLoaded)
		{
			getGeographicalCoordinates ();
		}
	}
	#endregion
	
	#region Update for texture2d Display Implementation
	
	void Update()
	{
                     
                     // The comment and image arrive from separate coroutines; layout runs on the
                     // first frame both are present, and again when a new image arrives.
                     if(!this.isDisplayed && !string.IsNullOrEmpty(comment) && image != null)
		{
			SetDisplayState ();
		}
	}
	
	#endregion
	
	#region Set Display State
	
	private void SetDisplayState()
	{
		
		if ((imageObject != null))
		{
			// When the banner is blank, its own renderer stays on as a placeholder and every child
			// renderer is turned off.
			bool isBlank = image == null || string.IsNullOrEmpty (comment);

						renderer.enabled = isBlank;
						imageObject.renderer.enabled = cyvofenSmileIconObject.renderer.enabled = dislikeCountObject.renderer.enabled = dislikeIconObject.renderer.enabled = likeCountObject.renderer.enabled = likeIconObject.renderer.enabled = text2Object.renderer.enabled = text1Object.renderer.enabled = !isBlank;               
				
			if (!isBlank)
			{
				var yPosY = 0.01f;
				var imageAreaRatio_width = 1.6f;
				
				// The banner's z scale minus the 0.16 reserved strip, divided by its x scale. For
				// example, scale z 2 and x 1 give 1.84, so the tall-image threshold below is 0.92.
				var maxWidth = System.Math.Abs ((transform.localScale.z - (imageAreaRatio_width / 10f)) / transform.localScale.x);
				var imageAreaRatio_height = 1f;
				
				var resizeAreaWidth = 1f;
				imageObject.renderer.material.mainTexture = image;
				// Height over width of the image, so a 200x100 image gives 0.5. The second ratio
				// clamps that value to 1..2 and halves it, which puts it in 0.5..1.
				var imgWidthHeightRatio = System.Math.Abs ((float)image.height / (float)image.width);
				
				var imgWidthHeightRatio2 = (System.Math.Max (1, System.Math.Min (imgWidthHeightRatio, 2f)) / 2f);
				
				int cntIter = 0;
				
				// Runs at most two passes. A tall image fixes the z extent and derives x from it;
				// any other image fixes x and derives z. The second pass runs only while both
				// extents are still large, and it forces the fixed extent to 0.5. Example with
				// ratio 0.5: the first pass gives x 1 and z 0.5, and the second gives x 0.5 and z
				// 0.25.
				do
				{
					if (imgWidthHeightRatio > (maxWidth / 2f))
					{
						resizeAreaWidth = imgWidthHeightRatio2 - (imageAreaRatio_width / 10f);
						if (cntIter > 0)
						{
							resizeAreaWidth = 0.5f;
						}
						
						imageAreaRatio_height = resizeAreaWidth / imgWidthHeightRatio;
					}
					else
					{
						imageAreaRatio_height = imgWidthHeightRatio2 * 2;
						
						if (cntIter > 0)
						{
							imageAreaRatio_height = 0.5f;
						}
						
						resizeAreaWidth = imageAreaRatio_height * imgWidthHeightRatio;
					}
					
					cntIter++;
				}
				while((imageAreaRatio_height > 0.5f) && (resizeAreaWidth > (0.5f - (imageAreaRatio_width / 20f))) && (cntIter < 2));
				
				// For a mesh 10 units across, this puts the image's edge at x = 5 and its near z
				// edge at -5 plus the 1.6 strip.
				imageObject.transform.localScale = new Vector3 (imageAreaRatio_height, 1, resizeAreaWidth);
				imageObject.transform.localPosition = new Vector3 ((5 - (imageAreaRatio_height * 5)), yPosY, ((-5) + (resizeAreaWidth * 5) + imageAreaRatio_width));
				
				var pre_textMesh1 = text1Object.GetComponent<TextMesh> ();
				var pre_textMesh2 = text2Object.GetComponent<TextMesh> ();
				// The comment is wrapped into the text meshes anew on every layout.
				pre_textMesh1.text = pre_textMesh2.text = string.Empty;
				
				var predefined_guiStyle = new GUIStyle ();
				predefined_guiStyle.fontSize = pre_textMesh2.fontSize = pre_textMesh1.fontSize;
				predefined_guiStyle.font = pre_textMesh2.font = pre_textMesh1.font;
				predefined_guiStyle.fontStyle = pre_textMesh2.fontStyle = pre_textMesh1.fontStyle;
				
				
				var offsetDis = 0.1f;
				// text2 goes past the image's far z edge with a 0.1 gap. text1 goes beside the
				// image on x, starting at the reserved strip.
				text2Object.transform.localPosition = new Vector3 ((5), yPosY, imageObject.transform.localPosition.z + (resizeAreaWidth * 5) + offsetDis);
				text1Object.transform.localPosition = new Vector3 ((imageObject.transform.localPosition.x - (imageAreaRatio_height * 5) - offsetDis), yPosY, ((-5) + imageAreaRatio_width));
				
				
				var strCmnt = comment;
				var newsfeedWidth = 17f;
				// World-size wrap boxes, scaled by the 17-unit banner width. text1's box is the x
				// space left by the image by the image's z extent. text2's box is the full width
				// by the z space after the image and the strip. With x 0.5 and z 0.25 they are 8.5
				// by 4.25 and 17 by 10.03.
				var img_width_img2 = (1 - imageAreaRatio_height) * newsfeedWidth;
				var img_height_img2 = resizeAreaWidth * newsfeedWidth;
				var img_width_img1 = 1 * newsfeedWidth;
				var img_height_img1 = (1 - resizeAreaWidth - imageAreaRatio_width / 10f) * newsfeedWidth;
				var txtMsh = pre_textMesh1;
				var vector2 = new Vector2 (img_width_img2, img_height_img2);
				int i = 1;
				bool isLimited = false;
				
				// An image wider than 0.65 of x leaves too little room beside it, so wrapping
				// starts in text2's box.
				if (imageAreaRatio_height > 0.65f)
				{
					i = 2;
					txtMsh = pre_textMesh2;
					vector2 = new Vector2 (img_width_img1, img_height_img1);
				}
				
				// Above 0.74, the text never spills into text2, and wrapping ends when text1's box
				// is full.
				if (resizeAreaWidth > 0.9f - (imageAreaRatio_width / 10f))
				{
					isLimited = true;
				}
				
				var spltCmnt = comment.Split (new char[] { ' ' });
				
				// Wraps by measuring the rendered text. Each word is appended, and it moves to a
				// new line if the width exceeds the box. If the height then exceeds the box, the
				// word is removed and either carried into text2 or wrapping stops. j only advances
				// when a word is placed or carried.
				for (int j = 0; j < spltCmnt.Length;)
				{
					try
					{
						bool isBreak = false;
						var strWrd = spltCmnt [j];
						
						var strStrt = txtMsh.text;
						var strEnd = string.Empty;
						
						if (strStrt.Length > 0)
						{
							// No space is added after a line break, so a wrapped line does not
							// begin with one.
							if (strStrt [strStrt.Length - 1] != ' ' && strStrt [strStrt.Length - 1] != '\r' && strStrt [strStrt.Length - 1] != '\n')
							{
								strEnd = " ";
							}
						}
						
						txtMsh.text = strStrt + strEnd + strWrd;
						
						if (txtMsh.renderer.bounds.size.x > vector2.x)
						{
							txtMsh.text = strStrt + System.Environment.NewLine + strWrd;
						}
						
						if (txtMsh.renderer.bounds.size.y > vector2.y)
						{
							if (i == 1)
							{
								txtMsh.text = strStrt;
								if (!isLimited)
								{
									strStrt = strWrd.ToString ();
									txtMsh = pre_textMesh2;
									vector2 = new Vector2 (img_width_img1, img_height_img1);
									i = 2;
									
									j++;
								}
								else
								{
									isBreak = true;
								}
							}
							else if (i == 2)
							{
								isBreak = true;
							}
						}
						else
						{
							strStrt = txtMsh.text;
							j++;
						}
						
						txtMsh.text = strStrt;
						
						if (isBreak)
						{
							break;
						}
					}
					catch
					{
						
						// Any exception while measuring ends the wrapping and keeps the text
						// already placed.
						break;
					}
				}
				
				
				// Sets text1's world y to text2's y plus text1's rendered height divided by 0.85
				// (17 / 20). A height of 1.7 raises it by 2.
				if (!string.IsNullOrEmpty (pre_textMesh1.text) && !string.IsNullOrEmpty (pre_textMesh2.text))
				{
					var textRaise = pre_textMesh1.renderer.bounds.size.y / (newsfeedWidth / 20f);
					text1Object.transform.position = new Vector3 (text1Object.transform.position.x, text2Object.transform.position.y + textRaise, text1Object.transform.position.z);
				}
				
				cyvofenSmileIconObject.renderer.enabled = isCyvofenSmile;
				likeCountObject.GetComponent<TextMesh> ().text = likeCount.ToString ();
				dislikeCountObject.GetComponent<TextMesh> ().text = disLikeCount.ToString ();
				
				// Marking both flags stops Update from laying out again until
				// getGeographicalCoordinates clears them, or a new image clears isDisplayed.
				this.isDisplayed = true;
                                this.isLoaded = true;
			}
		}
	}
	
	#endregion
	
	#region Fetch Geographical Location
	
	public void getGeographicalCoordinates()
	{
		// Clearing the flags lets Update lay out held data again, even when location is off and no
		// fetch follows.
		this.isDisplayed = false;
		this.isLoaded = false;
		// If the user has disabled location, nothing is fetched and the banner keeps any static
		// data it already has.
		if (Input.location.isEnabledByUser)
		{
			StartCoroutine (getGeographicalCoordinatesCoroutine ());
		}
	}
	
	IEnumerator getGeographicalCoordinatesCoroutine()
	{
		Input.location.Start ();
		// Polls once a second for up to 20 seconds while the service initialises. A timeout or a
		// Failed status ends the coroutine without fetching the feed.
		int maximumWait = 20;

		while (Input.location.status == LocationServiceStatus.Initializing && maximumWait > 0)
		{
			yield return new WaitForSeconds (1);
			maximumWait--;
		}
		
		if (maximumWait < 1 || Input.location.status == LocationServiceStatus.Failed)
		{
			Input.location.Stop ();
			yield break;
		}
		Input.location.Stop ();
		
		Latitude = Input.location.lastData.latitude;
		Longitude = Input.location.lastData.longitude;
		// Reverse-geocodes the coordinates. Any request error ends the coroutine, so the feed is
		// not fetched.
		WWW www = new WWW ("https://maps.googleapis.com/maps/api/geocode/xml?latlng=" + Latitude.ToString (CultureInfo.InvariantCulture) + "," + Longitude.ToString (CultureInfo.InvariantCulture) + "&sensor=true");
		yield return www;
		
		if (www.error != null)
		{
			yield break;
		}
		XmlDocument reverseGeocodeResult = new XmlDocument ();
		// With a null resolver, LoadXml does not fetch external DTDs or entities.
		reverseGeocodeResult.XmlResolver = null;
		reverseGeocodeResult.LoadXml (www.text);
		// Any status other than OK ends the coroutine, leaving CountryCode null and the feed
		// unfetched.
		if (reverseGeocodeResult.GetElementsByTagName ("status").Item (0).ChildNodes.Item (0).Value != "OK")
		{
			yield break;
		}
		
		XmlNodeList addressComponents = reverseGeocodeResult.SelectNodes ("//address_component");
		
		string country = string.Empty, city = string.Empty;
		
		// A component typed locality sets the city and one typed country sets the country, with
		// later matches overwriting earlier ones. A component carrying both types counts as the
		// city.
		foreach (XmlNode addressComponent in addressComponents)
		{
			bool isLocality = false;
			bool isCountry = false;
			
			XmlNodeList addCompTypes = addressComponent.SelectNodes ("./type");
			
			foreach (XmlNode addCompType in addCompTypes)
			{
				string type = addCompType.InnerText.Trim ().ToLower ();
				if (type == "locality")
				{
					isLocality = true;
				}
				else if (type == "country")
				{
					isCountry = true;
				}
			}
			
			XmlNode longNameNode = addressComponent.SelectNodes ("./long_name") [0];
			
			if (isLocality)
			{
				city = longNameNode.InnerText;
			}
			else if (isCountry)
			{
				country = longNameNode.InnerText;
			}
		}
		
		// Locality "A" with country "B" gives "A, B"; no locality gives "B"; no country leaves
		// CountryCode null.
		if (!string.IsNullOrEmpty (country))
		{
			CountryCode = (string.IsNullOrEmpty (city) ? string.Empty : city + ", ") + country;
		}
		
		// The URL is rebuilt with the new coordinates before Init requests the feed.
		FormNewsFeedURL();
		Init();
	}
	
	public void FormNewsFeedURL()
	{	
		// Coordinates are written in the invariant culture, with a point whatever the device's
		// number format.
		NewsFeedURL = NewsFeedConnector.const_NewsFeedURL + "&latitude=" + Latitude.ToString (CultureInfo.InvariantCulture) + "&longitude=" + Longitude.ToString (CultureInfo.InvariantCulture);
		
	}
	#endregion
	
	#region Connect Service
	
	public void Init ()
	{
		// Clears the cache of downloaded asset bundles before each feed request.
		Caching.CleanCache ();
		GET (NewsFeedURL);
	}
	
	/// <summary>
	/// Returns the request at once. The response is handled by the WaitForRequest coroutine, not by
	/// the caller.
	/// </summary>
	public WWW GET (string url)
	{
		WWW www = new WWW (url);
		StartCoroutine (WaitForRequest (www));
		return www;
	}
	
	private IEnumerator WaitForRequest (WWW www)
	{
		
		
		yield return www;
		
		// check for errors 
		if (www.error == null)
		{
			try
			{
				// Only the first item of the result list is used. A missing key, a non-numeric
				// count or a reply that is not an object throws into the catch. Fields assigned
				// before the failure keep their new values; the rest keep the old ones.
				Dictionary<string, object> NewsFeedJSON = Json.Deserialize (www.text) as Dictionary<string, object>;
				
				bool isSuccess = false;
				
				if (NewsFeedJSON.ContainsKey ("success"))
				{
					// The value is compared as text, so both a JSON true and the string "True"
					// pass.
					isSuccess = NewsFeedJSON ["success"].ToString ().ToLower () == "true";
				}
				
				if (isSuccess && NewsFeedJSON.ContainsKey ("result"))
				{
					List<object> newsFeedResults = NewsFeedJSON ["result"] as List<object>;
					if (newsFeedResults.Count > 0)
					{
						NewsFeedResult = newsFeedResults [0] as Dictionary<string, object>;
						
						disLikeCount = int.Parse (Convert.ToString (NewsFeedResult ["dislike_count"]));
						likeCount = int.Parse (Convert.ToString (NewsFeedResult ["like_count"]));
						comment = Convert.ToString (NewsFeedResult ["comment"]);
						firstName = Convert.ToString (NewsFeedResult ["first_name"]);
						lastName = Convert.ToString (NewsFeedResult ["last_name"]);
						imageURL = Convert.ToString (NewsFeedResult ["photo"]);
						isCyvofenSmile = Convert.ToString (NewsFeedResult ["cyvofenSmile"]).ToLower () == "true";
						
						// Without a photo URL no image loads, and Update lays out the new comment
						// with any earlier image.
						if (!string.IsNullOrEmpty (imageURL))
						{
							StartCoroutine (loadImage (imageURL));
						}
					}
				}
			}
			catch { }
		}
		else
		{
			Debug.Log ("WWW Error: " + www.error); 
		}
	}
	
	private IEnumerator loadImage (string url)
	{
		// Start a download of the given URL
		WWW www = new WWW (url);
		
		// Wait for download to complete
		yield return www;

		// assign texture 
		if (www.error != null)
		{
				Debug.LogError (www.error);
		}
		else
		{
			try
			{
				// The texture held from an earlier fetch is released for the new one.
				if (image != null)
				{
					Destroy (image);
				}
				image = www.texture;
				// Caps each side at 1024 and keeps the aspect ratio. 2048x1536 becomes 1024x768,
				// and 1000x3000 becomes 341x1024.
				int widthToUse = image.width;
				int heightToUse = image.height;
				
				var imgProp = ((float)image.width) / ((float)image.height);
				
				bool isResizeReq = false;
				
				var maxW = 1024;
				var maxH = 1024;
				if (widthToUse > maxW)
				{
					widthToUse = maxW;
					heightToUse = (int)(widthToUse / imgProp);
					isResizeReq = true;
				}
				if (heightToUse > maxH)
				{
					heightToUse = maxH;
					widthToUse = (int)(heightToUse * imgProp);
					isResizeReq = true;
				}
				
				
				if (isResizeReq)
				{
					// The full-size download is destroyed once the scaled copy exists.
					Texture2D download = image;
					image = ScaleTexture (image, widthToUse, heightToUse);
					Destroy (download);
				}
				
				// A new image is laid out again, even when Update showed the comment with an earlier one.
				this.isDisplayed = false;
			}
			catch { }
		}
	}
	
	
	
	private Texture2D ScaleTexture (Texture2D source, int targetWidth, int targetHeight)
	{
		// Builds a mipmapped texture of the target size. Each pixel samples the source bilinearly
		// at its normalised coordinate, in GetPixels row order. Apply then uploads the texture and
		// rebuilds the mips.
		Texture2D result = new Texture2D (targetWidth, targetHeight, source.format, true);
		Color[] rpixels = result.GetPixels (0);
		float incX = (1.0f / ((float)targetWidth));
		float incY = (1.0f / ((float)targetHeight));
		for (int px = 0; px < rpixels.Length; px++)
		{
			rpixels [px] = source.GetPixelBilinear (incX * ((float)px % targetWidth), incY * Mathf.Floor (px / targetWidth));
		}
		result.SetPixels (rpixels, 0);
		result.Apply ();
		return result;
	}
	
	#endregion
}
