/*
 * Controls the cricket ball for swipe play: a swipe launches it, a three-second timer brings it
 * back, and stick hits reported by the stick objects build the score. Each throw gets a random
 * turn from -9 to 8, shown as a label and as the arrow's angle, and applied as a sideways push
 * whenever the ball touches the ground. After each throw the stick is replaced if it was hit,
 * otherwise the running score drops to 0, so the score counts consecutive hits. OnGUI also draws
 * the score, best score, pause, mute and back buttons, with pause freezing time and the ball.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// swipeandroid - android and windows .
/// </summary>

[RequireComponent(typeof(AudioSource))]
public class swipeandroid : MonoBehaviour {

	Vector3 startpos, Initialball;
	/// <summary>
	/// Flight countdown in seconds; set back to 3 when the ball returns.
	/// </summary>
	float timeremain = 3.0f;
	/// <summary>
	/// True from a successful swipe until the countdown expires, marking the ball as in flight.
	/// </summary>
	bool timestrip=false;
	float turnVariable;
	/// <summary>
	/// Turn in hundredths, -900 to 800 in steps of 100; turndecimal is this divided by 100.
	/// </summary>
	public static float  _guiTurndisplay =0;
	Rect ballTurndisplay, scoreDisplay, BestscoreDisplay;
	public GUIStyle labelDisplay, scoreStyle;
	/// <summary>
	/// Set by the first stick hit of a throw; blocks further scoring until the stick is replaced.
	/// </summary>
	bool stickGenerate = false ;
	float turndecimal;
	float minFlyHitForce = 9.5f;
	float minUpDir = 0.5f;
	float minSwipeDist = 0.1f;
	/// <summary>
	/// Update forces a garbage collection on every 30th frame.
	/// </summary>
	int frameFrq = 30;
	GameObject dirArrow;
	public static int tempGamescore = 0;
	int bonusScore;
	
	//arrow
	private bool isTouchDown = false;
	//roll and spinn
	public float angDrag;
	public float spinForce;
	public float maxAngVel;
	
	//ADS
	private const string PublisherId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";


    //pause and settings btn
    public Texture pauseBtn;
	private Rect pauseBtnRect;
    public GUIStyle pauseBtnStyle ;

    public Texture playBtn;
	private bool pauseBtnClicked;

    public Texture soundUnmutebtn ;
	private Rect soundunmuteRect ;
	public GUIStyle soundUnmuteStyle;

    public Texture soundMuteBtn ;
	private bool soundClicked ;
	public Texture backBtn;
	private Rect backBtnRect;

	float adDisplay;

	//sticktouchremove
	Vector3 InitialStickPos;



	//sounds
	float startTime;
    public AudioClip hitStickSound, ballSwipeSound;
    void Awake()
		{
			GoogleMobileAdsPlugin.CreateInterstitial(PublisherId);
			GoogleMobileAdsPlugin.RequestInterstitial(true);
		StartCoroutine(CheckConnectionToMasterServer());

        // The check started above normally has not finished yet, so this reads an earlier result;
        // the offset moves the score labels and mute button down 140 pixels when ads are expected,
        // 5 otherwise.
        if (Settings.AdsDisplayStatus)
        {
			
            adDisplay = 140;
        }

        else
        {
            adDisplay = 5;
        }

		//display text rect x,y,width,height
		scoreDisplay = new Rect(10, adDisplay, 200, 80);
		BestscoreDisplay = new Rect(scoreDisplay.width+20,adDisplay,200,80);
        soundunmuteRect = new Rect(Screen.width - soundUnmutebtn.width - 60, adDisplay - 30, soundUnmutebtn.width * 2.2f, soundUnmutebtn.height * 2.2f);
        }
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
	
	
	void Start () {

		startTime  =	Time.time;
		// Needs an object tagged stick in the scene; its position is where replacement sticks
		// spawn.
		InitialStickPos = GameObject.FindGameObjectWithTag ("stick").transform.position;
		// NeverSleep keeps the screen from dimming during play.
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		GetComponent<TrailRenderer> ().enabled=false;
		
		ballTurndisplay = new Rect(Screen.width/2 - 30, Screen.height/2 +70, 150, 80);
		
		pauseBtnRect = new Rect (Screen.width-pauseBtn.width-60, Screen.height-pauseBtn.height-60, pauseBtn.width*2.2f, pauseBtn.height*2.2f); 
		
		backBtnRect = new Rect (backBtn.width*0.18f, Screen.height-backBtn.height-60, backBtn.width*2.2f, backBtn.height*2.2f); 

        // The ball stays kinematic, ignoring physics, until a swipe launches it.
        rigidbody.isKinematic = true;
		
		Initialball = transform.position;
		// Picks the first throw's turn and points the arrow to match before any swipe.
		_guiTurndisplay = turnBallmethod();
		turndecimal =  _guiTurndisplay/100;
		
		
		//arrow initialisize
		dirArrow = GameObject.FindGameObjectWithTag("arrow");
		dirArrow.SendMessage("arrowRotate",turndecimal);


		//sound logic
		if (Settings.getIsMute()) {
			GameObject.Find("Main Camera").gameObject.audio.Stop();
		}
		
		if(!Settings.getIsMute()) {
			GameObject.Find("Main Camera").gameObject.audio.Play();
		}
		
	}
	
	/// <summary>
	/// Removes the hit stick and spawns the sticks prefab at the starting spot; clearing
	/// stickGenerate lets the next throw score again.
	/// </summary>
	void stickResetPosition(){

		if (GameObject.FindGameObjectWithTag ("stick")) {
				Destroy (GameObject.FindGameObjectWithTag ("stick").gameObject); 
		
		}	

		
		if (stickGenerate) {
			stickGenerate = false;
			GameObject stickClone = Instantiate(Resources.Load("sticks"), InitialStickPos, Quaternion.identity) as GameObject; //when we instantiate an object we need to cast it!
		}

	}

	/// for tournement mode();
	float turnBallmethod()
	{

		float randomBallturn, returnTurn;
		int randomBallturnInt;
		
			// Integer Range excludes its upper bound, so this yields -9 to 8; for example -3
			// becomes -300.
			randomBallturnInt = UnityEngine.Random.Range(-9, 9); 
			randomBallturn = randomBallturnInt;
		
		
		returnTurn=randomBallturn*100;
		
		return returnTurn;
	}

	
	void OnGUI()
	{
	
		//turn angle
		if(dirArrow.renderer.enabled){
						// Format 0.0 prints the turn as -3.0, 5.0 and so on; hidden while the ball
						// flies because the arrow renderer is off.
						GUI.Label (ballTurndisplay, turndecimal.ToString("0.0"), labelDisplay);
				}

		//tempGamescore
		GUI.Label(scoreDisplay, "Score : "+ tempGamescore.ToString(),scoreStyle);
		
		//Gamescore
		GUI.Label(BestscoreDisplay, "Best Score : "+PlayerPrefs.GetInt("GameScore"), scoreStyle);


		//pause
		if (!pauseBtnClicked) {
		
			GUI.DrawTexture(pauseBtnRect, pauseBtn, ScaleMode.StretchToFill);
			if(GUI.Button(pauseBtnRect,"",pauseBtnStyle))
			{
				

				// A zero timeScale also stalls the countdown and numberAnim's waits; kinematic
				// takes the ball out of the physics simulation.
				Time.timeScale = 0;

				
				rigidbody.isKinematic=true;
				pauseBtnClicked = true;

				

					   if (!Settings.getIsMute()) {
							GameObject.Find("Main Camera").gameObject.audio.Stop();
						}
			}
			
		}
		
		if ( pauseBtnClicked) {
			
			GUI.DrawTexture(pauseBtnRect, playBtn, ScaleMode.StretchToFill);
			if(GUI.Button(pauseBtnRect,"",pauseBtnStyle))
			{
				
				Time.timeScale = 1;
				
				// Only a ball in flight moves again; one at rest stays kinematic until a swipe.
				rigidbody.isKinematic=!timestrip;
				pauseBtnClicked = false;

					  if (!Settings.getIsMute()) {
							GameObject.Find("Main Camera").gameObject.audio.Play();
						}
			}
		}

		//mute
		if(!Settings.getIsMute()) {
			GUI.DrawTexture(soundunmuteRect, soundUnmutebtn, ScaleMode.StretchToFill);
			if(GUI.Button(soundunmuteRect,"",soundUnmuteStyle))
			{
				GameObject.Find("Main Camera").gameObject.audio.Stop();
				
				Settings.setIsMute(true);
			}
		}
		
		if(Settings.getIsMute()) {
			GUI.DrawTexture(soundunmuteRect, soundMuteBtn, ScaleMode.StretchToFill);
			if(GUI.Button(soundunmuteRect,"",soundUnmuteStyle))
			{
				GameObject.Find("Main Camera").gameObject.audio.Play();
				
				
				Settings.setIsMute(false);
			}
		}
		
		
		GUI.DrawTexture(backBtnRect, backBtn, ScaleMode.StretchToFill);
		if(GUI.Button(backBtnRect,"",pauseBtnStyle))
		{
			
			// Shows the interstitial created and requested in Awake before returning to scene 0.
			GoogleMobileAdsPlugin.ShowInterstitial();
			Application.LoadLevel(0);
		}
			
		
	}
	
	/// <summary>
	/// Spawns the bonus number prefab and removes it after t seconds of scaled time, so pausing
	/// delays removal.
	/// </summary>
	IEnumerator numberAnim(float t){
		GameObject _numAnim = Instantiate(Resources.Load("Numberanimation")) as GameObject;
		
		yield return new WaitForSeconds(t);
		Destroy(_numAnim);	
	}
	
	public void msgfromstick(string hitName) {
		// Only the first hit of a throw counts; stick2 adds a bonus, so from 4 a stick2 hit gives
		// 6 and any other stick gives 5.
		if (!stickGenerate && hitName!=null) {
            GetComponent<AudioSource>().PlayOneShot(hitStickSound);
	
			if(hitName == "stick2"){
				bonusScore = 1;
				StartCoroutine(numberAnim(2));
			}
			else {
				
				bonusScore = 0;
			}


		
			tempGamescore=tempGamescore+1+bonusScore;
			////changing leaderboard score
			if (tempGamescore > PlayerPrefs.GetInt ("GameScore")) {
				
				// Saved only when beating the stored best; SaveGame keeps the maximum as well.
				GameManager.SaveGame (tempGamescore);	
			}
			
			//stick generation
			stickGenerate = true;

			GetComponent<TrailRenderer> ().enabled = false;

			}


			
		}


	void OnCollisionEnter(Collision other) {

		//sides
		if(other.gameObject.name=="ground")
		{
			// Pushes sideways by a quarter of the turn, for example -300 gives a force of -75
			// along x, and again on each ground contact.
			rigidbody.AddForce(Vector3.right *(_guiTurndisplay)/4);


		}
	}
	
	
	
	void OnMouseDown() {
		if (!pauseBtnClicked) {
			startpos = Input.mousePosition;
			// Converts at the ball's depth so start and end points share one plane and
			// minSwipeDist is in world units.
			startpos.z = transform.position.z - Camera.main.transform.position.z;
			startpos = Camera.main.ScreenToWorldPoint(startpos);
			isTouchDown = true;
		}
	}
	
	
	
	
	void OnMouseUp() {
		if (!pauseBtnClicked) {
		
		if (!isTouchDown) {
			
			return;
				}
		Vector3 endPos= Input.mousePosition;
		endPos.z = transform.position.z - Camera.main.transform.position.z;
		endPos = Camera.main.ScreenToWorldPoint(endPos);
		float dist = Vector3.Distance (startpos, endPos);
		// Shorter swipes launch nothing but still clear isTouchDown, so a new press is needed.
		if (dist >= minSwipeDist) {

			//collider enabled
			rigidbody.isKinematic=false;
			
			// Direction from the end point back to the start point; a straight upward swipe gives
			// about -1.57 radians.
			float Angle = Mathf.Atan2 (startpos.y - endPos.y, startpos.x - endPos.x);
			// Clamping keeps every launch forward: straight up gives velocity (0, 4.75, 9.5),
			// while a downward swipe near +1.57 pins to -1.2 and gives about (-3.44, 4.75, 8.85).
			float clampedDir = Mathf.Clamp (Angle, -1.9f, -1.2f);
			float hitForce = minFlyHitForce;
			float upDirForce = minUpDir;
			float X = -Mathf.Cos (clampedDir);
			float Z = -Mathf.Sin (clampedDir);
			
			Vector3 FlyDir = new Vector3 (X, upDirForce , Z);
			rigidbody.velocity = FlyDir * hitForce;
			
			
			timestrip=true;
            
            //about ball method
            dirArrow.renderer.enabled = false;
			
			GetComponent<TrailRenderer> ().enabled = true;
                gameObject.audio.PlayOneShot(ballSwipeSound);
			}
				
			isTouchDown = false;

	
		}
	}
	
	
	void Update () {
		
		if (timestrip&&!pauseBtnClicked) {
			// Counts down only while flying and unpaused; smoothDeltaTime follows scaled time, so
			// each throw lasts about three game seconds.
			timeremain = timeremain - Time.smoothDeltaTime;
			if (timeremain < 0) {
				
				GetComponent<TrailRenderer>().enabled=false;
				
				rigidbody.isKinematic=true;
				// The ball goes back to its Start position and stays kinematic until the next
				// swipe.
				transform.position=Initialball;
				timeremain=3.0f;
				timestrip=false;
				
				_guiTurndisplay = turnBallmethod();
				turndecimal =  _guiTurndisplay/100;
				
				dirArrow.renderer.enabled=true;
				dirArrow.SendMessage("arrowRotate",turndecimal);

				// A hit keeps the score and swaps in a fresh stick; a miss resets the running
				// score to 0.
				if(stickGenerate){

						stickResetPosition();
				}
				else{
					tempGamescore = 0;
				
				}




		}
		}

		if (Time.frameCount % frameFrq == 0) {
			GC.Collect ();
				}



	}



		
		
}
