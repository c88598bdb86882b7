/*
 * Drives the main menu scene. Awake toggles the large ad banner and loads stored settings once per
 * process. Start records each button's resting scale, pins the corner controls to the top-left of
 * the view, and syncs the icons with the static Settings. Update raycasts at the pointer, enlarges
 * the pressed object, and runs a handler only when the release lands on that same object. Handlers
 * write Settings and persist through LocalStorage, the Facebook handlers chain init, login and
 * feed through SDK callbacks, and SendHttpRequest polls a WWW request with a timeout before
 * passing its text to a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using System;
using SimpleJSON;

public class MenuController : MonoBehaviour {
	/// <summary>
	/// Size of the visible camera area in world units, computed once in Start from the orthographic
	/// size and the screen aspect.
	/// </summary>
	private static float SCREEN_HEIGHT, SCREEN_WIDTH;

	#region cac icon nut
	public GameObject classicBt, marathonBt, connectFbBt, oldStyleBt, hdStyleBt,fruitStyleBt,otherStyleBt,cornerBt, musicBt, soundBt, helpBt, FBBt, rateBt;
	public GameObject settingsBt;
	
	public Sprite oldStyleOn, oldStyleOff, hdStyleOn,hdStyleOff, fruitStyleOn,fruitStyleOff ,otherStyleOn,otherStyleOff, musicOn, musicOff, soundOn, soundOff;
	/// <summary>
	/// Resting scales captured in Start so that mouse-up can undo the 6% enlargement applied on
	/// press.
	/// </summary>
	private Vector3 classicScl, marathonScl, connectFbScl, oldStyleScl, hdStyleScl,fruitStyleScl,otherStyleScl, cornerScl, musicScl, soundScl, helpScl, FBScl, rateScl;
	private Vector3 settingsScl;
	#endregion

	/// <summary>
	/// Target scales for the corner background animation; the minimum has zero x and y, which
	/// collapses it, while z stays 1.
	/// </summary>
	static Vector3 CORNER_BG_MAX_SCL = new Vector3 (1.747727f, 1.747727f, 1f);
	static Vector3 CORNER_BG_MIN_SCL = new Vector3 (0f, 0f, 1f);
	
	public GameObject cornerBg, homeBg;
	public GameObject guideLayer;
	/// <summary>
	/// Object hit at mouse-down; a release fires a handler only over this same object, so pressing
	/// one button and releasing over another does nothing.
	/// </summary>
	GameObject selectedObj;
	private static Vector3 ACTIVE_POS_CLASSIC = new Vector3 (-2.58f, -2.3f, -1f);
	private static Vector3 ACTIVE_POS_HD = new Vector3(-0.86f, -2.3f, -1f);
	private static Vector3 ACTIVE_POS_FRUIT = new Vector3(2.58f, -2.3f, -1f);
	private static Vector3 ACTIVE_POS_OTHERS = new Vector3(0.86f, -2.3f, -1f);

	/// <summary>
	/// Whether the corner panel should be expanded; UpdateCornerBg reads it to choose its target
	/// scale.
	/// </summary>
	bool cornerOn;

	public GameObject logText;
	public Sprite homeBgSpr;
	
	AudioSource buttonClick;
	
	/// <summary>
	/// Seconds SendHttpRequest waits before giving up and passing null to its callback.
	/// </summary>
	static float maxWaitingTime = 15;

	#region FB related properties
	public bool IncludeFeedProperties = false;
	protected string lastResponse = string.Empty;
	/// <summary>
	/// Passed to the feed call only when IncludeFeedProperties is set; otherwise the feed gets null
	/// properties.
	/// </summary>
	Dictionary<string,string[]> FeedProperties = new Dictionary<string, string[]> ();
	
	#endregion
	
	void Awake() {
		AdmobUtils.showAdmobBanner ();
		// Loads the large banner when none exists and destroys it when one does, so it alternates
		// on each menu Awake.
		if (AdmobUtils.hugeBannerView == null) {
			AdmobUtils.loadHugeBanner();
		} else {
			AdmobUtils.destroyHugeBanner();
		}
		// Settings.opened is static and survives scene loads, so LocalStorage.Init runs only on
		// the first menu load of the process.
		if (Settings.opened == false) {
			Settings.opened = true;
			LocalStorage.Init();
		}
		cornerOn = false;
	}

	void Start () {
		classicScl = classicBt.transform.localScale;
		marathonScl = marathonBt.transform.localScale;
		connectFbScl = connectFbBt.transform.localScale;
		oldStyleScl = oldStyleBt.transform.localScale;
		hdStyleScl = hdStyleBt.transform.localScale;
		fruitStyleScl = fruitStyleBt.transform.localScale;
		otherStyleScl = otherStyleBt.transform.localScale;
		cornerScl = cornerBt.transform.localScale;
		musicScl = musicBt.transform.localScale;
		soundScl = soundBt.transform.localScale;
		helpScl = helpBt.transform.localScale;
		FBScl = FBBt.transform.localScale;
		rateScl = rateBt.transform.localScale;
		settingsScl = settingsBt.transform.localScale;

		// An orthographic size is half the view height. For example, size 5 on a 1280x720 screen
		// gives a height of 10 and a width of 10*1280/720 ≈ 17.78.
		SCREEN_HEIGHT = Camera.main.camera.orthographicSize * 2;
		SCREEN_WIDTH = SCREEN_HEIGHT * Screen.width / Screen.height;

		// Button and background share x/y, 0.3 units in from the top-left corner, so the
		// background grows and shrinks around the button's spot; they differ only in depth.
		Vector3 cornerBtPos = new Vector3 (-SCREEN_WIDTH / 2 + 0.3f, SCREEN_HEIGHT / 2 - 0.3f, -5f);
		Vector3 cornerBgPos = new Vector3 (-SCREEN_WIDTH / 2 + 0.3f, SCREEN_HEIGHT / 2 - 0.3f, -1f);
		cornerBt.transform.position = cornerBtPos;
		cornerBg.transform.position = cornerBgPos;

		buttonClick = GetComponent<AudioSource>();
		//homeBg
		float xRat = SCREEN_WIDTH / homeBgSpr.bounds.size.x;
		float yRat = SCREEN_HEIGHT / homeBgSpr.bounds.size.y;
		Vector3 rate = new Vector3 ();
		if (xRat > yRat) {
			rate.x = rate.y = xRat;
		} else {
			rate.x = rate.y = yRat;
		}
		rate.z = 1;
		homeBg.transform.localScale = rate;

		// Brings the sprites in line with the settings loaded in Awake.
		UpdateAllStyleIcons ();
		UpdateMusicIcon ();
		UpdateSoundIcon ();
	}
	
	void Update () {
		// Escape closes the guide if it is open and quits the application otherwise.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (guideLayer.activeSelf) {
				Settings.playSound (buttonClick);
				guideLayer.SetActive (false);
			} else {
				Application.Quit ();
			}
		} else if (Input.GetMouseButtonDown (0)) {
			// A tap while the guide is showing only dismisses it, and no button is pressed on that
			// tap.
			if (guideLayer.activeSelf) {
				Settings.playSound (buttonClick);
				guideLayer.SetActive (false);
			} else {
				// Takes the first hit that has a collider, records it as the pressed object and
				// enlarges it by 6%.
				selectedObj = null;
				Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				RaycastHit2D[] hits = Physics2D.RaycastAll (mousePos, Vector2.zero);
				foreach (RaycastHit2D hit in hits) {
					if (hit.collider != null) {
						GameObject obj = hit.collider.gameObject;
						selectedObj = obj;
						obj.transform.localScale = obj.transform.localScale * 1.06f;
						break;
					}
				}
			}
		} else if (Input.GetMouseButtonUp (0)) {
			// Every button returns to its resting scale on release, wherever the release happens.
			classicBt.transform.localScale = classicScl;
			marathonBt.transform.localScale = marathonScl;
			connectFbBt.transform.localScale = connectFbScl;
			oldStyleBt.transform.localScale = oldStyleScl;
			hdStyleBt.transform.localScale = hdStyleScl;
			fruitStyleBt.transform.localScale = fruitStyleScl;
			otherStyleBt.transform.localScale = otherStyleScl;
			cornerBt.transform.localScale = cornerScl;
			musicBt.transform.localScale = musicScl;
			soundBt.transform.localScale = soundScl;
			helpBt.transform.localScale = helpScl;
			FBBt.transform.localScale = FBScl;
			rateBt.transform.localScale = rateScl;
			settingsBt.transform.localScale = settingsScl;
			Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			RaycastHit2D[] hits = Physics2D.RaycastAll (mousePos, Vector2.zero);
			// selectedObj is cleared after the first collider hit, so at most one handler runs per
			// release.
			foreach (RaycastHit2D hit in hits) {
				if (hit.collider != null) {
					if (hit.collider.gameObject == classicBt && selectedObj == classicBt) {
						OnClassicClick ();
					} else if (hit.collider.gameObject == marathonBt && selectedObj == marathonBt) {
						OnMarathonClick ();
					} else if (hit.collider.gameObject == connectFbBt && selectedObj == connectFbBt) {
						OnFbConnectClick ();
					} else if (hit.collider.gameObject == oldStyleBt && selectedObj == oldStyleBt) {
						OnOldStyleClick ();
					} else if (hit.collider.gameObject == hdStyleBt && selectedObj == hdStyleBt) {
						OnHDStyleClick ();
					} else if (hit.collider.gameObject == fruitStyleBt && selectedObj == fruitStyleBt) {
						OnFruitStyleClick ();
					} else if (hit.collider.gameObject == otherStyleBt && selectedObj == otherStyleBt) {
						OnShitStyleClick ();
					} else if (hit.collider.gameObject == cornerBt && selectedObj == cornerBt) {
						OnCornerClick ();
					} else if (hit.collider.gameObject == musicBt && selectedObj == musicBt) {
						OnMusicClick ();
					} else if (hit.collider.gameObject == soundBt && selectedObj == soundBt) {
						OnSoundClick ();
					} else if (hit.collider.gameObject == settingsBt && selectedObj == settingsBt) {
						OnSettingsClick ();
					} else if (hit.collider.gameObject == helpBt && selectedObj == helpBt) {
						OnHelpClick ();
					} else if (hit.collider.gameObject == FBBt && selectedObj == FBBt) {
						OnFBClick ();
					} else if (hit.collider.gameObject == rateBt && selectedObj == rateBt) {
						OnRateClick ();
					}
					selectedObj = null;
				}
			}
		}
	}

	/// <summary>
	/// The four style handlers share one pattern: set the type, show a label, refresh the icons,
	/// then persist the choice so it survives a restart.
	/// </summary>
	void OnOldStyleClick() {
		Settings.playSound (buttonClick);
		Settings.type = Settings.OLD_TYPE;
		logText.GetComponent<TextMesh>().text = "Mode: Old Type";
		UpdateAllStyleIcons ();
		LocalStorage.type = Settings.OLD_TYPE;
		LocalStorage.Save ();
	}

	void OnHDStyleClick() {
		Settings.playSound (buttonClick);
		Settings.type = Settings.HD_TYPE;
		logText.GetComponent<TextMesh>().text = "Mode: HD Type";
		UpdateAllStyleIcons ();
		LocalStorage.type = Settings.HD_TYPE;
		LocalStorage.Save ();
	}

	void OnFruitStyleClick() {
		Settings.playSound (buttonClick);
		Settings.type = Settings.FRUIT_TYPE;
		logText.GetComponent<TextMesh>().text = "Mode: Fruit Type";
		UpdateAllStyleIcons ();
		LocalStorage.type = Settings.FRUIT_TYPE;
		LocalStorage.Save ();
	}

	void OnShitStyleClick() {
		Settings.playSound (buttonClick);
		Settings.type = Settings.SHIT_TYPE;
		logText.GetComponent<TextMesh>().text = "Mode: Shit Type";
		UpdateAllStyleIcons ();
		LocalStorage.type = Settings.SHIT_TYPE;
		LocalStorage.Save ();
	}
	void OnSettingsClick() {
		Settings.playSound (buttonClick);
	}
	void OnHelpClick() {
		Settings.playSound (buttonClick);
		guideLayer.SetActive (true);
	}
	void OnFBClick() {
		Settings.playSound (buttonClick);
	}
	void OnRateClick() {
		Settings.playSound (buttonClick);
		RateUtils.Rate ();
	}
	
	/// <summary>
	/// The mode is set before LoadLevel so the game scene can read it; GAME_CLASSIC is scene index
	/// 1.
	/// </summary>
	public void OnClassicClick() {
		Settings.playSound (buttonClick);
		Settings.mode = Settings.CLASSIC_MODE;
		Application.LoadLevel (Settings.GAME_CLASSIC);
	}
	
	public void OnFbConnectClick() {
		Settings.playSound (buttonClick);
		// Checks run in order: a logged-in user goes straight to the feed, an uninitialized SDK is
		// initialized (and OnInitComplete then logs in), and an initialized SDK without a login
		// goes to login.
		if(FB.IsLoggedIn == true) {
			this.CallFBFeed();
		} else if (FB.IsInitialized == false) {
			this.CallFBInit();
		} else if(FB.IsLoggedIn == false) {
			this.CallFBLogin();
		}
	}
	
	void OnMarathonClick() {
		Settings.playSound (buttonClick);
		Settings.mode = Settings.MARATHON_MODE;
		Application.LoadLevel (Settings.GAME_MARATHON);
	}

	/// <summary>
	/// Flips the static flag, updates its icon and writes it to LocalStorage.
	/// </summary>
	void OnMusicClick() {
		Settings.playSound (buttonClick);
		Settings.music = !Settings.music;
		UpdateMusicIcon ();
		LocalStorage.music = Settings.music;
		LocalStorage.Save ();
	}

	void UpdateMusicIcon() {
		Sprite sprite = Settings.music == true ? musicOn : musicOff;
		musicBt.GetComponent<SpriteRenderer>().sprite = sprite;
	}

	void OnSoundClick() {
		// The click plays before the toggle, so switching sound off still clicks and switching it
		// on is silent.
		Settings.playSound (buttonClick);
		Settings.sound = !Settings.sound;
		UpdateSoundIcon ();
		LocalStorage.sound = Settings.sound;
		LocalStorage.Save ();
	}
	
	void UpdateSoundIcon() {
		Sprite sprite = Settings.sound == true ? soundOn : soundOff;
		soundBt.GetComponent<SpriteRenderer>().sprite = sprite;
	}
	
	void OnCornerClick () {
		Settings.playSound (buttonClick);
		cornerOn = !cornerOn;
		StartCoroutine (UpdateCornerBg (0.2f));
	}

	/// <summary>
	/// Lerps from the current scale, so a tap mid-animation reverses from wherever it is. For
	/// example, 0.1 s into a 0.2 s run the fraction is 0.5. The loop stops before the fraction
	/// reaches 1, so the last line snaps to the exact target.
	/// </summary>
	IEnumerator UpdateCornerBg(float overTime) {
		float startTime = Time.time;
		Vector3 scl = cornerBg.transform.localScale;
		Vector3 target;
		if (cornerOn == true) {
			target = CORNER_BG_MAX_SCL;
		} else {
			target = CORNER_BG_MIN_SCL;
		}
		while(Time.time < (startTime + overTime)) {
			cornerBg.transform.localScale = Vector3.Lerp(scl, target, (Time.time - startTime) / overTime);
			yield return null;
		}
		cornerBg.transform.localScale = target;
	}

	/// <summary>
	/// Exactly one style icon shows its "on" sprite; a type outside 0–3 leaves all four sprites as
	/// they are.
	/// </summary>
	void UpdateAllStyleIcons() {
		if (Settings.type == Settings.OLD_TYPE) {
			oldStyleBt.GetComponent<SpriteRenderer>().sprite = oldStyleOn;
			hdStyleBt.GetComponent<SpriteRenderer>().sprite = hdStyleOff;
			fruitStyleBt.GetComponent<SpriteRenderer>().sprite = fruitStyleOff;
			otherStyleBt.GetComponent<SpriteRenderer>().sprite = otherStyleOff;
		} else if (Settings.type == Settings.HD_TYPE) {
			oldStyleBt.GetComponent<SpriteRenderer>().sprite = oldStyleOff;
			hdStyleBt.GetComponent<SpriteRenderer>().sprite = hdStyleOn;
			fruitStyleBt.GetComponent<SpriteRenderer>().sprite = fruitStyleOff;
			otherStyleBt.GetComponent<SpriteRenderer>().sprite = otherStyleOff;
		} else if (Settings.type == Settings.FRUIT_TYPE) {
			oldStyleBt.GetComponent<SpriteRenderer>().sprite = oldStyleOff;
			hdStyleBt.GetComponent<SpriteRenderer>().sprite = hdStyleOff;
			fruitStyleBt.GetComponent<SpriteRenderer>().sprite = fruitStyleOn;
			otherStyleBt.GetComponent<SpriteRenderer>().sprite = otherStyleOff;
		} else if (Settings.type == Settings.SHIT_TYPE) {
			oldStyleBt.GetComponent<SpriteRenderer>().sprite = oldStyleOff;
			hdStyleBt.GetComponent<SpriteRenderer>().sprite = hdStyleOff;
			fruitStyleBt.GetComponent<SpriteRenderer>().sprite = fruitStyleOff;
			otherStyleBt.GetComponent<SpriteRenderer>().sprite = otherStyleOn;
		} 
	}
	#region
	void ActiveFull() {
	}

	/// <summary>
	/// Waits for the request to finish. A body that trims to a positive integer (for example "1")
	/// switches to OLD_TYPE, sets full_active and persists both; "0", a non-number or an error
	/// changes nothing.
	/// </summary>
	IEnumerator RequestActive(WWW www) {
		yield return www;
		if (www.error == null) {
			Debug.Log ("WWW Ok!: " + www.data);
			if (!www.data.Trim().Equals (string.Empty)) {
				int isActive = 0;
				bool canConvert = int.TryParse (www.data.Trim (), out isActive);
				if (canConvert == true && isActive > 0) {
					Settings.type = Settings.OLD_TYPE;
					Settings.full_active = true;
					ActiveFull ();
					UpdateAllStyleIcons ();
					LocalStorage.full_active = true;
					LocalStorage.type = Settings.type;
					LocalStorage.Save ();
				}
			}
		} else {
			Debug.Log ("WWW Error: "+ www.error);    
		}    
	}
	#endregion

	#region FB Call API
	void CallFBInit() {
		// Completion goes to OnInitComplete, which starts the login, and visibility changes go to
		// OnHideUnity.
		FB.Init(this.OnInitComplete, this.OnHideUnity, null);
	}
	
	void OnInitComplete() {
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		this.CallFBLogin();
	}
	
	/// <summary>
	/// Pauses the game while the SDK's UI covers it and disables the connect button's collider so
	/// it can't be tapped again until the game is shown.
	/// </summary>
	void OnHideUnity(bool isGameShown) {
		Debug.Log("Is game showing? " + isGameShown);
		if(!isGameShown) {
			// pause the game - we will need to hide
			Time.timeScale = 0;
			connectFbBt.collider2D.enabled =false;
		} else {
			// start the game back up - we're getting focus again
			Time.timeScale = 1;
			connectFbBt.collider2D.enabled =true;
		}
	}
	
	void CallFBLogin() {
		FB.Login("public_profile,email,user_friends", LoginCallback);
	}
	
	void CallFBLoginForPublish() {
		FB.Login("publish_actions", this.LoginCallback);
	}
	
	/// <summary>
	/// Records the response text, or the error text, in lastResponse. When logged in, it parses the
	/// text and opens the feed if is_logged_in is true. The log text is then overwritten with
	/// lastResponse wrapped at 80 characters.
	/// </summary>
	void LoginCallback(FBResult result) {
		if(result.Error != null) {
			lastResponse = "Error Response:\n" + result.Error;
		}
		else if(!FB.IsLoggedIn) {
			lastResponse = result.Text;
		}
		else {
			lastResponse = result.Text;
			JSONNode data = ProcessDataFromServer(result.Text);
			if(data != null) {
				bool isLoggedIn = data["is_logged_in"].AsBool;
				if(isLoggedIn == true) {
					this.CallFBFeed();
				} else {
					logText.GetComponent<TextMesh>().text = result.Text;
				}
			}
		}
		
		string stringResult = string.Empty;
		int blockSize = 80;
		// Example: 200 characters give loop passes at 80 and 160, emitting 0–79 and 80–159;
		// blockSize ends at 240, so the final Substring(160) adds the last 40 characters.
		for (blockSize = 80; blockSize < lastResponse.Length; blockSize += 80) {
			stringResult += lastResponse.Substring(blockSize - 80, 80) + "\n";
		}
		Debug.Log (lastResponse);
		stringResult += lastResponse.Substring (blockSize - 80);
		logText.GetComponent<TextMesh>().text = stringResult;
	}
	
	void CallFBFeed() {
		Dictionary<string,string[]> fp = null;
		if(this.IncludeFeedProperties) {
			fp = FeedProperties;
		}
		FB.Feed (
			link:"https://play.google.com/store/apps/details?id=com.connect.animalonet",
			linkName:"Onet Deluxe", 
			linkCaption:"Onet Deluxe Puzzle for Mobile!",
			linkDescription:"Onet Deluxe Puzzle with many new challenges!",
			properties:fp
			);
	}
	
	void CallFBLogout() {
		FB.Logout();
	}
	#endregion
	#region Login API
	public void LoginServer(string userId, string accessToken) {
		// The key is an MD5 from Utils over the user id and token; the query string is built by
		// plain concatenation.
		string key = Utils.GetSecretKey (userId, accessToken);
		string url = Settings.LOGIN_URL + "?secret=" + key + "&user_id=" + userId + "&access_token=" + accessToken;
		StartCoroutine (SendHttpRequest (url, LoginServerCallback));
	}

	/// <summary>
	/// A positive code or unparseable data means failure. Otherwise the session and user id are
	/// stored in LocalStorage.instance and shown.
	/// </summary>
	public void LoginServerCallback(string data) {
		JSONNode jsonData = ProcessDataFromServer (data);
		if (jsonData != null) {
			int code = jsonData ["code"].AsInt;
			if (code > 0) {
				logText.GetComponent<TextMesh>().text = "Login Failed!";
			} else {
				string session = jsonData ["session"].Value;
				string user_id = jsonData ["user_id"].Value;
				LocalStorage.instance["session"] = session;
				LocalStorage.instance["user_id"] = user_id;
				logText.GetComponent<TextMesh>().text = "Login OK! Session=" + session + "; user_id=" + user_id;
			}
		} else {
			logText.GetComponent<TextMesh>().text = "Login Failed!";
		}
	}

	public delegate void CallbackFunction(string message);
	/// <summary>
	/// Polls once per frame and adds the frame's deltaTime. Time.deltaTime is scaled, so while
	/// OnHideUnity holds timeScale at 0 the timeout does not advance. On timeout or error the
	/// callback gets null, and the request is disposed after the callback returns.
	/// </summary>
	public IEnumerator SendHttpRequest(string url, CallbackFunction callback) {
		WWW www = new WWW (url);
		float timer = 0;
		bool failed = false;
		while(!www.isDone) {
			if(timer > maxWaitingTime) {
				failed = true;
				break;
			}
			timer +=Time.deltaTime;
			yield return null;
		}
		if(!failed && string.IsNullOrEmpty(www.error)) {
			callback(www.text);
		} else {
			callback(null);
		}
		www.Dispose();
	}

	/// <summary>
	/// Returns null for null or empty input or when parsing yields null, and logs the raw text and
	/// the parsed node otherwise.
	/// </summary>
	public JSONNode ProcessDataFromServer(string data) {
		if (!string.IsNullOrEmpty (data)) {
			Debug.Log (data);
			JSONNode N = JSONNode.Parse (data);
			Debug.Log (N);
			if (N != null) {
				return N;
			}
		}
		return null;
	}
	#endregion
}
