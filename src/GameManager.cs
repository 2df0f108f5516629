/*
 * Keeps one persistent game controller that stores the best score in PlayerPrefs, decides whether
 * ads show from a timed ping, and draws two modal popups on the first scene. Start sets defaults,
 * hands its object to LeaderBoardConnector, lays out the popup rectangles once, then loads the
 * saved score. OnGUI reuses those rectangles for a Facebook login prompt and an exit prompt, and
 * the exit prompt suppresses the login one. Update raises the exit prompt on Android's Escape key
 * and quits on other platforms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	
	
	/// <summary>
	/// Set by the first instance to wake; any later copy removes itself in Awake.
	/// </summary>
	public static GameManager Instance;


	/// <summary>
	/// True while the Facebook prompt is on screen; cleared by its No button or once a login
	/// exists.
	/// </summary>
	public static bool facebookLoginChk = false;
	public static int gamescore=0;


	private static GUIHelper guiHelper;

	public GUIStyle ui3xBoxStyle;
    public GUIStyle uiBlockerStyle;
    public GUIStyle uiButtonStyle;
    public GUIStyle uiMediumPlainLabelStyle;
	public Texture ButtonYes, ButtonNo;

	/// <summary>
	/// Computed once in Start; OnGUI draws both popups into these same rectangles, so the two
	/// prompts share one layout.
	/// </summary>
	private static Rect rectPopupGroup, rectPopupBox, rectPopupContent, rectPopupClose, rectPopupHeading,
                  rectPopupButton_1_1, rectPopupButton_1_2;
	
	/// <summary>
	/// Set only by Update on Android; while true it hides the Facebook prompt.
	/// </summary>
	bool _showExitPrompt =false;


	void Awake (){
		StartCoroutine(CheckConnectionToMasterServer());
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(this);
		}

	}
	/// <summary>
	/// Polls every 0.1 s for up to five seconds; AdsDisplayStatus becomes true only if the ping
	/// completes in that window, so an unreachable host costs about five seconds before ads are
	/// turned off.
	/// </summary>
	IEnumerator CheckConnectionToMasterServer()
	{
	    Ping pingMasterServer = new Ping ("203.0.113.10");
	    float startTime = Time.time;
	    while (!pingMasterServer.isDone && Time.time < startTime + 5.0f)
	    {
	        yield return new WaitForSeconds(0.1f);
	    }
	    if (pingMasterServer.isDone)
	    {
            Settings.AdsDisplayStatus = true;
        }

        else
        {
            Settings.AdsDisplayStatus = false;
        }
	}

	
	// Use this for initialization
	void Start () {
		Settings.setDifficulty (0);
		Settings.setLevel(1);


		LeaderBoardConnector.Init (this.gameObject);
		LeaderBoardConnector.isShowFBLogin = true;
		
		
		guiHelper = new GUIHelper();

        rectPopupGroup = guiHelper.createCenteredRect(guiHelper.value(675), guiHelper.value(450));
    
        float headingHeight = guiHelper.value(60);
        float buttonSize = guiHelper.value(120);
        
        float headingWidth = guiHelper.value(360);
        float contentWidth = 0.8f * rectPopupGroup.width;
        float contentHeight = 0.17f * rectPopupGroup.height;
        float buttonHeight = 0.1f * rectPopupGroup.height;
        
        // The box starts headingHeight below the group top, leaving that strip for the heading.
        rectPopupBox = new Rect(0, headingHeight, rectPopupGroup.width, rectPopupGroup.height - headingHeight);
        rectPopupClose = new Rect(rectPopupGroup.x + rectPopupGroup.width - buttonSize * 0.7f, rectPopupGroup.y, buttonSize, buttonSize);
        rectPopupHeading = new Rect((rectPopupGroup.width - headingWidth) / 2, guiHelper.value(10), headingWidth, contentHeight * 1.2f);
        // Content is centered across the box and starts 2.2 button heights down, which is 22% of
        // the group height; its height is 34% of the group.
        rectPopupContent = new Rect((rectPopupBox.width - contentWidth) / 2, buttonHeight * 2.2f, contentWidth, contentHeight * 2);
        
        float buttonWidth = guiHelper.value(100);
        float widthCenterPoint = rectPopupBox.x + rectPopupBox.width/2;
        // The two square buttons straddle the center with a gap of one buttonHeight; for a group
        // 450 tall, buttonHeight is 45 and content spans y 99 to 252, so both buttons start at y
        // 297.
        rectPopupButton_1_1 = new Rect(widthCenterPoint - buttonWidth - buttonHeight/2, rectPopupContent.yMax + buttonHeight, buttonWidth, buttonWidth);
        rectPopupButton_1_2 = new Rect(widthCenterPoint + buttonHeight / 2, rectPopupButton_1_1.y, buttonWidth, buttonWidth);		
		// Runs after the layout so the saved best score is loaded into gamescore.
		InitGame();
	}



	void OnGUI (){
		// A low depth draws these popups above other OnGUI output.
		GUI.depth=-1000;
		// Both popups appear only on scene 0; the login prompt also waits for Facebook init, no
		// session, the user not having declined, and no exit prompt.
		if (Application.loadedLevel == 0) {
            if (LeaderBoardConnector.isFBInit && !FB.IsLoggedIn && LeaderBoardConnector.isShowFBLogin && !_showExitPrompt) {
                facebookLoginChk = true;
                GUI.BeginGroup (rectPopupGroup);
                GUI.Box (rectPopupBox, "", ui3xBoxStyle);      
                GUIHelper.drawCustomLabel (rectPopupContent, new GUIContent("Connect to Facebook.\r\n\nPlay with your friends."), uiButtonStyle);
                GUI.DrawTexture (rectPopupButton_1_1, ButtonYes, ScaleMode.ScaleToFit);
                if (GUI.Button (rectPopupButton_1_1, "", uiMediumPlainLabelStyle)) {
                    LeaderBoardConnector.FBLogin ();
                }
                GUI.DrawTexture (rectPopupButton_1_2, ButtonNo, ScaleMode.ScaleToFit);
                if (GUI.Button (rectPopupButton_1_2, "", uiMediumPlainLabelStyle)) {
                    // Declining hides the prompt until isShowFBLogin is set again, which Start
                    // does.
                    LeaderBoardConnector.isShowFBLogin = false;
                    facebookLoginChk = false;
                }
                GUI.EndGroup ();
            }
			if(_showExitPrompt) {
                GUI.BeginGroup (rectPopupGroup);
                GUI.Box (rectPopupBox, "", ui3xBoxStyle);
                GUIHelper.drawCustomLabel (rectPopupContent, new GUIContent("Are you sure?\n\n You want to exit?"), uiButtonStyle);
                GUI.DrawTexture (rectPopupButton_1_1, ButtonYes, ScaleMode.ScaleToFit);
                if (GUI.Button (rectPopupButton_1_1, "", uiMediumPlainLabelStyle)) {
                    Application.Quit();
                }
                GUI.DrawTexture (rectPopupButton_1_2, ButtonNo, ScaleMode.ScaleToFit);
                if (GUI.Button (rectPopupButton_1_2, "", uiMediumPlainLabelStyle)) {
                    _showExitPrompt = false;
                }
                GUI.EndGroup ();
            }

		}
		
		// Checked on every scene so the flag clears as soon as a login finishes.
		if (FB.IsLoggedIn) {
            facebookLoginChk = false;
		}

	}



	public static void SaveGame(int _gamescore) {
		// Keeps the stored value as a running maximum: stored 12 and new 9 leave 12; a missing key
		// reads as 0.
		int recentHighScore = Mathf.Max (PlayerPrefs.GetInt ("GameScore"), _gamescore);
		PlayerPrefs.SetInt("GameScore", recentHighScore);

		Settings.setManifest (1, recentHighScore, 1, 0);
		// Writes the preferences to disk now instead of waiting for shutdown.
		PlayerPrefs.Save ();
	}

	public static void InitGame() {
			

			// gamescore holds the best score as loaded here; SaveGame updates PlayerPrefs but not
			// this field.
			gamescore = PlayerPrefs.GetInt("GameScore");
	
	}

	public static void DeleteAllPrefs() {
		// Clears every PlayerPrefs key, including the best score.
		PlayerPrefs.DeleteAll ();
	}
	
	// Update is called once per frame
	void Update () {
        // On Android, Escape only opens the exit prompt and only on scene 0; on other platforms it
        // quits at once from any scene.
        if (Application.platform == RuntimePlatform.Android) {
            if (Input.GetKeyDown (KeyCode.Escape)) {
                if (Application.loadedLevel == 0) {
                    _showExitPrompt = true;
                }
            }

        } else {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        } 
		
	}
	
}
