/*
 * Main-menu behaviour. On enable it calls LeaderBoardConnector.FBInit and subscribes to
 * playscreen's static click event, which routes taps on named objects to scene loads or a feed
 * post. Each GUI pass it draws a centred mute toggle, pauses or plays the Main Camera's audio, and
 * stores the choice through Settings.
 */
using UnityEngine;

public class EventDelegate : MonoBehaviour {
	
	public Texture soundUnmutebtn;
	Rect soundunmuteRect;
	public GUIStyle soundUnmuteStyle;
	public Texture soundMuteBtn;
	
	bool soundClicked = false;
	
	GUIHelper guihelper;
	
	void OnEnable()
	{
		LeaderBoardConnector.FBInit ();
		
		// This is removed again in OnDisable, because the static event would otherwise keep
		// calling this component after it is disabled.
		playscreen.onClick += onClick;
	}
	
	void OnDisable()
	{
		playscreen.onClick -= onClick;
	}
	
	
	// Use this for initialization
	void Start ()
	{
		guihelper = new GUIHelper();
		soundunmuteRect = guihelper.createCenteredRect(guihelper.value(120), guihelper.value(120));
		if(Settings.getIsMute())
		{
			GameObject.Find("Main Camera").gameObject.audio.Pause();
		}
		if(!Settings.getIsMute())
		{
			GameObject.Find("Main Camera").gameObject.audio.Play();
		}
	}
	
	void onClick(GameObject go)
	{
		// These are separate ifs, matched on the hit object's name. The share button only acts
		// while FB reports a logged-in session.
		if (go.transform.name == "playbtn")
		{
			Application.LoadLevel("BreakTheBails");
		}
		
		if (go.transform.name == "LeaderboardBtn")
		{
			Application.LoadLevel("LeaderBoard");
			
		}
		
		if (go.transform.name == "fbshare" && FB.IsLoggedIn)
		{
			LeaderBoardConnector.CallFBFeed();
		}
	}
	
	void OnGUI()
	{
		GUI.depth = -1;
		if(!Settings.getIsMute())
		{
			GUI.DrawTexture(soundunmuteRect, soundUnmutebtn, ScaleMode.StretchToFill);
			if(GUI.Button(soundunmuteRect, string.Empty, soundUnmuteStyle))
			{
				GameObject.Find("Main Camera").gameObject.audio.Pause();
				Settings.setIsMute(true);
			}
		}
		if(Settings.getIsMute())
		{
			GUI.DrawTexture(soundunmuteRect, soundMuteBtn, ScaleMode.StretchToFill);
			if(GUI.Button(soundunmuteRect, string.Empty, soundUnmuteStyle))
			{
				GameObject.Find("Main Camera").gameObject.audio.Play();
				Settings.setIsMute(false);
			}
		}
	}
}
