/*
 * Connects the game to Facebook login and to App42 leaderboards and document storage, and draws a
 * Facebook connect popup. Public calls such as LeaderBoards, SaveScoreAndState and the login
 * callback push object-array tasks onto a queue, and ProcessTaskInQueue starts them one at a time
 * on a BackgroundWorker. That worker's handler saves scores, updates the player's stored document
 * and fetches the friends and global top ten. Fetched scores become rows in shared static lists,
 * and each refilled list is queued for a second worker that downloads and caches profile pictures.
 * Init must run before any queueing call, and GUIInit and FBInit must run before the popup can
 * show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;
using System.IO;
using SimpleJSON;
using System;

public class LeaderBoardConnector
{
    /* Necessary Variable Declaration */
    public static GameObject selfObject;

    /// <summary>
    /// Runs the queued leaderboard and storage tasks through mainProcessor_DoWork; it is created in
    /// Init, so ProcessTaskInQueue fails with a null worker if Init has not run.
    /// </summary>
    private static BackgroundWorker mainProcessor;
    /// <summary>
    /// Runs profilePicFetcher_DoWork on whole result lists; ProcessTaskInQueue only starts it while
    /// mainProcessor is idle.
    /// </summary>
    private static BackgroundWorker profilePicFetcher;

    public static NewsFeedConnector newsFeedConnector;

    /// <summary>
    /// FIFO of object[] tasks whose first element is a LeaderBoardFunction; the main thread adds to
    /// it, and so does UpdateLeaderBoardList running on a worker.
    /// </summary>
    private static List<object> mainProcessorTasksQueue = new List<object>();
    /// <summary>
    /// FIFO of result lists waiting for profile pictures; UpdateLeaderBoardList adds to it from
    /// inside mainProcessor, so the next ProcessTaskInQueue call after that worker finishes is what
    /// starts the download.
    /// </summary>
    private static List<object> profilePicFetcherTasksQueue = new List<object>();

    public static bool isInit = false;

    public static bool isFBInit = false;
    public static bool isShowFBLogin = false;
    public static bool isGUIInit = false;

    /// <summary>
    /// Set together with isShowFBLogin the first time FB init finds no login, so the popup is
    /// raised automatically at most once per run.
    /// </summary>
    public static bool isAutoPrompted = false;

    public static string API_KEY = "YOUR_APP42_API_KEY";
    public static string SECRET_KEY = "YOUR_APP42_SECRET_KEY";

	public static string Game_Name_Easy = "BreakTheBails_Easy";
	public static string Game_Name_Medium = "GilliDanda_Medium";
	public static string Game_Name_Hard = "GilliDanda_Hard";

	public static string Collection_Name = "FBUserDetails";

	public static string DB_NAME = "BreakTheBailsDB";

    public static string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
	
	private static ScoreBoardService scoreBoardService = null;
	private static StorageService storageService = null;

    public static string FBUserName = string.Empty;
    /// <summary>
    /// Starts non-empty, so the fbUserId check in mainProcessor_DoWork passes even before
    /// getUserName has stored the real id.
    /// </summary>
    public static string fbUserId = "UserId";
    public static string FBUserProfilePic = string.Empty;

	/// <summary>
	/// Filled by AddUser and used as the target of the state update in mainProcessor_DoWork, so
	/// AddUser has to run before that update.
	/// </summary>
	public static string UserJSONDocId = string.Empty;
	
	/// <summary>
	/// Each row holds id, name, picture URL and score as a string, plus the picture bytes as a
	/// fifth element once the fetcher has loaded them.
	/// </summary>
	public static List<List<object>> GlobalLeaderBoardResult_Easy = new List<List<object>>();
	public static List<List<object>> FriendsLeaderBoardResult_Easy = new List<List<object>>();

    /// <summary>
    /// Installed as the process-wide certificate callback in Init, so every HTTPS request made
    /// through the .NET stack, the picture downloads included, is accepted only when the platform
    /// reports no SSL policy errors.
    /// </summary>
    public static bool Validator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    #region Debug Logs
    /// <summary>
    /// Cache of downloaded picture bytes keyed by player id; entries are only ever added, so each
    /// id is fetched at most once per run once it succeeds.
    /// </summary>
    private static Dictionary<string, object> loadedProfilePics = new Dictionary<string, object>();
    #endregion

    public static void Init(GameObject _selfObject)
    {
        // Updated on every call, while everything below runs only on the first.
        selfObject = _selfObject;

        if (!isInit)
        {
            /* Processing Routine */
			mainProcessor = new BackgroundWorker();
			profilePicFetcher = new BackgroundWorker();
            
            /* GUI Init */
            guiHelper = new GUIHelper();
			// Taking value(n) as n, the popup is 675 by 450; content is 540 wide and 153 high,
			// starting at 67.5, 99 inside the group, because the vertical spacing is 10% of the
			// height (45) times 2.2.
			rectPopupGroup = guiHelper.createCenteredRect(guiHelper.value(675), guiHelper.value(450));
            float headingHeight = guiHelper.value(60);
            float _buttonWidth = guiHelper.value(120);
            float _headingWidth = guiHelper.value(360);
            float _contentWidth = 0.8f * rectPopupGroup.width;
            float _contentHeight = 0.17f * rectPopupGroup.height;
            float _spaceX = 0.1f * rectPopupGroup.height;
            rectPopupBox = new Rect(0, headingHeight, rectPopupGroup.width, rectPopupGroup.height - headingHeight);
            rectPopupClose = new Rect(rectPopupGroup.x + rectPopupGroup.width - 0.7f * _buttonWidth, rectPopupGroup.y, _buttonWidth, _buttonWidth);
            rectPopupHeading = new Rect((rectPopupGroup.width - _headingWidth) / 2f, guiHelper.value(10), _headingWidth, _contentHeight * 1.2f);
            rectPopupContent = new Rect((rectPopupBox.width - _contentWidth) / 2f, _spaceX * 2.2f, _contentWidth, _contentHeight * 2 );
            float _buttonWidthWithBorder = guiHelper.value ( 100 );
            // With the same numbers the centre is 337.5, so the yes button sits at x 215 and the
            // no button at x 360, both at y 99 + 153 + 45 = 297 and 100 square.
            float _center = rectPopupBox.x + rectPopupBox.width / 2f;
            rectPopupButton_1_1 = new Rect( _center - _buttonWidthWithBorder - _spaceX / 2f, rectPopupContent.yMax + _spaceX, _buttonWidthWithBorder, _buttonWidthWithBorder );
            rectPopupButton_1_2 = new Rect( _center + _spaceX / 2f, rectPopupButton_1_1.y, _buttonWidthWithBorder, _buttonWidthWithBorder );

			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(Validator);
		
			App42API.Initialize(API_KEY, SECRET_KEY);
			App42API.EnableCrashEventHandler(false);
			App42Log.SetDebug(false);
			App42API.SetDbName(DB_NAME);
			scoreBoardService = App42API.BuildScoreBoardService();
			storageService = App42API.BuildStorageService();
			
            // Set before the handlers are attached; nothing can queue work in between because
            // everything here runs on the calling thread.
            isInit = true;

			mainProcessor.DoWork += new DoWorkEventHandler(mainProcessor_DoWork);
			profilePicFetcher.DoWork += new DoWorkEventHandler(profilePicFetcher_DoWork);
        }
    }

    public static void ProcessTaskInQueue()
    {
        // Starts at most one task per call; a task left in either queue stays there until a later
        // call, since no completion handler restarts the workers.
        if (!mainProcessor.IsBusy)
        {
            if (mainProcessorTasksQueue.Count != 0)
            {
                object _taskDetailsObj = mainProcessorTasksQueue[0];
                mainProcessorTasksQueue.RemoveAt(0);
                mainProcessor.RunWorkerAsync(_taskDetailsObj);
            }
        }

        // Picture downloads wait until the main worker is idle, so they never overlap leaderboard
        // or storage calls.
        if (!mainProcessor.IsBusy && !profilePicFetcher.IsBusy)
        {
            if (profilePicFetcherTasksQueue.Count != 0)
            {
                object _taskDetailsObj = profilePicFetcherTasksQueue[0];
                profilePicFetcherTasksQueue.RemoveAt(0);
                profilePicFetcher.RunWorkerAsync(_taskDetailsObj);
            }
        }
    }

	private static void mainProcessor_DoWork(object sender, DoWorkEventArgs e)
	{
        try
        {
            // Task layout: [0] the function; for SaveScoreState [1] score, [2] difficulty, [3]
            // level data, [4] manifest; SaveAndFetch from DoMissed carries only the first three.
            object[] _obj = (object[])e.Argument;
            LeaderBoardFunction _mainFunc = (LeaderBoardFunction)_obj[0];

            // Friends fetch and every save need a Facebook login; the global fetch further down
            // runs without one.
            if (FB.IsLoggedIn && !string.IsNullOrEmpty(fbUserId))
            {
				if (_mainFunc == LeaderBoardFunction.FetchLeaderBoards || _mainFunc == LeaderBoardFunction.FetchFriendsLeaderBoard || _mainFunc == LeaderBoardFunction.SaveAndFetch)
	            {
					scoreBoardService.SetQuery(Collection_Name, null);
					if(string.IsNullOrEmpty(FB.AccessToken))
					{
						OnNotLoggedinError();
					}
					else
					{
                        try
                        {
                            // Failures of the friends fetch are swallowed, so they neither log nor
                            // stop the save below from running.
                            OnFriendsLeaderBoard(scoreBoardService.GetTopNRankersFromFacebook(Game_Name_Easy, FB.AccessToken, 10), FriendsLeaderBoardResult_Easy);
                        }
                        catch{}
					}
	            }
                
				if (_mainFunc == LeaderBoardFunction.SaveScoreState || _mainFunc == LeaderBoardFunction.SaveAndFetch)
				{
					int _score = (int)_obj[1];
					int _difficulty = (int)_obj[2];
					Debug.Log("score--->" + _score);
					
					// If OnSaveScore throws on the response, the state save below is skipped and
					// the message goes to OnActionException.
					OnSaveScore(scoreBoardService.SaveUserScore(Game_Name_Easy, FB.UserId, _score));
					
					// Only the five-element task from SaveScoreAndState reaches here; SaveAndFetch
					// from DoMissed saves the score alone.
					if(_obj.Length > 4)
					{
						if(!string.IsNullOrEmpty(FBUserName))
						{
							// Runs first so UserJSONDocId points at the player's document before
							// the update below.
							AddUser();
						}
						Dictionary<string, object> _state = GetLatestState((Dictionary<string, object>)_obj[3],(Dictionary<string, object>)_obj[4]);
						Dictionary<string, object> userData = FBUserProfile();
						if(_state != null)
						{
							// The chosen state is nested as a JSON string inside the JSON
							// document, which is why AddUser reads userState back as a string.
							userData.Add ("userState", MiniJSON.Json.Serialize(_state));
						}
						OnSaveState(storageService.UpdateDocumentByDocId ( DB_NAME, Collection_Name, UserJSONDocId, MiniJSON.Json.Serialize(userData) ));
					}
				}
            }
			// FetchLeaderBoards reaches both this block and the friends block above, so one task
			// refreshes both lists.
			if (_mainFunc == LeaderBoardFunction.FetchLeaderBoards || _mainFunc == LeaderBoardFunction.FetchGlobalLeaderBoard)
			{
				Query _query = QueryBuilder.Build ("userId", "", Operator.LIKE);
				scoreBoardService.SetQuery(Collection_Name, _query);
                try
                {
                    OnGlobalLeaderBoard( scoreBoardService.GetTopNRankers(Game_Name_Easy, 10), GlobalLeaderBoardResult_Easy );
                }
                catch{}
			}
		}
        catch (Exception _ex)
        {
        	OnActionException ( _ex.Message );
		}
	}

    /// <summary>
    /// The argument is the result list itself, so bytes appended here appear in the same rows that
    /// the leaderboard lists hold.
    /// </summary>
    private static void profilePicFetcher_DoWork(object sender, DoWorkEventArgs evtArgs)
    {
        try
        {
            List<List<object>> obj = (List<List<object>>)evtArgs.Argument;
            foreach (List<object> _details in obj)
            {
                try
                {
                    // The same list can be queued again before this runs; a row that already
                    // holds its picture is left as it is.
                    if (_details.Count > 4)
                    {
                        continue;
                    }
                    // A cached id gets the same byte array as earlier rows rather than a fresh
                    // download.
                    if (loadedProfilePics.ContainsKey(_details[0].ToString()))
                    {
                        _details.Add(loadedProfilePics[_details[0].ToString()]);
                    }
                    else
                    {
                        using (WebClient client = new WebClient())
                        {
                            byte[] buffer = new byte[16 * 1024];
                            // The URL comes from JObject.ToString in UpdateLeaderBoardList and can
                            // keep its JSON quotes, which are trimmed here with spaces and line
                            // breaks.
                            using (Stream stream = client.OpenRead((_details[2].ToString()).Trim(new char[] { ' ', '"', '\r', '\n' })))
                            using (MemoryStream ms = new MemoryStream())
                            {
                                int read;
                                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    ms.Write(buffer, 0, read);
                                }
                                byte[] _imgBytes = ms.ToArray();
                                // A failed download leaves the row at four elements, so queuing
                                // the list again retries it.
                                _details.Add(_imgBytes);

                                loadedProfilePics.Add(_details[0].ToString(), _imgBytes);
                            }
                        }
                    }
                }
                catch (Exception _ex)
                {
                    DebugLog(_ex.Message);
                }
            }
        }
        catch (Exception _ex)
        {
            DebugLog(_ex.Message);
        }
    }
	
	/// <summary>
	/// Returns the state with the higher integer "level"; on a tie it returns state2, so levels 3
	/// and 5 give state2 and 5 and 5 also give state2.
	/// </summary>
	public static Dictionary<string, object> GetLatestState(Dictionary<string, object> state1, Dictionary<string, object> state2)
	{
		Dictionary<string, object> _state  = null;
		//Look for highest level
		if(state1 != null && state2!= null)
		{
			try
			{
				if(int.Parse(state1["level"].ToString()) > int.Parse(state2["level"].ToString()))
				{
					_state = state1;
				}
				else
				{
					_state = state2;
				}
			}catch{}
		}
		else
		{
			if(state1 != null)
			{
				return state1;
			}
			if(state2 != null)
			{
				return state2;
			}
		}
		// Also null when both inputs are null.
		return _state;
	}
	
	
	#region GUI Components
	
	private static GUIHelper guiHelper;
	
	private static GUIStyle ui3xBoxStyle = null;
	private static GUIStyle uiBlockerStyle = null;
	private static GUIStyle uiButtonStyle = null;
	private static GUIStyle uiMediumPlainLabelStyle = null;
	
	private static Texture ButtonYes;
	private static Texture ButtonNo;
	
	private static Rect rectPopupGroup;
	private static Rect rectPopupBox;
	private static Rect rectPopupContent;
	private static Rect rectPopupClose;
	private static Rect rectPopupHeading;
	private static Rect rectPopupButton_1_1;
	private static Rect rectPopupButton_1_2;
	
	#endregion
	
	/// <summary>
	/// Only the first call stores the styles and textures; later calls are ignored.
	/// </summary>
	public static void GUIInit(GUIStyle ui3xBoxStyle, GUIStyle uiBlockerStyle, GUIStyle uiButtonStyle, GUIStyle uiMediumPlainLabelStyle, Texture ButtonYes, Texture ButtonNo)
	{
		if(!isGUIInit)
		{
			LeaderBoardConnector.ui3xBoxStyle = ui3xBoxStyle;
			LeaderBoardConnector.uiBlockerStyle = uiBlockerStyle;
			LeaderBoardConnector.uiButtonStyle = uiButtonStyle;
			LeaderBoardConnector.uiMediumPlainLabelStyle = uiMediumPlainLabelStyle;
			
			LeaderBoardConnector.ButtonYes = ButtonYes;
			LeaderBoardConnector.ButtonNo = ButtonNo;

			isGUIInit = true;
		}
	}
    
    #region FB Related Functions

    public static void FBInit()
    {
        FB.Init(OnFBInitComplete, null, null);
    }

    static void OnFBInitComplete()
    {
        DebugLog("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        
        isFBInit = true;
        
        // The popup is raised on this automatic path once; after the player dismisses it, only a
        // direct FBLogin call starts a login.
        if(!FB.IsLoggedIn && !isAutoPrompted)
		{
			isShowFBLogin = true;
            isAutoPrompted = true;
		}
		
		// Queued whether or not the user is logged in; without a login only the global list is
		// fetched.
		LeaderBoards();
    }

	public static void getUserName(FBResult result)
	{
        try
        {
            // Expects the Graph response to "me?fields=name", which carries name and id; a missing
            // key throws and is reported through OnLoginException.
            Dictionary<string, object> _r = (Dictionary<string, object>)MiniJSON.Json.Deserialize(result.Text);
            FBUserName = _r["name"].ToString();
            fbUserId = _r["id"].ToString();
            // The picture URL is built from the id and stored with the profile, and the fetcher
            // later downloads it.
            FBUserProfilePic = "https://graph.facebook.com/" + fbUserId + "/picture?type=normal";

            if (!string.IsNullOrEmpty(FBUserName))
            {
				AddUser();
            }
        }
        catch (Exception _ex)
        {
        	OnLoginException ( _ex.Message );
		}
	}

    public static bool OnGUIFBLogin()
    {
        // Must be called from OnGUI; it returns true on frames where it drew the popup.
        if (isFBInit && !FB.IsLoggedIn && isShowFBLogin && isGUIInit)
        {
            // An empty label over the whole screen drawn with uiBlockerStyle, behind the popup.
            GUI.Label(new Rect(0, 0, guiHelper.ScreenWidth, guiHelper.ScreenHeight), string.Empty, uiBlockerStyle);

            GUI.BeginGroup(rectPopupGroup);
            GUI.Box(rectPopupBox, string.Empty, ui3xBoxStyle);
            
            GUIHelper.drawCustomLabel ( rectPopupContent, new GUIContent ( "Connect to Facebook.\r\nPlay with your friends." ), uiButtonStyle );            
            
            GUI.DrawTexture(rectPopupButton_1_1, ButtonYes, ScaleMode.ScaleToFit);
            if (GUI.Button(rectPopupButton_1_1, string.Empty, uiMediumPlainLabelStyle))
            {
                // The popup keeps drawing until FB.IsLoggedIn turns true, since isShowFBLogin is
                // left set here.
                FBLogin();
            }
            
            GUI.DrawTexture(rectPopupButton_1_2, ButtonNo, ScaleMode.ScaleToFit);
            if (GUI.Button(rectPopupButton_1_2, string.Empty, uiMediumPlainLabelStyle))
            {
                isShowFBLogin = false;
            }

            GUI.EndGroup();
            
            return true;
        }
        return false;
    }

    public static void FBLogin()
    {
        FB.Login ( "email,publish_actions", LoginCallback );
    }

    static void LoginCallback(FBResult result)
    {
        // On success, the name request and DoMissed both start here; DoMissed queues work that can
        // run before getUserName has filled FBUserName.
        if (result.Error == null && FB.IsLoggedIn)
        {
            FB.API("me?fields=name", HttpMethod.GET, getUserName);
			DoMissed();
        }
    }
	
	#region Missed Local Events
	private static void DoMissed()
	{
		string _missedScoresStr = Settings.getLocalPushScore();
		// Scores are stored as a comma list of "score" or "score_difficulty"; empty pieces from
		// trailing commas are skipped.
		string[] _missedScoresList = _missedScoresStr.Split(',');
		
		int _maxScore = 0;
		int _difficulty = 0;
		
		foreach(string _missedScore in _missedScoresList)
		{
			if(!string.IsNullOrEmpty(_missedScore))
			{
				try
				{
					string _individualScoreStr = _missedScore;
					string _individualdifficultyStr = "0";
					
					try
					{
						int _index = _missedScore.IndexOf("_");
						
						// An underscore at index 0 is not treated as a separator, so the whole
						// piece fails to parse and is skipped.
						if(_index > 0)
						{
							_individualScoreStr = _missedScore.Substring(0, _index);
							_individualdifficultyStr = _missedScore.Substring(_index + 1);
						}
					}catch{}
						
					int _individualScore = int.Parse(_individualScoreStr);
					int _individualdifficulty = int.Parse(_individualdifficultyStr);
					
					_maxScore = Math.Max(_individualScore, _maxScore);
					
					// Equal scores take the later difficulty: "120_2,300,300_1" gives 300 with
					// difficulty 1.
					if(_individualScore == _maxScore)
					{
						_difficulty = _individualdifficulty;
					}
				}
				catch{}
			}
		}
		
		// With no usable score, a friends refresh is queued in place of a save.
		if(_maxScore != 0)
		{
			mainProcessorTasksQueue.Add( new object[] { LeaderBoardFunction.SaveAndFetch, _maxScore, _difficulty} );
		}
		else
		{
			mainProcessorTasksQueue.Add( new object[] { LeaderBoardFunction.FetchFriendsLeaderBoard} );
		}
        ProcessTaskInQueue();
	}
	#endregion

	public static void LeaderBoards()
	{
		mainProcessorTasksQueue.Add( new object[] { LeaderBoardFunction.FetchLeaderBoards } );
        ProcessTaskInQueue();
	}
	
	
    public static void FriendsLeaderBoard()
    {
        mainProcessorTasksQueue.Add( new object[] { LeaderBoardFunction.FetchFriendsLeaderBoard } );
        ProcessTaskInQueue();
    }

    public static void GlobalLeaderBoard()
    {
        mainProcessorTasksQueue.Add( new object[] { LeaderBoardFunction.FetchGlobalLeaderBoard } );
        ProcessTaskInQueue();
    }
	
	public static void SaveScoreAndState(int score, int difficulty, Dictionary<string, object> levelData)
	{
		// The five-element array is what lets mainProcessor_DoWork reach the state-save branch.
		mainProcessorTasksQueue.Add(new object[] {LeaderBoardFunction.SaveScoreState, score, difficulty, levelData, Settings.getManifest()});
        ProcessTaskInQueue();
	}
	
	/// <summary>
	/// Makes blocking storage calls, so it belongs on a worker thread; getUserName calls it from
	/// the login callback thread. Picks the docId of the first matching document that holds a
	/// saved state (stored as JSON text), else of the last one.
	/// </summary>
	public static void AddUser()
	{
		if(FB.IsLoggedIn)
		{
			Query _query =	QueryBuilder.Build ("userId", FB.UserId, Operator.LIKE );
			storageService.SetQuery(Collection_Name, _query);
			try
			{
				Storage storageObj =	storageService.FindDocumentsByQuery(DB_NAME, Collection_Name, _query);
				// No document for this user, so a new one is inserted.
				if(storageObj.jsonDocList.Count <= 0)
				{
					Confirm_AddUser();
				}
				else
				{
					bool _found = false; int _index = 0;
					do{
						try
						{
							UserJSONDocId = storageObj.jsonDocList[_index].docId;
							try
							{
								_index = _index + 1;
								Storage.JSONDocument doc = storageObj.jsonDocList[_index - 1];
								var userData = (Dictionary<string, object>) MiniJSON.Json.Deserialize(doc.jsonDoc);
								// The cast throws when the document has no userState or it is not
								// a string, which moves the loop on to the next document.
								var userState = (string)userData["userState"];
								_found = true;
							}catch{
								_found = false;
							}
						}catch{}
					} while(_found == false && _index < storageObj.jsonDocList.Count);
				}
			}catch{
				// Any failure of the lookup also leads to an insert, so a query error can add a
				// second document for the same user.
				Confirm_AddUser();
			}
		}
	}
	
	public static void Confirm_AddUser()
	{
		// A geotag is attached only when a NewsFeedConnector instance is set and both coordinates
		// are non-zero.
		if(newsFeedConnector != null && NewsFeedConnector.Latitude != 0 && NewsFeedConnector.Longitude != 0)
		{
			GeoTag _geoTag = new GeoTag(NewsFeedConnector.Latitude, NewsFeedConnector.Longitude);

			storageService.SetGeoTag(_geoTag);
		}
		// The insert is asynchronous, and its outcome goes to the AddUserProfileCallBack instance.
		storageService.InsertJSONDocument(DB_NAME, Collection_Name, FBUserProfile(), new AddUserProfileCallBack());
	}
    #endregion
	
    #region FB Sharing Related Functions
	public static string FeedToId = string.Empty;
    public static string FeedLink = "https://www.facebook.com/breakthebails";
    public static string FeedLinkName = "BreakTheBails";
    public static string FeedLinkCaption = "Letz play our favorite game!!!";
    public static string FeedLinkDescription = "Wow!!! I think You haven't play this game.";
    public static string FeedPicture = string.Empty;
    public static string FeedMediaSource = string.Empty;
    public static string FeedActionName = string.Empty;
    public static string FeedActionLink = string.Empty;
    public static string FeedReference = string.Empty;
    public static bool IncludeFeedProperties = false;
    public static Dictionary<string, string[]> FeedProperties = new Dictionary<string,string[]>();

	public static string status = "start";
	
	public static string lastResponse = string.Empty;
	public static Texture2D lastResponseTexture;

    public static void CallFBFeed()
    {
        Dictionary<string, string[]> feedProperties = null;
        // FeedProperties is sent only when IncludeFeedProperties is set; otherwise null is passed.
        if (IncludeFeedProperties)
        {
            feedProperties = FeedProperties;
        }
        FB.Feed( 
            FeedToId,
            FeedLink,
            FeedLinkName,
            FeedLinkCaption,
            FeedLinkDescription,
            FeedPicture,
            FeedMediaSource,
            FeedActionName,
            FeedActionLink,
            FeedReference,
            feedProperties,
            Callback
        );
    }

    public static void Callback(FBResult result)
    {
        // Cleared first so a texture from an earlier response is not kept.
        lastResponseTexture = null;
        // Some platforms return the empty string instead of null.
        if (!String.IsNullOrEmpty(result.Error))
        {
            lastResponse = "Error Response:\n" + result.Error;
        }
        else if (!String.IsNullOrEmpty(result.Text))
        {
            lastResponse = "Success Response:\n" + result.Text;
        }
        else if (result.Texture != null)
        {
            lastResponseTexture = result.Texture;
            lastResponse = "Success Response: texture\n"; 
        }
        else
        {
            lastResponse = "Empty Response\n";
        }
    }
    #endregion

    #region Other Functions

	/// <summary>
	/// The same three fields serve both the first insert and the later update, where
	/// mainProcessor_DoWork adds userState.
	/// </summary>
	public static Dictionary<string, object> FBUserProfile()
	{
		Dictionary<string, object> userData = new Dictionary<string, object>();
        userData.Add("userId", FB.UserId);
		userData.Add("name", FBUserName);
		userData.Add("profilePic", FBUserProfilePic);
        return userData;
	}
    
    public static void UpdateLeaderBoardList(Game gameObj, List<List<object>> LeaderBoardResult)
    {
		// An empty score list keeps the previous rows, but the list is still queued for pictures
		// below.
		if (gameObj.GetScoreList().Count > 0)
		{
	        // The shared list is cleared and refilled in place on the worker thread, so readers of
	        // the same list see it change while this runs.
	        LeaderBoardResult.Clear();
	        IList<Game.Score> scoreList = gameObj.GetScoreList();
	        for (int i = 0; i < scoreList.Count; i++)
	        {
                try
                {
                    Game.Score score = scoreList[i];
                    string _playerScore = score.GetValue().ToString();
                    string _playerId = score.GetUserName();
                    string _playerName = string.Empty;
                    string _playerProfilePic = string.Empty;
                    // One storage query per score row, so a ten-player board costs ten lookups.
                    Query _query = QueryBuilder.Build("userId", _playerId, Operator.LIKE);
                    try
                    {
                        IList<Storage.JSONDocument> jsonDocList = storageService.FindDocumentsByQuery(DB_NAME, Collection_Name, _query).GetJsonDocList();
                        int _index = 0; bool _found = false;
                        if (jsonDocList.Count > 0)
                        {
                            do
                            {
                                try
                                {
                                    JObject jDoc = JObject.Parse(jsonDocList[_index].jsonDoc);
                                    string _name = jDoc["name"].ToString().Trim(new char[] { '"' });
                                    string _profilePic = jDoc["profilePic"].ToString();
                                    _found = true;
                                    
                                    // The first document with a non-empty name ends the search; a
                                    // picture found in an earlier document without a name is kept
                                    // unless a later one has its own.
                                    if(!string.IsNullOrEmpty(_name))
                                    {
                                    	_playerName = _name;
                                    }
                                    else
                                    {
                                    	_found = false;
                                    }
                                    
                                    if(!string.IsNullOrEmpty(_profilePic))
                                    {
                                    	_playerProfilePic = _profilePic;
                                    }
                                }
                                catch{_found = false;}
                                _index++;
                            }
                            while (_found == false && (_index < jsonDocList.Count));
                        }
                    }
                    catch
                    {
                        // If the profile lookup throws, the stored score is left as it is and the
                        // row is still added with an empty name.
                    }
                    List<object> playerScoreData = new List<object>();
                    playerScoreData.Add(_playerId);
                    playerScoreData.Add(_playerName);
                    playerScoreData.Add(_playerProfilePic);
                    // Row order is id, name, picture URL, score; the fetcher reads index 0 and 2
                    // and checks for more than four elements.
                    playerScoreData.Add(_playerScore);
                    LeaderBoardResult.Add(playerScoreData);
                }
                catch{}
	        }
        }
        profilePicFetcherTasksQueue.Add(LeaderBoardResult);
        ProcessTaskInQueue();
    }
	
	#endregion


    #region Callback Functions

    public static void OnSaveScore(object response)
    {
        DebugLog("Save Score Success");
        // A response that is not a Game throws here, and the exception reaches the catch in
        // mainProcessor_DoWork.
        Game game = (Game)response;
		for(int i = 0; i < game.GetScoreList().Count; i++)
		{
			Debug.Log ( game.GetScoreList().GetType().Name );
			Debug.Log ( game.GetScoreList().Count );
		}
    }

    public static void OnSaveState(object response)
    {
        DebugLog("Save State Success");
    }
	
	public static void OnAddUserSuccess(object response)
	{
		DebugLog("Add User Success");
	}
	

    public static void OnGlobalLeaderBoard(object response, List<List<object>> GlobalLeaderBoardResult)
    {
        // Responses of any other type leave the list as it was, yet the success message is still
        // logged.
        if (response is Game)
        {
            Game game = (Game)response;
            UpdateLeaderBoardList(game, GlobalLeaderBoardResult);
        }
        DebugLog("LeaderBoard Success");
    }

    public static void OnFriendsLeaderBoard(object response, List<List<object>> FriendsLeaderBoardResult)
    {
        if (response is Game)
        {
            Game game = (Game)response;
            UpdateLeaderBoardList(game, FriendsLeaderBoardResult);
        }
        DebugLog("Friends LeaderBoard Success");
    }

    public static void OnLoginException(string errorMessage)
    {
		DebugLog("Exception :: Login > " + errorMessage);
    }

    public static void OnActionException(string errorMessage)
    {
		DebugLog("Exception :: " + errorMessage);
    }

    public static void OnNotLoggedinError ()
    {
		DebugLog("You have to login!!");
    }
	
	#region Debug Logs
	/// <summary>
	/// All messages from this class pass through here to the Unity console.
	/// </summary>
	public static void DebugLog(string message)
    {
    	Debug.Log(message);
    }
	#endregion

	#endregion

	#region GUI Utilities
	public static void ShowLoadingMessage()
	{
	}
	#endregion
}
