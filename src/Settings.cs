/*
 * Static wrapper over PlayerPrefs for settings and progress: difficulty, volumes, mute and
 * first-run flags, level, a JSON level manifest, and a string of scores kept while FB is logged
 * out. Each getter returns a fixed default when its key is absent. setManifest(level, score, …)
 * merges a finished level into the stored manifest and writes it back. It then sends the score
 * through LeaderBoardConnector when FB is logged in, or appends it locally otherwise.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using MiniJSON;
using System;

public static class Settings
{
    #region Constant
    
    /// <summary>
    /// Default for both volumes when no value is stored.
    /// </summary>
    static float _initVolume = 0.8f;
    static string key_difficulty = "difficulty";
    static string key_musicVolume = "musicVolume";
    static string key_soundVolume = "soundVolume";
    static string key_isMute = "isMute";
	static string key_isFirstRun = "isFirstRun";
    static string key_level = "level";
    static string key_manifest = "manifest";
	static string key_localPushScore="localPushScore";

    #endregion
	
    #region Fields
	/// <summary>
	/// The last manifest passed to setManifest. getManifest reads PlayerPrefs, not this field.
	/// </summary>
	public static Dictionary<string,object> manifest = null;
	
    public static bool AdsDisplayStatus = false;
    #endregion
	
    #region Get & Set Properties
    
	#region Difficulty
	
	public static int getDifficulty()
	{
		int difficulty = 0;
		try
		{
			difficulty = PlayerPrefs.GetInt(key_difficulty);
		}
		catch
		{
			difficulty = 0;
		}
		
		// A stored negative value reads as 0. A missing key also gives 0, because GetInt returns 0
		// then.
		if(difficulty < 0)
		{
			difficulty = 0;
		}
		return difficulty;
	}
	
	public static void setDifficulty(int difficulty)
	{
		PlayerPrefs.SetInt (key_difficulty, difficulty);
	}
	
	#endregion

	#region Volume
	
	public static float getMusicVolume()
	{
		float musicVolume = _initVolume;
		if(PlayerPrefs.HasKey(key_musicVolume))
	        {
			musicVolume = PlayerPrefs.GetFloat (key_musicVolume);
		}
		return musicVolume;
	}
	
	public static void setMusicVolume(float volume)
	{
		PlayerPrefs.SetFloat (key_musicVolume, volume);
	}
	
	public static float getSoundVolume()
	{
		float soundVolume = _initVolume;
		if(PlayerPrefs.HasKey(key_soundVolume))
			{
			soundVolume = PlayerPrefs.GetFloat (key_soundVolume);
		}
		return soundVolume;
	}
	
	public static void setSoundVolume(float volume)
	{
		PlayerPrefs.SetFloat (key_soundVolume, volume);
	}
	#endregion
	#region IsMute
	public static bool getIsMute()
	{
		bool isMute = false;
		// Stored as int 1 or 0, and a missing key reads as not muted. The first-run flag below
		// works the same way but defaults to true.
		if(PlayerPrefs.HasKey(key_isMute))
    	    {
			isMute = (PlayerPrefs.GetInt(key_isMute) == 1);	
		}

		return isMute;
	}
	
	public static void setIsMute(bool isMute)
	{
		PlayerPrefs.SetInt(key_isMute, isMute?1:0);
	}
	#endregion
	#region First run
	public static bool getIsFirstRun()
	{
		bool isFirstRun = true;
		if(PlayerPrefs.HasKey(key_isFirstRun))
    	{
			isFirstRun = (PlayerPrefs.GetInt(key_isFirstRun) == 1);	
		}

		return isFirstRun;
	}
	
	public static void setIsFirstRun(bool isFirstRun)
	{
		PlayerPrefs.SetInt(key_isFirstRun, isFirstRun?1:0);
	}
	#endregion	
	#endregion

	#region Level

	public static int getLevel()
	{
		int level = 0;
		if(PlayerPrefs.HasKey(key_level))
    	    {
			level = PlayerPrefs.GetInt(key_level);
		}

		return level;
	}
	
	public static void setLevel(int level)
	{
		PlayerPrefs.SetInt(key_level, level);
	}
	
	/// <summary>
	/// Returns null when the key is missing, the string is empty, or the JSON is not an object.
	/// </summary>
	public static Dictionary<string,object> getManifest()
	{
		Dictionary<string,object> manifestObj = null;
		
		string manifest = string.Empty;
		
		try
		{
			if(PlayerPrefs.HasKey(key_manifest))
			{
				manifest = PlayerPrefs.GetString(key_manifest);
				
				if(!string.IsNullOrEmpty(manifest))
				{
					try
					{
						manifestObj = Json.Deserialize(manifest) as Dictionary<string,object>;
					}
					catch { }
				}
			}
		}
		catch { }
		
		return manifestObj;
	}

	public static void setManifest(Dictionary<string,object> levelData)
	{
		if(levelData != null)
		{
			string manifest = Json.Serialize(levelData);
		
			if(manifest != string.Empty)
			{
				PlayerPrefs.SetString(key_manifest, manifest);
			}
			
			Settings.manifest = levelData;
		}
	}
	
	/// <summary>
	/// Example: finishing level 4 with one life lost, when the saved highest level is 3, raises it
	/// to 4 and gives level4 a rating of 2, or raises an earlier rating of 1 to 2. Both the highest
	/// level and each rating only go up. Zero lives lost rates 3, one rates 2, and more rate 1.
	/// </summary>
	public static void setManifest(int currLevel, int levelScore, int livesLost,int levelDifficulty)
	{
		Dictionary<string,object> manifest = getManifest();
		
		if(manifest == null)
		{
			manifest = new Dictionary<string,object>();
		}
		
		int totalLevel = 0;
		
		/*Update Total Level */
		if(manifest.ContainsKey("level"))
		{
			totalLevel = int.Parse(manifest["level"].ToString());
			
			if(currLevel > totalLevel)
			{
				manifest ["level"] = currLevel;
			}
		}
		else
		{
			manifest.Add("level", currLevel);
		}
		
		
		/*Update Level Details*/
		/* Stars 
		 * one star  - remaining life = 1;
		 * two star  - remaining life = 2;
		 * three stars - remaining life 3;
		 * */
		var levelRating = (livesLost == 0) ? 3 : ((livesLost <= 1) ? 2 : 1);
		
		Dictionary<string,object> levelDetail;
		
		if(manifest.ContainsKey("level"+currLevel))
		{
			levelDetail = manifest["level"+currLevel] as Dictionary<string, object>;
			int prevRating = int.Parse(levelDetail["levelRating"].ToString());
			
			if(prevRating < levelRating)
			{
				levelDetail["levelRating"] = levelRating;
			}
		}
		else
		{
			levelDetail = new Dictionary<string,object>();
			levelDetail.Add("levelRating", levelRating);
			
			manifest.Add("level"+currLevel, levelDetail);
		}
		
		Debug.Log("Level score in setManifest--->"+levelScore);
		setManifest(manifest);
		
		// When logged in, the score goes out with the whole manifest. Otherwise only the score and
		// difficulty are stored locally.
		if(FB.IsLoggedIn)
		{
			LeaderBoardConnector.SaveScoreAndState(levelScore, levelDifficulty, manifest);
		}
		else
		{
			setLocalPushScore(levelScore, levelDifficulty);
		}
	}
	
	/// <summary>
	/// Appends a score_difficulty pair to a comma-separated list. Scoring 120 on difficulty 2 and
	/// then 90 on 1 gives "120_2,90_1".
	/// </summary>
	public static void setLocalPushScore(int score,int difficulty)
	{
		string localScore = getLocalPushScore();
		
		if(!string.IsNullOrEmpty(localScore.Trim()))
			localScore += ",";
		
		localScore += score.ToString()+"_"+difficulty.ToString();
		
		PlayerPrefs.SetString(key_localPushScore, localScore);
	}
	
	public static string getLocalPushScore()
	{
		string localScore = PlayerPrefs.GetString(key_localPushScore);
		return string.IsNullOrEmpty(localScore) ? string.Empty : localScore;
	}
		
    #endregion
}
