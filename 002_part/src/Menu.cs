/*
 * Runs the game's front-end scene as a state machine: handlers and input only assign `state`, and
 * `Update` compares it with `lastState` so the hide-and-draw work for a screen runs once, on the
 * frame the state changes. `Awake` loads purchase and item flags from PlayerPrefs and derives the
 * unlock flags from the per-level keys. `Start` restores settings, wires every button callback and
 * picks the first screen: a new calendar day leads to the daily reward, and the other cases are a
 * pending character announcement, an ad, or the main menu. Each frame the map and store scroll the
 * camera rig along Z from touch, mouse or keys. Purchases go out through `purchase` and come back
 * into `purchaseSucceeded`, which grants the goods and writes them to PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ITween;
using RollerRally;
using cn.sharesdk.unity3d;

/// <summary>
/// A single MonoBehaviour that owns all menu state. The dialogs, buttons, cameras and transforms it
/// uses come from the inspector, and `Start` connects the buttons to the handlers below.
/// </summary>
[Serializable]
public class Menu : MonoBehaviour
{
	/// <summary>
	/// When true, `purchase` grants the item at once through `purchaseSucceeded` and no store
	/// request is made. `Awake` also keeps the inspector-assigned `leaderboardManager` and does not
	/// fetch the shared Swarm instance.
	/// </summary>
	public bool isTestVersion;
	/// <summary>
	/// Turns on the joystick confirm handling at the top of `Update`. It also turns on arrow-key
	/// and joystick scrolling for the map and the store; the Windows editor gets that scrolling
	/// either way.
	/// </summary>
	public  bool isHdtvVersion;
	
	//Map stuff
	private MenuState state;
	public GUISkin guiSkin;
	public Transform mapTop;
	public Transform mapBottom;
	public Transform storeTop;
	public Transform storeBottom;
	float targetZ;
	bool canSwipe;
	bool showIcons = true;
	/// <summary>
	/// Z distance that is added to the rig's position each frame while the map or store is shown.
	/// Keys or touch drags set it, it decays toward zero every frame, and `MoveToSky` clears it.
	/// </summary>
	float inertia;
	
	/// <summary>
	/// Ordered so that a level number N maps to element N-1: `CurrentLevel` 1 is element 0. Each
	/// button has a collider that raycasts hit, and a "Click" message is sent to it.
	/// </summary>
	public GameObject[] levelButtons;
	
	//Level Dialog
	bool ghostRecodingExists;
	int stars;
	float bestTime;
	float bestTrip;
	int bestScore;
	string levelTitle;
	string levelToLoad;
	bool hasGoldenCarrot;
	
	//Sounds
	public AudioClip buttonSound;
	public AudioClip negativeButtonSound;
	public AudioClip slideUpSound;
	public AudioClip slideDownSound;
	public AudioClip characterUnlockSound;
	public AudioClip coinSound;
	public AudioClip bunnyWelcome;
	public AudioClip olafWelcome;
	public AudioClip arnieWelcome;
	public AudioClip gertWelcome;
	public AudioSource music;
	
	/// <summary>
	/// Keyed by "Iko", "Arnie", "Olof" and "Gert"; Iko is always true. Note that Gert's PlayerPrefs
	/// key is "GertieUnlocked". The pref goes 0 (locked), then 1 (unlocked but not yet announced),
	/// then 2 (announced), and any value of 1 or more counts as unlocked here.
	/// </summary>
	Dictionary<string, bool> unlockedDict;
	
	//Store Stuff
	public Camera characterCam;
	public Transform characterTurntable;
	/// <summary>
	/// Ranges over 0..3 and wraps in `SpinLeft` and `SpinRight`. The turntable's yaw is this index
	/// times 90 degrees, and the index picks both the character name and the page shown in the
	/// shop.
	/// </summary>
	int selectedCharacterIndex;
	/// <summary>
	/// The last confirmed choice. `OnShopBackBtn` puts it back so that browsing without buying
	/// leaves the selection unchanged.
	/// </summary>
	int lastSelectedCharacter;
	public GameObject[] characterModels;
	public Texture2D[] characterBios;
	/// <summary>
	/// Set while a turntable rotation coroutine runs. Further spin requests are dropped until it is
	/// cleared, which keeps the index and the yaw in step.
	/// </summary>
	bool spinning;
	
	/// <summary>
	/// These counts start at zero on every scene load and grow only through `AddGoldMedal` and its
	/// sibling methods. Reaching 15 gold unlocks Gert.
	/// </summary>
	int goldMedals;
	int silverMedals;
	int bronzeMedals;
	int totalGoldenCarrots;
	
	int zone1Scores;
	int zone2Scores;
	int zone3Scores;
	int zone4Scores;
	
	//Settings Menu
	Rect leftBarTarget;
	Rect leftBarRect;
	bool muteMusic;
	bool muteSound;
	Rect rightBarTarget;
	Rect rightBarRect;
	
	//Credits Stuff
	public Texture background;
	/// <summary>
	/// Screen size as this code uses it. A 2048-pixel-wide screen is stored as 1024x768, and the
	/// height divides touch drags in `Update`.
	/// </summary>
	int screenWidth;
	int screenHeight;
	
	//Control stuff
	public Texture2D oneTouchControls;
	public Texture2D multiTouchControls;
	/// <summary>
	/// Control scheme choice, either 0 or 1. `SetController` changes it in memory, and it is only
	/// written to PlayerPrefs by `OnControllerConfirmed`.
	/// </summary>
	int useButtonControls;
	
	//Instructions Stuff
	public Texture2D[] instructionTexs;
	int instructionIndex;
	
	float creditsY;
	float creditsInertia;
	
	public AudioClip titleMusic;
	public AudioClip mapMusic;
	public Texture2D loadingTexture;
	/// <summary>
	/// Time of the last accepted click or menu button. A mouse release on the map within 0.5 s of
	/// it is ignored, so a press that opened the map or closed a dialog does not also select a
	/// level.
	/// </summary>
	float lastClick;
	/// <summary>
	/// Text such as "40%", built in `Start` and passed to the map info panel.
	/// </summary>
	string percentageComplete;
	
	float infoBoxX;
	float infoBoxTarget;
	
	GUIStyle detailsGuiStyle;
	
	bool loadLevelBool;
	
	/// <summary>
	/// Receives every real purchase request. The store's answer is expected to come back through
	/// `purchaseSucceeded`, `purchaseFailed` or `purchaseCancelled`.
	/// </summary>
	public AbstractLeaderboard leaderboardManager;
	float shadowAmount;
	/// <summary>
	/// True only when all 30 level keys exist, set by `JudgeAllLevelUnlocked` or `UnlockAllScene`.
	/// </summary>
	public bool isAllLevelHasBeenUnlocked;
	/// <summary>
	/// In-memory item counts mirrored in PlayerPrefs. Each `Add...Item` method adds to one of them
	/// and saves the new total.
	/// </summary>
	int rebornItem;
	int boostItem;
	int teleportItem;
	int shieldItem;
	public Youmi youmi;
	/// <summary>
	/// Loaded from "AdBeRemoved". `Start` also sets it to true, for this session only, when the
	/// remote "AdSwitch" parameter is "0" or empty.
	/// </summary>
	bool isAdBeRemoved;
	/// <summary>
	/// Set only on the first calendar day the menu sees, that is when KeepPlayDays was 0.
	/// `MoveToMap` then plays the long pan once and clears the flag.
	/// </summary>
	bool firstTimePlay;
	public PlayerChanger player;
	
	public string unlockMessage;
	
	public Dlg mainMenu;
	/// <summary>
	/// The state whose transition last ran. Both fields start at the enum default, so no transition
	/// runs until `state` is given a different value.
	/// </summary>
	MenuState lastState;
	public Btn startBtn;
	public Btn settingBtn;
	public Btn optionBtn;
	public Btn weiboBtn;
	public Btn wechatBtn;
	public Btn shopBtn;
	public Btn adBtn;
	public ToggleBtn musicBtn;
	public ToggleBtn sfxBtn;
	public Btn controlBtn;
	public Btn resetBtn;
	public Btn shareBtn;
	public Btn helpBtn;
	public Btn infoBtn;
	public Btn quitBtn;
	public Btn introBtn;
	/// <summary>
	/// Open flags for the two sub-button groups. The toggle handlers flip them, and every hide path
	/// clears them so the next press opens the group again.
	/// </summary>
	public bool isSettingOpening;
	public bool isOptionOpening;
	public GameObject obstacle;
	/// <summary>
	/// Share payload used by the share menu and by Weibo. `weChatContent` carries only the text,
	/// title, description and image path.
	/// </summary>
	Hashtable content = new Hashtable();
    Hashtable weChatContent = new Hashtable();
    public Dlg storeUI;
    public Store store;
    public StoreInfoDlg storeInfoDlg;
    public Transform mapCamPos;
    public Transform storeCamPos;
    public ControlDlg controlDlg;
    public MapInfoDlg mapInfoPanel;
    public Dlg mapUI;
	/// <summary>
	/// Read from PlayerPrefs and cleared in the same step in `Start`, so the walk to the next level
	/// in `GoToMap` plays only once per unlock.
	/// </summary>
	bool newLevelUnlocked;
	public ShopUI shopUI;
	public Dlg removeAdDlg;
	public Dlg creditsDlg;
	public Dlg unlockCharacterDlg;
	public Dlg endlessLevelDlg;
	/// <summary>
	/// True once time mode is bought or earned, mirrored in the "UnlockedTimeMode" pref.
	/// </summary>
	public bool isPaidTimeMode;
	public LevelDlg levelDlg;
	public Dlg timeModeDlg;
	public Dlg unlockSceneDlg;
	public TutorialDlg helpDlg;
	public Dlg resetDlg;
	public Dlg quitDlg;
	public DailyDlg dailyDlg;
	/// <summary>
	/// Date of the last launch as a short date string. `Start` compares it with today's string to
	/// detect a new calendar day.
	/// </summary>
	public string lastPlayDay = string.Empty;
	/// <summary>
	/// Incremented once per new calendar day in `Start` and stored in "KeepPlayDays". Nothing in
	/// this class resets it. The daily reward text and the Gert unlock at 20 days both read it.
	/// </summary>
	public int keepPlayedDay;
	public Dlg payAllDlg;
	
	/// <summary>
	/// Gives the info box's position and target the same start value, so it begins at rest.
	/// </summary>
	public Menu()
	{
		infoBoxX = -screenHeight*0.25f;
		infoBoxTarget = -screenHeight*0.25f;
	}
	
	/// <summary>
	/// Runs before `Start`. It must build `unlockedDict` here, because `Start` can call
	/// `UnlockOlof` and `UnlockArnie`, which write into that dictionary.
	/// </summary>
	public virtual void Awake()
	{
		TextManager.Init();
		// Each boolean flag is stored in PlayerPrefs as the int 1 for true, and a missing key
		// reads as 0, which is false.
		isPaidTimeMode = (PlayerPrefs.GetInt("UnlockedTimeMode", 0) == 1) ? true : false;
		rebornItem = PlayerPrefs.GetInt("RebornItem", 0);
		boostItem = PlayerPrefs.GetInt("BoostItem", 0);
		teleportItem = PlayerPrefs.GetInt("TeleportItem", 0);
		shieldItem = PlayerPrefs.GetInt("ShieldItem", 0);
		isAdBeRemoved = (PlayerPrefs.GetInt("AdBeRemoved", 0) == 1) ? true : false;
		
		// These checks only read the existing level keys and set the derived
		// "Good...HasBeenBought", "UnlockedAllLevel" and time-mode flags; they never create level
		// keys.
		JudgeAllLevelUnlocked();
		
		CheckLevelsInSceneHasBeenUnlocked(1);
		CheckLevelsInSceneHasBeenUnlocked(2);
		CheckLevelsInSceneHasBeenUnlocked(3);
		CheckLevelsInSceneHasBeenUnlocked(4);
		CheckAllTimeModeHasBeenUnlocked();
		
   		unlockedDict = new Dictionary<string, bool>();
		unlockedDict.Add("Iko",true);
		// `>= 1` treats both 1 (just unlocked) and 2 (already announced) as unlocked.
		unlockedDict.Add("Arnie",PlayerPrefs.GetInt("ArnieUnlocked",0) >= 1 ? true : false);
		unlockedDict.Add("Olof",PlayerPrefs.GetInt("OlofUnlocked",0) >= 1 ? true : false);
		unlockedDict.Add("Gert",PlayerPrefs.GetInt("GertieUnlocked",0) >= 1 ? true : false);
		
		// A test build keeps whatever manager was assigned in the inspector, which `purchase`
		// bypasses anyway.
		if(!isTestVersion) leaderboardManager = SwarmConnectLeaderboard.Instance;
		

		// Time scale is set back to 1 in case the previous scene left it changed; the purchase
		// callbacks also restore it.
		Time.timeScale = 1;
		Resources.UnloadUnusedAssets();
		useGUILayout = false;
		// `guiSkin` must be assigned and must contain a "label" style for this line to succeed.
		detailsGuiStyle = guiSkin.GetStyle("label");
	}

	// Use this for initialization
	public virtual IEnumerator Start ()
	{
		// Caches the screen size once. A 2048-wide display is handled as 1024x768, which halves
		// the height used to scale touch drags.
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		if(Screen.width==2048)
		{
			screenWidth = 1024;
			screenHeight = 768;
		}

		shadowAmount = screenHeight*0.006f ;
		// Sound effects and music have separate flags, and each mutes its own audio source. The
		// prefs store 1 for muted.
		if(PlayerPrefs.GetInt("MuteSound")==1)
		{
			muteSound = true;
			audio.mute = true;
		}
		else
		{
		  muteSound = false;
		  audio.mute = false;
		}
		
		if(PlayerPrefs.GetInt("MuteMusic")==1)
		{
			muteMusic = true;
			music.mute = true;
		}
		else
		{
		  muteMusic = false;
		  music.mute = false;
		}

		// The saved index sets the turntable yaw: 0→0°, 1→90°, 2→180°, 3→270°. Any other value
		// leaves the yaw as it is.
		selectedCharacterIndex = PlayerPrefs.GetInt("CharacterSelected",0);
		lastSelectedCharacter = selectedCharacterIndex;
		//Set character from saved index
		if(selectedCharacterIndex==0){
			Vector3 angles = characterTurntable.eulerAngles;
			angles.y=0;
			characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==1){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=90;
				characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==2){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=180;
				characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==3){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=270;
				characterTurntable.eulerAngles = angles;
				}
		
		// Defaults to 0 when the player has never confirmed a control scheme.
		useButtonControls = PlayerPrefs.GetInt("UseButtonControls",0);
		
		// `totalScore` starts from the golden carrot total; medals are added after the next frame.
		int totalScore = 0;
		totalGoldenCarrots = PlayerPrefs.GetInt("TotalGoldenCarrots");
		totalScore += totalGoldenCarrots;
		// Unlocking by progress: 10 or more golden carrots unlocks Olof, and 2000 or more coins
		// unlocks Arnie. Both calls do nothing if the character is already unlocked.
		if(totalGoldenCarrots>=10)UnlockOlof();
		
		int totalCoins= PlayerPrefs.GetInt("TotalCoins");
		if(totalCoins>=2000)UnlockArnie();
		
		// Waits one frame, so medal counts added by `AddGoldMedal` and its siblings during that
		// frame are included below.
		yield return null;
		
		// Integer division: three silver medals count as 1 and five bronze count as 1. Example: 8
		// carrots, 5 gold, 3 silver and 6 bronze give 8+5+1+2 = 16.
		totalScore += goldMedals;
		totalScore += silverMedals/2;
		totalScore += bronzeMedals/3;
		
		// Continuing the example, 16/40×100 = 40, formatted with no decimals as "40%".
		percentageComplete = ((totalScore/40f)*100).ToString("f0")+"%";
	
		// Connects each button to its handler. This must happen before the player can press
		// anything, since the buttons carry no other action.
		startBtn.Init(OnStartBtn);
		settingBtn.Init(OnSettingBtn);
		optionBtn.Init(OnOptionBtn);
		weiboBtn.Init(OnWeiboBtn);
		wechatBtn.Init(OnWechatBtn);
		shopBtn.Init(OnShopBtn);
		adBtn.Init(OnAdBtn);
		
		// Both toggle buttons show their "on" texture when the channel is not muted.
		musicBtn.ChangeTexture(!muteMusic);
		musicBtn.Init(ToggleMusic);
		sfxBtn.ChangeTexture(!muteSound);
		sfxBtn.Init(ToggleSfx);
		controlBtn.Init(DrawControllerDlg);
		resetBtn.Init(OnResetBtn);
		
		shareBtn.Init(OnShareBtn);
		helpBtn.Init(OnHelpBtn);
		infoBtn.Init(OnInfoBtn);
		quitBtn.Init(OnQuitBtn);
		introBtn.Init(OnIntroBtn);

		// Writes the bundled resource "0" to persistent storage as a PNG only if the file is
		// missing. Both share payloads refer to that file by its path.
		var path = Application.persistentDataPath + "/0.png";
		if (!System.IO.File.Exists (path)) {
    		Texture2D tex = Resources.Load("0") as Texture2D;
			System.IO.File.WriteAllBytes (path, tex.EncodeToPNG ());
		}
		
        // The menu and Weibo share payload. `url` and `siteUrl` start empty and `type` is "2".
        content["content"] = TextManager.Get("shareContent");
        content["image"] = path;
        content["title"] = TextManager.Get("shareTitle");
        content["description"] = TextManager.Get("shareDesc");
        content["url"] = string.Empty;
        content["type"] = "2";
        content["siteUrl"] = string.Empty;
        content["site"] = TextManager.Get("shareTitle");
        content["musicUrl"] = string.Empty;

        // The WeChat payload has no url or type keys.
        weChatContent["content"] = TextManager.Get("shareContent");
        weChatContent["image"] = path;
        weChatContent["title"] = TextManager.Get("shareTitle");
        weChatContent["description"] = TextManager.Get("shareDesc");

        // This overwrites the empty `url` set above with a fixed page address, on the menu and
        // Weibo payload only.
        content["url"] = "http://weibo.com/examplestudio";

        // Hides every dialog and both sub-button groups with a time of 0, so nothing from the
        // scene's saved layout is left showing.
        CloseAllDlgs(0);
        HideSettingBtns(0);
        HideOptionBtns(0);

		// Places the player one unit above the button for "CurrentLevel", which defaults to 1. A
		// stored 0 falls back to button 0. Example: `CurrentLevel` 3 uses `levelButtons[2]`.
		player.transform.position = PlayerPrefs.GetInt("CurrentLevel",1)!=0 ? levelButtons[(PlayerPrefs.GetInt("CurrentLevel",1))-1].transform.position + Vector3.up : levelButtons[0].transform.position + Vector3.up;

		// A positive "GoToMap" value, assumed to be a 1-based level number, jumps straight to the
		// map at that level. The key is then deleted, so the jump happens once.
		int goToMap = PlayerPrefs.GetInt("GoToMap",0);

		// Read and clear: the flag is reset in PlayerPrefs at once, so only this load sees it.
		newLevelUnlocked = (PlayerPrefs.GetInt("newLevelUnlocked",0)==1) ? true : false;
		PlayerPrefs.SetInt("newLevelUnlocked",0);

		if(goToMap > 0)
		{
			GoToMap(goToMap);
			PlayerPrefs.DeleteKey("GoToMap");
		}
		else
			Debug.Log(goToMap);

		// Remote config decides whether ads are on. If "AdSwitch" is "0", empty or missing, the ad
		// button is deactivated and ads count as removed for this session; this is not saved.
		if(Umeng.Analytics.GetConfigParamForKey("AdSwitch") =="0" || string.IsNullOrEmpty(Umeng.Analytics.GetConfigParamForKey("AdSwitch")))
        {
            adBtn.gameObject.SetActive(false);
			isAdBeRemoved = true;
        }
        else
		{
            adBtn.gameObject.SetActive(true);
		}

		// A second frame passes before the first screen is chosen.
		yield return null;

		// The first launch on a new calendar day plays a welcome clip, counts the day and opens
		// the daily reward.
		lastPlayDay = PlayerPrefs.GetString("LastPlayDay", string.Empty);
		var currentDay = DateTime.Now.Date.ToShortDateString();
		if(lastPlayDay != currentDay)
		{
			// `Random.Range(0, 4)` for ints returns 0 to 3, so one of the four welcome clips
			// always plays.
			var audioNum = UnityEngine.Random.Range(0, 4);
			if(audioNum == 0) audio.PlayOneShot(bunnyWelcome);
			else if(audioNum == 1) audio.PlayOneShot(olafWelcome);
			else if(audioNum == 2) audio.PlayOneShot(gertWelcome);
			else if(audioNum == 3) audio.PlayOneShot(arnieWelcome);
			else {}

			PlayerPrefs.SetString("LastPlayDay", currentDay);

			keepPlayedDay = PlayerPrefs.GetInt("KeepPlayDays", 0);
			// `firstTimePlay` is set only when no day had been counted before this increment.
			if(keepPlayedDay == 0) firstTimePlay = true;
			else firstTimePlay = false;
			keepPlayedDay ++;
			PlayerPrefs.SetInt("KeepPlayDays", keepPlayedDay);

			// If this branch ran, the others are skipped. Otherwise the order is: announce a
			// character whose pref is 1, then show an ad if ads are not removed, then the main
			// menu if no map jump was made. An ad leaves `state` unchanged here.
			state = MenuState.DailyRewardDlg;
		}
		else if(PlayerPrefs.GetInt("ArnieUnlocked", 0) == 1 || PlayerPrefs.GetInt("OlofUnlocked", 0) == 1 || PlayerPrefs.GetInt("GertieUnlocked", 0) == 1)
			JudgeCharacterUnlocked();
		else if(!isAdBeRemoved)
            youmi.ShowAd();
		else if(goToMap <= 0)
		{
			state = MenuState.MainMenu;
			var audioNum = UnityEngine.Random.Range(0, 4);
			if(audioNum == 0) audio.PlayOneShot(bunnyWelcome);
			else if(audioNum == 1) audio.PlayOneShot(olafWelcome);
			else if(audioNum == 2) audio.PlayOneShot(gertWelcome);
			else if(audioNum == 3) audio.PlayOneShot(arnieWelcome);
			else {}
		}
	}
	
	/// <summary>
	/// Announces at most one newly unlocked character per call, checking Arnie, then Olof, then
	/// Gert. It moves that pref from 1 to 2 so the announcement is not repeated, and it sets
	/// `selectedCharacterIndex` so confirming shows that model. Any other pending character is left
	/// at 1 for a later call.
	/// </summary>
	public  virtual void JudgeCharacterUnlocked()
	{
        // Only the exact value 1 means "unlocked but not announced"; 2 is skipped.
        if (PlayerPrefs.GetInt("ArnieUnlocked", 0) == 1)
        {
            PlayerPrefs.SetInt("ArnieUnlocked", 2);
            selectedCharacterIndex = 1;
            unlockMessage = string.Format(TextManager.Get("unlockCharacterMessage2"), TextManager.Get("skaterArnie"));
            state = MenuState.UnlockCharacterDlg;
        }
        else if (PlayerPrefs.GetInt("OlofUnlocked", 0) == 1)
        {
            PlayerPrefs.SetInt("OlofUnlocked", 2);
            selectedCharacterIndex = 2;
            unlockMessage = string.Format(TextManager.Get("unlockCharacterMessage2"), TextManager.Get("skaterOlof"));
            state = MenuState.UnlockCharacterDlg;
        }
        else if (PlayerPrefs.GetInt("GertieUnlocked", 0) == 1)
        {
            PlayerPrefs.SetInt("GertieUnlocked", 2);
            selectedCharacterIndex = 3;
            unlockMessage = string.Format(TextManager.Get("unlockCharacterMessage2"), TextManager.Get("skaterGert"));
            state = MenuState.UnlockCharacterDlg;
        }
	}
	
	public virtual void Update ()
	{
		// On HDTV builds, JoystickButton9 or JoystickButton0 runs the current screen's confirm
		// action. For example, on the map it sends "Click" to the button of the saved current
		// level.
		if(isHdtvVersion)
		{		
			switch(state){
				case MenuState.MainMenu:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))
						state = MenuState.SinglePlayerMap;
					break;
				case MenuState.SinglePlayerMap:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0)) levelButtons[PlayerPrefs.GetInt("CurrentLevel",1)-1].SendMessage("Click");
					break;
				case MenuState.Settings:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnControllerConfirmed();
					break;
				case MenuState.Credits:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnMainMenuDlgCancelled();
					break;
				case MenuState.CharacterSelect:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnBuyBtn();
					break;
				case MenuState.Store:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnMapBackBtn();
					break;
				case MenuState.LevelDetails:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))LoadLevel();
					break;
				case MenuState.HelpScreen:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))helpDlg.ShowNextPage();
					break;
				case MenuState.DailyRewardDlg:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnDailyConfirmed();
					break;
				case MenuState.TimeModeDlg:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnTimeModePurchaseBtn();
					break;
				case MenuState.ResetDlg:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))ResetData();
					break;
				case MenuState.QuitDlg:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))Quit();
					break;
				case MenuState.UnlockSceneDlg:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnPurchaseSceneBtn();
					break;
				case MenuState.RemoveAdDlg:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnRemoveAdConfirmed();
					break;
				case MenuState.UnlockCharacterDlg:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))OnUnlockCharacterConfirmed();
					break;
				case MenuState.EndlessLevelDetails:
					if(Input.GetKeyDown(KeyCode.JoystickButton9)||Input.GetKeyDown(KeyCode.JoystickButton0))LoadLevel();
					break;
                case MenuState.SalesPromotionDlg:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))OnPurchaseAllBtn();
                    break;
			}
		}
			
		// Escape or JoystickButton1 steps back one screen. Most dialogs return to the main menu or
		// the map, the time mode dialog returns to level details, and the main menu opens the quit
		// dialog. Character select also switches back from the character camera to the menu
		// camera. States not listed here are not affected.
		if(Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.JoystickButton1))
		{
			switch(state){
				case MenuState.MainMenu:
					state = MenuState.QuitDlg;
					break;
				case MenuState.SinglePlayerMap:
					state = MenuState.MainMenu;	
					break;
				case MenuState.Settings:
					state = MenuState.MainMenu;
					break;
				case MenuState.Credits:
					state = MenuState.MainMenu;
					break;
				case MenuState.CharacterSelect:
					characterCam.enabled = false;
					camera.enabled = true;
					state = MenuState.SinglePlayerMap;
					break;
				case MenuState.Store:
					state = MenuState.SinglePlayerMap;
					break;
				case MenuState.LevelDetails:
					state = MenuState.SinglePlayerMap;
					break;
				case MenuState.HelpScreen:
					state = MenuState.MainMenu;
					break;
				case MenuState.DailyRewardDlg:
					state = MenuState.MainMenu;
					break;
				case MenuState.TimeModeDlg:
					state = MenuState.LevelDetails;
					break;
				case MenuState.ResetDlg:
					state = MenuState.MainMenu;
					break;
				case MenuState.QuitDlg:
					state = MenuState.MainMenu;
					break;
				case MenuState.UnlockSceneDlg:
					state = MenuState.SinglePlayerMap;
					break;
				case MenuState.RemoveAdDlg:
					state = MenuState.MainMenu;
					break;
				case MenuState.UnlockCharacterDlg:
					state = MenuState.MainMenu;
					break;
				case MenuState.EndlessLevelDetails:
					state = MenuState.SinglePlayerMap;
					break;
                case MenuState.SalesPromotionDlg:
                    state = MenuState.MainMenu;
                    break;
			}
		}

		// The transition runs only on the frame the state changes, and `lastState` is updated
		// first. Each case hides whatever the earlier screens might have left showing, then draws
		// the new screen.
		if(state != lastState)
		{
			lastState = state;
			switch(state)
			{
				case MenuState.MainMenu:
					BackToMainMenu();
					break;
				case MenuState.SinglePlayerMap:
					HideMainMenuBtns();
					HideShopUI();
					HideStoreUI();
					timeModeDlg.Hide();
					unlockSceneDlg.Hide();
					unlockCharacterDlg.Hide();
					levelDlg.Hide();
					mainMenu.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();
					removeAdDlg.Hide();
					endlessLevelDlg.Hide();
					payAllDlg.Hide();
					// The map's info panel runs as a coroutine, which hides itself after about
					// four seconds.
					StartCoroutine(DrawSinglePlayerMap());
					break;
				case MenuState.Settings:
					HideMainMenuBtns();
					DrawSettings();
					break;
				case MenuState.Credits:
					HideMainMenuBtns();
					DrawCredits();
					break;
				case MenuState.CharacterSelect:
					HideMainMenuBtns();
					HideMapUI();
					mainMenu.Hide();
					unlockCharacterDlg.Hide();
					timeModeDlg.Hide();
					unlockSceneDlg.Hide();
					levelDlg.Hide();
					endlessLevelDlg.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();
					removeAdDlg.Hide();
					payAllDlg.Hide();
					DrawCharacterSelect();
					break;
				case MenuState.Store:
					HideMainMenuBtns();
					HideMapUI();
					mainMenu.Hide();
					unlockCharacterDlg.Hide();
					timeModeDlg.Hide();
					unlockSceneDlg.Hide();
					levelDlg.Hide();
					endlessLevelDlg.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();
					removeAdDlg.Hide();
					payAllDlg.Hide();
					DrawStore();
					break;
				case MenuState.LevelDetails:
					mapInfoPanel.Hide();
					mapUI.Hide();
					timeModeDlg.Hide();
					unlockSceneDlg.Hide();
					unlockCharacterDlg.Hide();
					endlessLevelDlg.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();
					removeAdDlg.Hide();
					payAllDlg.Hide();
					DrawLevelDetails();
					break;
				case MenuState.HelpScreen:
					HideMainMenuBtns();
					DrawHelpScreen();
					break;
				case MenuState.QuitDlg:
					HideMainMenuBtns();
					DrawQuitScreen();
					break;
				case MenuState.DailyRewardDlg:
					HideMainMenuBtns();
					timeModeDlg.Hide();
					unlockSceneDlg.Hide();
					unlockCharacterDlg.Hide();
					levelDlg.Hide();
					endlessLevelDlg.Hide();
					removeAdDlg.Hide();
					payAllDlg.Hide();
					DrawDailyRewardDlg();
					break;
				case MenuState.TimeModeDlg:
					mapInfoPanel.Hide();
					mapUI.Hide();
					levelDlg.Hide();
					unlockSceneDlg.Hide();
					unlockCharacterDlg.Hide();
					endlessLevelDlg.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();
					removeAdDlg.Hide();
					payAllDlg.Hide();
					DrawTimeModeDlg();
					break;
				case MenuState.ResetDlg:
					HideMainMenuBtns();
					DrawResetDlg();
					break;
				case MenuState.UnlockSceneDlg:
					mapInfoPanel.Hide();
					mapUI.Hide();
					timeModeDlg.Hide();
					levelDlg.Hide();
					unlockCharacterDlg.Hide();
					payAllDlg.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();

					DrawUnlockSceneDlg();
					break;
				case MenuState.RemoveAdDlg:
					HideMainMenuBtns();
					timeModeDlg.Hide();
					unlockSceneDlg.Hide();
					unlockCharacterDlg.Hide();
					levelDlg.Hide();
					endlessLevelDlg.Hide();
					payAllDlg.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();

					DrawRemoveAdDlg();
					break;
				case MenuState.UnlockCharacterDlg:
					HideMainMenuBtns();
					payAllDlg.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();
					timeModeDlg.Hide();
					unlockSceneDlg.Hide();
					levelDlg.Hide();
					endlessLevelDlg.Hide();

					DrawUnlockCharacterDlg();
					break;
				case MenuState.EndlessLevelDetails:
					mapInfoPanel.Hide();
					mapUI.Hide();
					timeModeDlg.Hide();
					levelDlg.Hide();
					unlockSceneDlg.Hide();
					dailyDlg.Hide();
					creditsDlg.Hide();
					unlockCharacterDlg.Hide();
					removeAdDlg.Hide();
					payAllDlg.Hide();

					DrawEndlessLevelDetails();
					break;
                case MenuState.SalesPromotionDlg:
                    dailyDlg.Hide();
					HideMainMenuBtns();
					timeModeDlg.Hide();
					unlockSceneDlg.Hide();
					unlockCharacterDlg.Hide();
					levelDlg.Hide();
					endlessLevelDlg.Hide();
					removeAdDlg.Hide();
					payAllDlg.Hide();

                    DrawPayToUnlockAllDlg();
                    break;
			}
		}
		
		// Map scrolling. Keys set a fixed step of ±0.1 per frame, and touch drags set the step
		// from finger movement. The rig's Z is then clamped to the map's range.
		if(state == MenuState.SinglePlayerMap)
		{
		    Ray ray = new Ray();
		    RaycastHit hit = new RaycastHit();
			if(isHdtvVersion || Application.platform == RuntimePlatform.WindowsEditor)
			{
			if(Input.GetKey(KeyCode.UpArrow)||Input.GetKey(KeyCode.JoystickButton12)||Input.GetAxis("JoyVertical")<-0.5f)inertia = 0.1f;
			if(Input.GetKey(KeyCode.DownArrow)||Input.GetKey(KeyCode.JoystickButton13)||Input.GetAxis("JoyVertical")>0.5f)inertia = -0.1f;
			}
			// A mouse release selects a level by raycasting from the main camera and sending
			// "Click" to the hit collider. Releases within 0.5 s of `lastClick` are ignored.
			if(Input.GetMouseButtonUp(0) && Time.time - lastClick > 0.5f)
			{
		        // create ray from the camera and screen position of the mouse
        		ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				// raycast
        		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
				{
					Debug.Log (" You just hit "+ hit.collider.gameObject.name);
					hit.collider.SendMessage("Click");
					lastClick = Time.time;
				}
			}
			
			
		// While the finger is down, the step follows the drag: `-3 * dy / screenHeight`. For
		// example, dy = 40 at a height of 768 gives about -0.156 per frame. A release that moved
		// less than one pixel counts as a tap.
		if(Input.touchCount > 0){
				
			if(Input.GetTouch(0).phase != TouchPhase.Ended)
			 if(Input.GetTouch(0).phase != TouchPhase.Canceled)
		     inertia = -3*Input.GetTouch(0).deltaPosition.y/screenHeight;
		     
		     // A tap raycasts from the touch position and clicks what it hits. Unlike the mouse
		     // path, it has no `lastClick` check.
		     if(Input.GetTouch(0).phase == TouchPhase.Ended)
			if(Input.GetTouch(0).deltaPosition.sqrMagnitude < 1)
				{
					ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
					if (Physics.Raycast(ray, out hit, Mathf.Infinity))
					 hit.collider.SendMessage("Click");
				}
			
			}
			
			// The rig is kept 2.75 units inside both `mapBottom` and `mapTop`.
			var targetZ = Mathf.Clamp(transform.position.z + inertia, mapBottom.position.z+2.75f, mapTop.position.z -2.75f);
			
			Vector3 mapPosition = transform.position;
			mapPosition.z = targetZ;
			transform.position = mapPosition;
			// The Lerp with t = deltaTime shrinks the step by about 1/60 per frame at 60 fps, so a
			// flick keeps scrolling for a while after release.
			inertia = Mathf.Lerp(inertia, 0, Time.deltaTime);
		}
		
		// Character select handles horizontal swipes of more than 10 pixels per frame, but only
		// from touches above y = 160. The `spinning` flag drops extra calls until the current turn
		// ends.
		if(state == MenuState.CharacterSelect)		{
		if(Input.touchCount > 0){
					if(Input.GetTouch(0).position.y>160){
						if(Input.GetTouch(0).phase == TouchPhase.Moved){
							if(Input.GetTouch(0).deltaPosition.x<-10) SpinLeft();
							else if(Input.GetTouch(0).deltaPosition.x>10) SpinRight();
						}
					}
       			}
					
					// The joystick axis must read exactly ±1. Holding it calls spin every frame,
					// but only one turn runs at a time.
					if(Input.GetKeyDown(KeyCode.LeftArrow)||Input.GetAxis("JoyHorizontal")==-1)SpinLeft();
					if(Input.GetKeyDown(KeyCode.RightArrow)||Input.GetAxis("JoyHorizontal")==1)SpinRight();
		}

		// The store scrolls the same way as the map, clamped 2.75 units inside `storeBottom` and
		// `storeTop`.
		if(state == MenuState.Store)
		{
			if(isHdtvVersion || Application.platform == RuntimePlatform.WindowsEditor)
			{
				if(Input.GetKey(KeyCode.UpArrow)||Input.GetKey(KeyCode.JoystickButton12)||Input.GetAxis("JoyVertical")<-0.5f)inertia = 0.1f;
				if(Input.GetKey(KeyCode.DownArrow)||Input.GetKey(KeyCode.JoystickButton13)||Input.GetAxis("JoyVertical")>0.5f)inertia = -0.1f;
			}
			
			if(Input.GetMouseButtonUp(0) && Time.time - lastClick > 0.5f)
			{ 
		        // create ray from the camera and screen position of the mouse
        		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			}
			
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase != TouchPhase.Ended)
					if(Input.GetTouch(0).phase != TouchPhase.Canceled)
				     	inertia = -3 * Input.GetTouch(0).deltaPosition.y / screenHeight;
			}
			
			var targetZ1 = Mathf.Clamp(transform.position.z + inertia, storeBottom.position.z+2.75f, storeTop .position .z -2.75f);
			Vector3 storePosition = transform.position;
			storePosition.z = targetZ1;
			transform.position = storePosition;
			inertia = Mathf.Lerp(inertia, 0, Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Collapses both sub-button groups, closes every dialog, then activates and shows the main
	/// menu and its buttons.
	/// </summary>
	public virtual void BackToMainMenu()
	{
		HideSettingBtns(0);
		HideOptionBtns(0);
		CloseAllDlgs();
		mainMenu.gameObject.SetActive(true);
		mainMenu.Show();
		ShowMainMenuBtns();
	}
	
	public virtual void HideShopUI()
	{
		shopUI.HideAll();
		levelDlg.Hide();
		timeModeDlg.Hide();
		unlockSceneDlg.Hide();
	}
	
	public virtual void HideStoreUI()
	{
		storeInfoDlg.Hide();
	}
	
	/// <summary>
	/// The ad button is shown only while its object is active. `Start` deactivates it when ads are
	/// switched off remotely, so it stays hidden then.
	/// </summary>
	public virtual void ShowMainMenuBtns()
	{
		startBtn.Show();
		introBtn.Show();
		settingBtn.Show();
		optionBtn.Show();
		weiboBtn.Show();
		wechatBtn.Show();
		shopBtn.Show();
		if(adBtn.gameObject.activeInHierarchy) adBtn.Show();
	}
	
	/// <summary>
	/// Hides every dialog using each one's default `Hide`. The overload below passes a time through
	/// instead.
	/// </summary>
	public virtual void CloseAllDlgs()
	{
		dailyDlg.Hide();
		payAllDlg.Hide();
		creditsDlg.Hide();
		controlDlg.Hide();
		quitDlg.Hide();
		resetDlg.Hide();
		helpDlg.Hide();
		mapInfoPanel.Hide();
		mapUI.Hide();
		shopUI.HideAll();
		levelDlg.Hide();
		timeModeDlg.Hide();
		unlockSceneDlg.Hide();
		removeAdDlg.Hide();
		unlockCharacterDlg.Hide();
		endlessLevelDlg.Hide();
		storeInfoDlg.Hide();
		dailyDlg.Hide();
	}
	
	public virtual void CloseAllDlgs(float time)
	{
		dailyDlg.Hide(time);
		payAllDlg.Hide(time);
		creditsDlg.Hide(time);
		controlDlg.Hide(time);
		quitDlg.Hide(time);
		resetDlg.Hide(time);
		helpDlg.Hide(time);
		mapInfoPanel.Hide(time);
		mapUI.Hide(time);
		shopUI.HideAll(time);
		levelDlg.Hide(time);
		timeModeDlg.Hide(time);
		unlockSceneDlg.Hide(time);
		removeAdDlg.Hide(time);
		unlockCharacterDlg.Hide(time);
		endlessLevelDlg.Hide(time);
		storeInfoDlg.Hide(time);
		dailyDlg.Hide(time);
	}
	
	/// <summary>
	/// Also collapses both sub-button groups, so leaving the main menu never leaves settings or
	/// options buttons visible.
	/// </summary>
	public virtual void HideMainMenuBtns()
	{
		HideSettingBtns(0);
		HideOptionBtns(0);
		startBtn.Hide();
		introBtn.Hide();
		settingBtn.Hide();
		optionBtn.Hide();
		weiboBtn.Hide();
		wechatBtn.Hide();
		shopBtn.Hide();
		if(adBtn.gameObject.activeInHierarchy) adBtn.Hide();
	}
	
	public virtual void HideMapUI()
	{
		mapInfoPanel.Hide();
		mapUI.Hide();
	}
	
	public virtual void Quit()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Clearing the flag means the next `OnSettingBtn` press opens the group again.
	/// </summary>
	public virtual void HideSettingBtns()
	{
		isSettingOpening = false;
		musicBtn.Hide();
		sfxBtn.Hide();
		controlBtn.Hide();
		resetBtn.Hide();
	}
	
	public virtual void HideSettingBtns(float time)
	{
		isSettingOpening = false;
		musicBtn.Hide(time);
		sfxBtn.Hide(time);
		controlBtn.Hide(time);
		resetBtn.Hide(time);
	}
	
	public virtual void HideOptionBtns()
	{
		isOptionOpening = false;
		shareBtn.Hide();
		helpBtn.Hide();
		infoBtn.Hide();
		quitBtn.Hide();
	}
	
	public virtual void HideOptionBtns(float time)
	{
		isOptionOpening = false;
		shareBtn.Hide(time);
		helpBtn.Hide(time);
		infoBtn.Hide(time);
		quitBtn.Hide(time);
	}
	
	/// <summary>
	/// Toggles the settings sub-buttons open or closed, with a matching slide sound, according to
	/// `isSettingOpening`.
	/// </summary>
	public virtual void OnSettingBtn()
	{
		if(!isSettingOpening)
		{
			audio.PlayOneShot(slideUpSound);
			isSettingOpening = true;
		    musicBtn.Show();
			sfxBtn.Show();
			controlBtn.Show();
			resetBtn.Show();
		}
		else
		{
			audio.PlayOneShot(slideDownSound);
			HideSettingBtns();
		}
	}
	
	public virtual void OnOptionBtn()
	{
		if(!isOptionOpening)
		{
			audio.PlayOneShot(slideUpSound);
			isOptionOpening = true;
			shareBtn.Show();
			helpBtn.Show();
			infoBtn.Show();
			quitBtn.Show();
		}
		else
		{
			audio.PlayOneShot(slideDownSound);
			HideOptionBtns();
		}
	}
	
	/// <summary>
	/// Flips the effects mute, saves it as 1 or 0, mutes or unmutes the effects source, and updates
	/// the button texture.
	/// </summary>
	public virtual void ToggleSfx()
	{
		
		if(!muteSound)
		{
			PlayerPrefs.SetInt("MuteSound",1);
			muteSound = true;
			audio.mute = true;
			audio.PlayOneShot(negativeButtonSound);
			sfxBtn.ChangeTexture(false);
		}
		else
		{
			PlayerPrefs.SetInt("MuteSound",0);
			muteSound = false;
			audio.mute = false;
		    audio.PlayOneShot(buttonSound);
		    sfxBtn.ChangeTexture(true);
		}
	}
	
	public virtual void ToggleMusic()
	{
		if(!muteMusic)
		{
			PlayerPrefs.SetInt("MuteMusic",1);
			muteMusic = true;
			music.mute = true;
			audio.PlayOneShot(negativeButtonSound);
			musicBtn.ChangeTexture(false);
		}
		else
		{
			PlayerPrefs.SetInt("MuteMusic",0);
			muteMusic = false;
		    music.mute = false;
		    audio.PlayOneShot(buttonSound);
		    musicBtn.ChangeTexture(true);
		}
	}
	
	/// <summary>
	/// Despite its name, this only switches to the Settings state. The control dialog itself is
	/// drawn by `DrawSettings` during the next `Update` transition.
	/// </summary>
	public virtual void DrawControllerDlg()
	{
		state = MenuState.Settings;
		audio.PlayOneShot(buttonSound);
	}
	
	public virtual void OnResetBtn()
	{
		state = MenuState.ResetDlg;
		audio.PlayOneShot(buttonSound);
	}
	
	/// <summary>
	/// Everywhere except the iPhone player, this deletes all PlayerPrefs and reloads the current
	/// scene. On iPhone it does nothing and the dialog stays open.
	/// </summary>
	public virtual void ResetData()
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer)
		{
			PlayerPrefs.DeleteAll();
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	
	/// <summary>
	/// Setting the state makes the next `Update` draw the map, while `MoveToMap` places the rig at
	/// once.
	/// </summary>
	public virtual void OnStartBtn()
	{
		Debug.Log("OnStart");
		state = MenuState.SinglePlayerMap;
		MoveToMap();
		audio.PlayOneShot(buttonSound);
		// Stamping `lastClick` and resetting the input axes keeps this same press from also
		// counting as a map click or scroll.
		lastClick = Time.time;
		Input.ResetInputAxes ();
	}
	
	/// <summary>
	/// Opens the share menu with the Weibo payload. A successful share unlocks Arnie in
	/// `ShareResultHandler`.
	/// </summary>
	public virtual void OnShareBtn()
	{
		cn.sharesdk.unity3d.ShareResultEvent resultEvent = ShareResultHandler;
		ShareSDK.showShareMenu(null, content, 100, 100,cn.sharesdk.unity3d.MenuArrowDirection.Up, resultEvent);
		audio.PlayOneShot(buttonSound);
	}
	
	public virtual void OnHelpBtn()
	{
		audio.PlayOneShot(negativeButtonSound);
		state = MenuState.HelpScreen;
	}
	
	public virtual void OnInfoBtn()
	{
		state = MenuState.Credits;
		audio.PlayOneShot(buttonSound);
	}
	
	public virtual void OnQuitBtn()
	{
		audio.PlayOneShot(buttonSound);
		state = MenuState.QuitDlg;
	}
	
	public virtual void OnIntroBtn()
	{
		audio.PlayOneShot(buttonSound);
		Application.LoadLevel("Intro");
	}

	/// <summary>
	/// Shares directly to Weibo without a menu; the result comes back through the same handler.
	/// </summary>
	public virtual void OnWeiboBtn()
	{
		audio.PlayOneShot(buttonSound);
		cn.sharesdk.unity3d.ShareResultEvent resultEvent = ShareResultHandler;
		ShareSDK.shareContent(cn.sharesdk.unity3d.PlatformType.SinaWeibo, content, resultEvent);
	}
	
	/// <summary>
	/// Shares to the WeChat timeline with the smaller payload.
	/// </summary>
	public virtual void OnWechatBtn ()
	{
		audio.PlayOneShot(buttonSound);
		cn.sharesdk.unity3d.ShareResultEvent resultEvent = ShareResultHandler;
		ShareSDK.shareContent(cn.sharesdk.unity3d.PlatformType.WeChatTimeline, weChatContent, resultEvent);
	}

	/// <summary>
	/// Once ads are removed, the button opens a fixed web page instead of offering the remove-ad
	/// purchase.
	/// </summary>
	public virtual void OnAdBtn()
	{
		audio.PlayOneShot(buttonSound);
		if(isAdBeRemoved) Application.OpenURL("http://weibo.com/examplestudio");
		else state = MenuState.RemoveAdDlg;
	}
	
	/// <summary>
	/// Inside this method the `state` parameter hides the menu's `state` field, so nothing here
	/// changes the menu screen. A success from any platform calls `UnlockArnie`.
	/// </summary>
	public virtual void ShareResultHandler (cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
	{
		if (state == cn.sharesdk.unity3d.ResponseState.Success)
		{
			print ("share result :");
			print (MiniJSON.jsonEncode(shareInfo));
			UnlockArnie();
		}
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
		{
			print ("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"]);
		}
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
		{
			print ("cancel !");
		}
	}

	/// <summary>
	/// Serves as the back button for both the map and the store. It returns the camera's X to the
	/// map, and `MoveToSky` resets Z to 0 and restarts the title music.
	/// </summary>
	public virtual void OnMapBackBtn()
	{
		iTween.MoveTo(Camera.main.gameObject, new Vector3(mapCamPos.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z),0.5f);
		state = MenuState.MainMenu;
		MoveToSky();
		audio.PlayOneShot(negativeButtonSound);
		store.RestoreBtnLabel();
		storeInfoDlg.Hide();
	}
	
	/// <summary>
	/// Switches to the character camera and turns the turntable to the saved index: index × 90°.
	/// </summary>
	public virtual void OnCharacterSelectBtn()
	{
		iTween.MoveTo(Camera.main.gameObject, new Vector3(mapCamPos.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z),0.5f);
		state = MenuState.CharacterSelect;
		audio.PlayOneShot(buttonSound);
		characterCam.enabled = true;
		camera.enabled = false;
		//Set character from saved index
		if(selectedCharacterIndex==0){
			Vector3 angles = characterTurntable.eulerAngles;
			angles.y=0;
			characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==1){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=90;
				characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==2){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=180;
				characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==3){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=270;
				characterTurntable.eulerAngles = angles;
				}
			
			// The win animation plays only if the model has an Animation component.
			if(characterModels[selectedCharacterIndex].animation)characterModels[selectedCharacterIndex].animation.Play("Win_Anim",PlayMode.StopAll);
		
		store.RestoreBtnLabel();
		storeInfoDlg.Hide();
	}
	
	public virtual void OnShopBtn()
	{
		state = MenuState.Store;
		audio.PlayOneShot(buttonSound);
	}
	
	/// <summary>
	/// Initialises the store panels, then moves the main camera to the store's X and to `storeTop`
	/// minus 2.75 in Z over one second.
	/// </summary>
	public virtual void DrawStore()
	{
		storeUI.Init(OnCharacterSelectBtn, OnMapBackBtn, TextManager.Get("shopTitle"), string.Empty);
        store.Init();
        storeInfoDlg.InitInfo();
		storeUI.Show();
		storeInfoDlg.Show();
		// The camera is moved with iTween while `Update` is also writing the rig's Z; this code
		// does not coordinate the two.
		iTween.MoveTo(Camera.main.gameObject, new Vector3(storeCamPos.position.x, Camera.main.transform.position.y, storeTop.position.z-2.75f),1f);
	}
	
	/// <summary>
	/// Fills in the control dialog's texts and hands it `SetController` as its selection callback.
	/// </summary>
	public virtual void DrawSettings()
	{
		controlDlg.Init(OnControllerConfirmed, OnMainMenuDlgCancelled, TextManager.Get("controlSetupLabel"), string.Empty);
		controlDlg.InitControlDlg(SetController);
        controlDlg.oneTouchLabel.text = TextManager.Get("oneTouchLabel");
		controlDlg.advancedLabel.text = TextManager.Get("advancedLabel");
		controlDlg.oneTouchInfo1.text = TextManager.Get("oneTouchInfo01");
		controlDlg.oneTouchInfo2.text = TextManager.Get("oneTouchInfo02");
		controlDlg.advancedInfo1.text = TextManager.Get("advancedInfo01");
		controlDlg.advancedInfo2.text = TextManager.Get("advancedInfo02");
		// Highlights the scheme in use before the dialog is shown.
		controlDlg.OnSelect(useButtonControls);
		controlDlg.Show();
	}
	
	/// <summary>
	/// Only updates memory and the highlight; nothing is saved until it is confirmed.
	/// </summary>
	public virtual void SetController(int num)
	{
		useButtonControls=num;
		controlDlg.OnSelect(num);
	}
	
	/// <summary>
	/// Any value other than 1 is saved as 0.
	/// </summary>
	public virtual void OnControllerConfirmed()
	{
		if(useButtonControls==1)PlayerPrefs.SetInt("UseButtonControls",1);
		else PlayerPrefs.SetInt("UseButtonControls",0);
		
		state=MenuState.MainMenu;
		audio.PlayOneShot(buttonSound);
		Debug.Log(state);
	}
	
	/// <summary>
	/// Shows the map UI and the info panel. The loop then counts elapsed frame time and hides the
	/// panel after four seconds, unless it is already hiding by some other route.
	/// </summary>
	public virtual IEnumerator DrawSinglePlayerMap()
	{
		iTween.MoveTo(Camera.main.gameObject, new Vector3(mapCamPos.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z),0.5f);
		
		mapUI.Init(OnShopBtn, OnMapBackBtn, TextManager.Get("selectLevelTitle"), string.Empty);
		mapUI.Show();
		mapInfoPanel.gameObject.SetActive(true);
		mapInfoPanel.Init(mapInfoPanel.TogglePanel, null, string.Empty, string.Empty);

		mapInfoPanel.InitMapInfo(goldMedals, silverMedals, bronzeMedals, totalGoldenCarrots, percentageComplete);
		mapInfoPanel.Show();
		// `i` adds up `Time.deltaTime` after each wait, so the check at 4 approximates four
		// seconds of frames.
		var i = 0f;
		while(!mapInfoPanel.isHiding)
		{
				yield return new WaitForSeconds (Time.deltaTime);
				
				i += Time.deltaTime;
				if(i >=4)
				{
					mapInfoPanel.isHiding = true;
					mapInfoPanel.LeaveBtnHide();
				}
		}
		
	}
 	
	/// <summary>
	/// `i` is a 1-based level number and must be between 1 and `levelButtons.Length`. It moves the
	/// rig and the player to that level's button, then starts the map music.
	/// </summary>
	public virtual void GoToMap(int i)
	{
		Debug.Log("GoToMap "+ i);
		canSwipe = true;
		showIcons = true;
		state = MenuState.SinglePlayerMap;
Vector3 position = transform.position;
// Only Z changes; the camera rig keeps its X and Y.
position.z = levelButtons[i-1].transform.position.z;
transform.position = position;

player.transform.position = levelButtons[i-1].transform.position + Vector3.up;

Debug.Log("newLevelUnlocked "+ newLevelUnlocked);

// If a new level was unlocked and a next button exists, the player walks to `levelButtons[i]`,
// which is the next level, over 3 s. Example: `i` = 3 starts at element 2 and walks to element 3.
if(newLevelUnlocked && levelButtons.Length > i)
{

	newLevelUnlocked = false;

 iTween.MoveTo(player.gameObject,
		  iTween.Hash( 
			"position", levelButtons[i].transform.position + Vector3.up,
			"time", 3f,
			"easeType", iTween.EaseType.linear)
			);
			
			Debug.Log("Move to"+ levelButtons[i].ToString());
}



		music.clip = mapMusic;
		music.Play ();
		
		lastClick = Time.time;
		
		
		mainMenu.Hide();
	}
	
	/// <summary>
	/// Positions the rig for the map and switches the music. The flags are cleared at the start and
	/// set again at the end.
	/// </summary>
	public virtual void MoveToMap()
	{
		canSwipe = false;
		showIcons = false;
		
		// On the first day only, the rig starts at `mapBottom` and pans linearly to 2.75 units
		// short of `mapTop` over 10 seconds.
		if(firstTimePlay)
		{
    		firstTimePlay = false;
			//Show big panning animation!!
		    transform.position = mapBottom.position;
			iTween.MoveTo(gameObject, iTween.Hash("position",(mapTop.position -Vector3.forward*2.75f), "time",10f, "easeType", iTween.EaseType.linear));
		}
		else 
		{
		    // "CurrentLevel" defaults to 0 here. A 0 puts the rig 2.75 units below `mapTop`; any
		    // other value N uses button N-1's Z.
		    var currentLevel= PlayerPrefs.GetInt("CurrentLevel",0);
		    if(currentLevel == 0)
			{
				var targetZ = mapTop.position.z - 2.75f;
				var position = transform.position;
				position.z = targetZ;
				transform.position = position;
			}
			else
			{
				var targetZ = levelButtons[currentLevel-1].transform.position.z;
				var position = transform.position;
				position.z = targetZ;
				transform.position = position;
			}
		}
		canSwipe = true;
		showIcons = true;
		music.clip = mapMusic;
		music.Play ();
		mainMenu.Hide();
	}
	
	/// <summary>
	/// Returns the rig to Z = 0 with no leftover scroll and plays the title music.
	/// </summary>
	public virtual void MoveToSky()
	{
		mainMenu.Show();
		canSwipe = false;
		showIcons = false;

inertia = 0;
Vector3 position = transform.position;
position.z = 0;
transform.position = position;
		showIcons = true;
		music.clip = titleMusic;
		music.Play ();
	}
	
	/// <summary>
	/// The names and messages arrays follow the same index order as `selectedCharacterIndex`: Iko,
	/// Arnie, Olof, Gert.
	/// </summary>
	public virtual void DrawCharacterSelect()
	{
		shopUI.Init(OnBuyBtn, OnShopBackBtn, TextManager.Get("characterSelectTitle"), string.Empty);
        string[] names = new string[4];
        names[0] = TextManager.Get("skaterIko");
        names[1] = TextManager.Get("skaterArnie");
        names[2] = TextManager.Get("skaterOlof");
        names[3] = TextManager.Get("skaterGert");
        string[] messages = new string[4];
        messages[0] = TextManager.Get("unlockIkoMessage");
        messages[1] = TextManager.Get("unlockArnieMessage");
        messages[2] = TextManager.Get("unlockOlofMessage");
        messages[3] = TextManager.Get("unlockGertMessage");
        shopUI.InitShopUI(messages, names, SpinRight, SpinLeft, OnSelectCharacter);
		shopUI.Show();
		
		OnSelectCharacter();
	}
	
	/// <summary>
	/// Turns the index into a dictionary key and shows that page. An index outside 0..3 leaves the
	/// name null, and the dictionary lookup then throws.
	/// </summary>
	public virtual void OnSelectCharacter()
	{
		string characterName = null;
        switch (selectedCharacterIndex)
        {
            case 0:
                characterName = "Iko";
                break;
            case 1:
                characterName = "Arnie";
                break;
            case 2:
                characterName = "Olof";
                break;
            case 3:
                characterName = "Gert";
                break;
        }
		// "Selected" means this index matches the saved choice, not the one being browsed.
		bool characterUnlocked= unlockedDict[characterName];
		bool characterSelected = (selectedCharacterIndex == PlayerPrefs.GetInt("CharacterSelected",0)) ? true : false;

		shopUI.ShowPage(selectedCharacterIndex, characterUnlocked, characterSelected);
	}
	
	/// <summary>
	/// Throws away the browsed index and returns to the map with the menu camera.
	/// </summary>
	public virtual void OnShopBackBtn()
	{
		audio.PlayOneShot(negativeButtonSound);
		selectedCharacterIndex = lastSelectedCharacter;
		characterCam.enabled = false;
		camera.enabled = true;
		state = MenuState.SinglePlayerMap;
		lastClick = Time.time;
	}
	
	/// <summary>
	/// An unlocked character is saved as the choice and the player returns to the map. A locked one
	/// starts a purchase that uses the character name as the product id, which matches the cases in
	/// `purchaseSucceeded`.
	/// </summary>
	public virtual void OnBuyBtn()
	{
		string characterName = null;
        switch (selectedCharacterIndex)
        {
            case 0:
                characterName = "Iko";
                break;
            case 1:
                characterName = "Arnie";
                break;
            case 2:
                characterName = "Olof";
                break;
            case 3:
                characterName = "Gert";
                break;
        }
		
		bool characterUnlocked = unlockedDict[characterName];
		if(characterUnlocked)
		{
			audio.PlayOneShot(buttonSound);
			PlayerPrefs.SetInt("CharacterSelected",selectedCharacterIndex);
			characterCam.enabled = false;
			camera.enabled = true;
			state = MenuState.SinglePlayerMap;
			lastSelectedCharacter = selectedCharacterIndex;
			lastClick = Time.time;
		}
		else
		{
			// Iko is always unlocked, so only Arnie, Olof and Gert reach this purchase.
			audio.PlayOneShot(negativeButtonSound);
		     purchase(characterName);
		}
	}
	
	/// <summary>
	/// Increases the index with wrap-around (3→0) and turns the turntable +90°, keeping yaw = index
	/// × 90°.
	/// </summary>
	public virtual void SpinLeft()
	{
		Debug.Log("SpinLeft");
		if(spinning == true) return;
		else spinning = true;
		shopUI.Hide();
		selectedCharacterIndex++;
		
		if(selectedCharacterIndex >3) selectedCharacterIndex = 0;
	    
	    StartCoroutine(RotateToCharacterForward());
	}
	
	/// <summary>
	/// The target is the current yaw plus 90°. For one second each frame moves a fraction of the
	/// way (Slerp t = deltaTime × 6), and then the rotation snaps to the target so it ends exact.
	/// </summary>
	public virtual IEnumerator RotateToCharacterForward()
	{
		var target = Quaternion.Euler(characterTurntable.eulerAngles + new Vector3 (0, 90, 0));
 		var startTime = Time.time;
 		while (Time.time-startTime<1)
		{
			yield return null;
			// The fraction is taken from the current rotation, so each step covers about a tenth
			// of what is left at 60 fps.
			characterTurntable.rotation = Quaternion.Slerp(characterTurntable.rotation, target, Time.deltaTime*6);
		}
 		
		characterTurntable.rotation = target;
		if(characterModels[selectedCharacterIndex].animation)characterModels[selectedCharacterIndex].animation.Play("Win_Anim",PlayMode.StopAll);
spinning = false;
		shopUI.Show();
		shopUI.OnSelectCharacter();
	}
	
	/// <summary>
	/// Decreases the index with wrap-around (0→3) and turns the turntable -90°.
	/// </summary>
	public virtual void SpinRight()
	{
		Debug.Log("SpinRight");
		if(spinning == true) return;
		else spinning = true;
		shopUI.Hide();
		selectedCharacterIndex--;
		if(selectedCharacterIndex<0) selectedCharacterIndex = 3;
	    
	    StartCoroutine(RotateToCharacterBackward());
	}
	
	public virtual IEnumerator RotateToCharacterBackward()
	 {
	 	// Mirrors the forward turn. The end steps play the animation, clear `spinning`, and show
	 	// the shop page again.
	 	var target = Quaternion.Euler(characterTurntable.eulerAngles - new Vector3 (0, 90, 0));
 		var startTime = Time.time;
 		while (Time.time-startTime<1)
		{
			yield return null;
			characterTurntable.rotation = Quaternion.Slerp(characterTurntable.rotation, target, Time.deltaTime*6);
		}
 		characterTurntable.rotation = target;
 		
		if(characterModels[selectedCharacterIndex].animation)characterModels[selectedCharacterIndex].animation.Play("Win_Anim",PlayMode.StopAll);
		
		spinning = false;
		shopUI.Show();
		shopUI.OnSelectCharacter();
	}

	//Payment Stuff
	public virtual void DrawRemoveAdDlg()
	{
        removeAdDlg.Init(OnRemoveAdConfirmed, OnMainMenuDlgCancelled, TextManager.Get("payToRemoveAdTitle"), TextManager.Get("payToRemoveAdMessage"));
		removeAdDlg.Show();
	}

	/// <summary>
	/// Returns to the main menu before the purchase. A test build completes the purchase within
	/// this same call.
	/// </summary>
	public virtual void OnRemoveAdConfirmed()
	{
		audio.PlayOneShot(buttonSound);
		state = MenuState.MainMenu;	
		purchase("RemoveAd");
	}

	public virtual void DrawCredits()
	{
        creditsDlg.Init(OnMainMenuDlgCancelled, OnMainMenuDlgCancelled, TextManager.Get("creditLabel"), TextManager.Get("creditsMessage"));
		creditsDlg.Show();
	}
	
	/// <summary>
	/// `unlockMessage` was prepared by `JudgeCharacterUnlocked`.
	/// </summary>
	public virtual void DrawUnlockCharacterDlg()
	{
        unlockCharacterDlg.Init(OnUnlockCharacterConfirmed, OnMainMenuDlgCancelled, TextManager.Get("unlockCharacterTitle"), unlockMessage);
		unlockCharacterDlg.Show();
	}
	
	/// <summary>
	/// Opens character select on the newly unlocked model, since `JudgeCharacterUnlocked` already
	/// set the index.
	/// </summary>
	public virtual void OnUnlockCharacterConfirmed()
	{
		audio.PlayOneShot(buttonSound);
		characterCam.enabled = true;
		camera.enabled = false;
		//Set character from saved index
		if(selectedCharacterIndex==0){
			Vector3 angles = characterTurntable.eulerAngles;
			angles.y=0;
			characterTurntable.eulerAngles = angles;
				}
		
			else if(selectedCharacterIndex==1){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=90;
				characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==2){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=180;
				characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==3){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=270;
				characterTurntable.eulerAngles = angles;
				}
			if(characterModels[selectedCharacterIndex].animation)characterModels[selectedCharacterIndex].animation.Play("Win_Anim",PlayMode.StopAll);
		
		state = MenuState.CharacterSelect;
	}
	
	/// <summary>
	/// `levelToLoad` doubles as the text key for the title. The best trip is shown with two
	/// decimals, so 123.456 becomes "123.46".
	/// </summary>
	public virtual void DrawEndlessLevelDetails()
	{
        endlessLevelDlg.Init(LoadLevel, OnLevelBackBtn, TextManager.Get(levelToLoad),
            TextManager.Get("bestTripLabel") + " " + bestTrip.ToString("f2") + TextManager.Get("meters")
            + "\n\n" + TextManager.Get("bestScoreLabel") + " " + bestScore + "\n\n");
		endlessLevelDlg.Show();
	}
	
	/// <summary>
	/// The level dialog shows the best time, the best score and a golden-carrot marker.
	/// </summary>
	public virtual void DrawLevelDetails()
	{
		levelDlg.Init(OnTimeModeBtn, LoadLevel, TextManager.Get(levelToLoad),
            TextManager.Get("bestTimeLabel") + " " + bestTime.ToString("f2") + "\n\n" 
            + TextManager.Get("bestScoreLabel") + " " + bestScore + "\n\n" 
            + TextManager.Get("goldenCarrotLabel") + "\n");

        // Time mode is enabled for a level when a ghost recording exists and stars > 2; otherwise
        // it depends on whether time mode was bought.
        if (ghostRecodingExists && stars > 2) levelDlg.InitLevelDlg(OnLevelBackBtn, true);
        else levelDlg.InitLevelDlg(OnLevelBackBtn, isPaidTimeMode);

        if(hasGoldenCarrot)levelDlg.goldCarrot.SetActive(true); else levelDlg.goldCarrot.SetActive(false);
		levelDlg.Show();
		
	}
	
	/// <summary>
	/// Uses the same rule as the dialog. A level with a recording and 3 or more stars plays in time
	/// mode even if time mode was never bought.
	/// </summary>
	public virtual void OnTimeModeBtn()
	{
		if(ghostRecodingExists && stars > 2)
		{
			audio.PlayOneShot(buttonSound);
			StartCoroutine(LoadLevel(true));
		}
		else if(isPaidTimeMode)
		{
			audio.PlayOneShot(buttonSound);
			StartCoroutine(LoadLevel(true));
		}
		else
			OnLockTimeModeBtn();
	}
	
	public virtual void OnLevelBackBtn()
	{
		state = MenuState.SinglePlayerMap;
		audio.PlayOneShot(negativeButtonSound);
		lastClick = Time.time;
		Input.ResetInputAxes ();
	}
	
	public virtual void OnLockTimeModeBtn()
	{
		audio.PlayOneShot(negativeButtonSound);
		state = MenuState.TimeModeDlg;
	}
	
	/// <summary>
	/// A parameterless wrapper, so it can be used as a dialog callback.
	/// </summary>
	public virtual void LoadLevel()
	{
		StartCoroutine(LoadLevel(false));
	}
	
	/// <summary>
	/// Stores "TimeTrial" as 1 or 0 for the next scene, shows the `obstacle`'s Hide component
	/// (which must exist), waits one second, then loads the level by name.
	/// </summary>
	public virtual IEnumerator LoadLevel(bool isTimeMode)
	{
		 loadLevelBool = true;
         if(isTimeMode)PlayerPrefs.SetInt("TimeTrial",1);
         else
		 PlayerPrefs.SetInt("TimeTrial",0);
		 
		((Hide)obstacle.GetComponent(typeof(Hide))).Show(); 
		
		yield return new WaitForSeconds(1);
		
		Application.LoadLevel(levelToLoad);
	}
	
	/// <summary>
	/// Saves time mode as bought and enables it for this session.
	/// </summary>
	public virtual void UnlockTimeMode()
	{
	    PlayerPrefs.SetInt("UnlockedTimeMode", 1);	
	    isPaidTimeMode = true;
	}
	
	//Payment Stuff
	public virtual void DrawTimeModeDlg()
	{
		Debug.Log("DrawTimeModeDlg");
      	timeModeDlg.Init(OnTimeModePurchaseBtn, OnTimeModeCancelBtn, TextManager.Get("timeMode"), TextManager.Get("timeModeMessage"));
		timeModeDlg.Show();
	}
	
	/// <summary>
	/// Returns to level details before purchasing. In a test build `isPaidTimeMode` is already true
	/// when the next transition redraws the dialog.
	/// </summary>
	public virtual void OnTimeModePurchaseBtn()
	{
		audio.PlayOneShot(buttonSound);
		state = MenuState.LevelDetails;
		purchase("TimeMode");
	}
	
	public virtual void OnTimeModeCancelBtn()
	{
		state = MenuState.LevelDetails;
		audio.PlayOneShot(negativeButtonSound);
	}
	
	/// <summary>
	/// Ignored unless the map is showing. Stores the level so the purchase and the dialog text can
	/// use it.
	/// </summary>
	public virtual void ShowUnlockSceneDlg(string level)
	{
		Debug.Log(state);
		if(state != MenuState.SinglePlayerMap ) return;
		levelToLoad = level;
		state = MenuState.UnlockSceneDlg;
		audio.PlayOneShot(buttonSound);
		lastClick = Time.time;
	}
	
	/// <summary>
	/// A level name containing "0" is treated as endless, the same check `ShowLevel` uses.
	/// </summary>
	public virtual void DrawUnlockSceneDlg()
	{
		if(levelToLoad.Contains("0")) unlockSceneDlg.Init(OnPurchaseSceneBtn, OnLevelBackBtn, TextManager.Get("payToUnlockSceneTitle"), string.Format(TextManager.Get("unlockEndlessMessage"), TextManager.Get(levelToLoad)));
        else unlockSceneDlg.Init(OnPurchaseSceneBtn, OnLevelBackBtn, TextManager.Get("payToUnlockSceneTitle"), TextManager.Get("payToUnlockSceneMessage"));
		
		unlockSceneDlg.Show();
	}
	
	/// <summary>
	/// The product id is the level name. `purchaseSucceeded` takes the scene digit from ids that
	/// contain "Level".
	/// </summary>
	public virtual void OnPurchaseSceneBtn()
	{
		audio.PlayOneShot(buttonSound);
		state = MenuState.SinglePlayerMap;
		lastClick = Time.time;
		Input.ResetInputAxes ();
		purchase(levelToLoad);
	}
	
	/// <summary>
	/// Twelve instruction pages. `helpDlg` starts at texture 0 and moves forward with
	/// `ShowNextPage`.
	/// </summary>
	public virtual void DrawHelpScreen()
	{
		helpDlg.Init(helpDlg.ShowNextPage, OnMainMenuDlgCancelled, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText01"));
		helpDlg.SetTex(0);
		string[] strArr = new string[12];
        strArr[0] = TextManager.Get("instructionsText01");
        strArr[1] = TextManager.Get("instructionsText02");
        strArr[2] = TextManager.Get("instructionsText03");
        strArr[3] = TextManager.Get("instructionsText04");
        strArr[4] = TextManager.Get("instructionsText05");
        strArr[5] = TextManager.Get("instructionsText06");
        strArr[6] = TextManager.Get("instructionsText07");
        strArr[7] = TextManager.Get("instructionsText08");
        strArr[8] = TextManager.Get("instructionsText09");
        strArr[9] = TextManager.Get("instructionsText10");
        strArr[10] = TextManager.Get("instructionsText11");
        strArr[11] = TextManager.Get("instructionsText12");

        helpDlg.InitTutorialDlg(strArr, OnMainMenuDlgCancelled);
		helpDlg.Show();
	}

	/// <summary>
	/// Shared cancel for main-menu dialogs: plays the negative sound and goes back to the main
	/// menu.
	/// </summary>
	public virtual void OnMainMenuDlgCancelled()
	{
		audio.PlayOneShot(negativeButtonSound);
		state = MenuState.MainMenu;
	}
	
	public virtual void DrawResetDlg()
	{
        resetDlg.Init(ResetData, OnMainMenuDlgCancelled, TextManager.Get("resetAlert"), TextManager.Get("deleteAlertMessage"));
		resetDlg.Show();
	}
	
	public virtual void DrawQuitScreen()
	{
        quitDlg.Init(Quit, OnMainMenuDlgCancelled, TextManager.Get("quitAlert"), TextManager.Get("quitAlertMessage"));
        quitDlg.Show();
	}
	
	/// <summary>
	/// Grants one random item each time this dialog is drawn. `Random.Range(0, 4)` yields 0 to 3,
	/// one for each item.
	/// </summary>
	public virtual void DrawDailyRewardDlg()
	{
		var giftNum = UnityEngine.Random.Range(0, 4);
		string itemName = string.Empty;
		switch(giftNum)
		{
			case 0:
				AddBoostItem(1);
				itemName = TextManager.Get("GoodBoost");
				break;
			case 1:
				AddTeleportItem(1);
				itemName = TextManager.Get("GoodTeleport");
				break;
			case 2:
				AddRebornItem(1);
				itemName = TextManager.Get("GoodReborn");
				break;
			case 3:
				AddShieldItem(1);
				itemName = TextManager.Get("GoodShield");
				break;
			default:
				break;
		}

		// Reread from PlayerPrefs with a default of 1, so the message never reports day 0.
		keepPlayedDay = PlayerPrefs.GetInt("KeepPlayDays", 1);

        string message = string.Empty;
        message = string.Format(TextManager.Get("dailyRewardMessage"), keepPlayedDay, itemName);

        dailyDlg.Init(OnDailyConfirmed, OnMainMenuDlgCancelled, TextManager.Get("dailyRewardLabel"), message);

		// The speech text switches once 20 or more days have been counted.
		if(keepPlayedDay < 20) message = string.Format(TextManager.Get("dailyRewardMessage3"));
		else message = string.Format(TextManager.Get("dailyRewardMessage4"));
		dailyDlg.InitTalkContent(message);
		
		dailyDlg.Show();
	}
	
	/// <summary>
	/// After the reward: at exactly 20 days Gert is unlocked. Then the order is: announce a pending
	/// character, go to the main menu if "AlwaysReborn" was bought, or else offer the unlock-all
	/// deal.
	/// </summary>
	public virtual void OnDailyConfirmed()
	{
		audio.PlayOneShot(buttonSound);

		// `UnlockGertie` also checks that the pref is below 1, so an already announced Gert (2) is
		// left unchanged.
		if(keepPlayedDay == 20 && PlayerPrefs.GetInt("GertieUnlocked") != 1) 
			UnlockGertie();

        if (PlayerPrefs.GetInt("ArnieUnlocked", 0) == 1 || PlayerPrefs.GetInt("OlofUnlocked", 0) == 1 || PlayerPrefs.GetInt("GertieUnlocked", 0) == 1)
            JudgeCharacterUnlocked();
        else if(PlayerPrefs.GetInt("AlwaysReborn", 0) == 1)
            state = MenuState.MainMenu;
        else 
            state = MenuState.SalesPromotionDlg;
	}
	
    public virtual void DrawPayToUnlockAllDlg()
	{
        payAllDlg.Init(OnPurchaseAllBtn, OnPurchaseAllCanceled, TextManager.Get("payToUnlockAllTitle"), TextManager.Get("payToUnlockAllMessage"));
		payAllDlg.Show();
	}
	
	/// <summary>
	/// Returns to the main menu before the "All" purchase completes.
	/// </summary>
	public virtual void OnPurchaseAllBtn()
	{
		audio.PlayOneShot(buttonSound);
		state = MenuState.MainMenu;	
		purchase("All");
	}
	
    public virtual void OnPurchaseAllCanceled()
	{
		state = MenuState.MainMenu;	
	}
	
	/// <summary>
	/// Finds the first level button whose "&lt;level&gt;Unlocked" key is missing and creates it
	/// with value 0, which unlocks that level with no stars. If every key already exists it writes
	/// nothing.
	/// </summary>
	public virtual void UnlockNextLevel()
	{
		int index = 0;
		for(int i = 0; i < levelButtons.Length; i++)
		{
			if(!PlayerPrefs.HasKey(((LevelButton)levelButtons[i].GetComponent(typeof(LevelButton))).levelToLoad+"Unlocked"))
			{
				if(i > 0) index = i - 1;
				else index = i;
				PlayerPrefs.SetInt(((LevelButton)levelButtons[i].GetComponent(typeof(LevelButton))).levelToLoad+"Unlocked",0);
				break;
			}
			else
			{
				index = i;
				continue;
			}
		}
	}
	
    /// <summary>
    /// Only acts while the pref is below 1. It sets the pref to 1, which means pending announcement
    /// for `JudgeCharacterUnlocked`, and marks the goods as bought.
    /// </summary>
    public virtual void UnlockArnie()
	{
		if(PlayerPrefs.GetInt("ArnieUnlocked")<1)
		 {
			unlockedDict["Arnie"]=true;
			audio.PlayOneShot(characterUnlockSound);
			PlayerPrefs.SetInt("ArnieUnlocked",1);
			PlayerPrefs.SetInt("Good"+"Arnie"+"HasBeenBought",1);
		 }
	}
	
    /// <summary>
    /// Same pattern as Arnie, using the "OlofUnlocked" key.
    /// </summary>
    public virtual void UnlockOlof()
	{
		if(PlayerPrefs.GetInt("OlofUnlocked")<1)
		 {
			unlockedDict["Olof"]=true;
			audio.PlayOneShot(characterUnlockSound);
			PlayerPrefs.SetInt("OlofUnlocked",1);
			PlayerPrefs.SetInt("Good"+"Olof"+"HasBeenBought",1);
		 }
	}
	
    /// <summary>
    /// Same pattern; the dictionary key is "Gert" while the prefs use "Gertie" in the unlock key.
    /// </summary>
    public virtual void UnlockGertie()
	{
		if(PlayerPrefs.GetInt("GertieUnlocked") < 1)
		 {
			unlockedDict["Gert"]=true;
			audio.PlayOneShot(characterUnlockSound);
			PlayerPrefs.SetInt("GertieUnlocked",1);
			PlayerPrefs.SetInt("Good"+"Gert"+"HasBeenBought",1);
		 }
	}
	
    /// <summary>
    /// `data` must hold at least three entries: the level name, a title, and "1" when the level has
    /// a golden carrot. The call is ignored unless the map is showing.
    /// </summary>
    public virtual void ShowLevel(string[] data)
    {
        if (state != MenuState.SinglePlayerMap) return;
        levelToLoad = data[0];
        // A ghost recording counts as present when "<level>.txt" exists in persistent storage.
        ghostRecodingExists = System.IO.File.Exists(Application.persistentDataPath + "/" + levelToLoad + ".txt");
        stars = PlayerPrefs.GetInt(levelToLoad + "Unlocked");
        levelTitle = data[1];
        bestTime = PlayerPrefs.GetFloat(levelToLoad + "BestTime");
        bestTrip = PlayerPrefs.GetFloat(levelToLoad + "BestTrip", 0f);
        bestScore = PlayerPrefs.GetInt(levelToLoad + "BestScore");
        if (data[2] == "1") hasGoldenCarrot = true;
        else hasGoldenCarrot = false;
        // A name containing "0" opens the endless details; any other name opens the normal level
        // details.
        if (levelToLoad.Contains("0")) state = MenuState.EndlessLevelDetails;
        else state = MenuState.LevelDetails;
        audio.PlayOneShot(buttonSound);
        lastClick = Time.time;
    }
	
    /// <summary>
    /// Reaching 15 gold medals in the current count unlocks Gert.
    /// </summary>
    public virtual void AddGoldMedal()
	{
		goldMedals ++;
		if(goldMedals>=15)
		{
			UnlockGertie();
		}
	}
	
    public virtual void AddSilverMedal()
	{
		silverMedals ++;
	}
	
    public virtual void AddBronzeMedal()
	{
		bronzeMedals ++;
	}
	
	/// <summary>
	/// Handles alert button text: "Delete" wipes all prefs and reloads the scene after one frame,
	/// and "Use Arnie", "Use Olof" and "Use Gertie" save that selection. The turntable then turns
	/// to the chosen index.
	/// </summary>
	public virtual IEnumerator AlertButtonClicked(string s)
	{
		Debug.Log("alertButtonClicked "+s);
		if(s=="Delete")
		{
			PlayerPrefs.DeleteAll();
			yield return null;
			Application.LoadLevel(Application.loadedLevel);
			yield break;
		}
		else if(s=="Use Arnie")
		 {
			selectedCharacterIndex = 1;
			PlayerPrefs.SetInt("CharacterSelected",selectedCharacterIndex);
		 }
		else if(s=="Use Olof")
		 {
			selectedCharacterIndex = 2;
			 PlayerPrefs.SetInt("CharacterSelected",selectedCharacterIndex);
		 }
		else if(s=="Use Gertie")
		 {
			selectedCharacterIndex = 3;
			 PlayerPrefs.SetInt("CharacterSelected",selectedCharacterIndex);
		 }
		
		// Index 0 has no case here, so the yaw is left as it is.
		if(selectedCharacterIndex==1){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=90;
				characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==2){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=180;
				characterTurntable.eulerAngles = angles;
				}
			else if(selectedCharacterIndex==3){
				Vector3 angles = characterTurntable.eulerAngles;
				angles.y=270;
				characterTurntable.eulerAngles = angles;
				}
	}
	
	/// <summary>
	/// The test build skips the store and grants the item directly; otherwise the request goes to
	/// `leaderboardManager`.
	/// </summary>
	public virtual void purchase(string pid)
	{
		Debug.Log("Menu.purchase, item=" + pid);
		if(isTestVersion) purchaseSucceeded(pid);
		else leaderboardManager.purchase(pid);
	}
	
	/// <summary>
	/// Grants the purchased goods, marks most of them as bought in PlayerPrefs, reports each sale
	/// to Umeng analytics, then refreshes the store and plays the coin sound.
	/// </summary>
	public virtual void purchaseSucceeded(string item)
	{
		Debug.Log("Menu.purchaseSucceeded, item=" + item);
		Time.timeScale = 1;
		// Level ids keep only the character at index 6. For example "Level_3.0" becomes "3", which
		// unlocks scene 3.
		if(item.Contains("Level"))
		{
			item = item[6].ToString();
			Debug.Log(item);
		}
		// Consumables stack: Reborn +1, Boost +3, Teleport +3, Shield +2. "AllScene" adds 10
		// Reborn on top of unlocking every level. Unknown ids are only logged.
		switch(item)
		{
			case "1":
				UnlockOneScene(1);
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(4, Umeng.GA.PaySource.移动通信, item, 1, 4);
				break;
			case "2":
				UnlockOneScene(2);
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(4, Umeng.GA.PaySource.移动通信, item, 1, 4);
				break;
			case "3":
				UnlockOneScene(3);
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(4, Umeng.GA.PaySource.移动通信, item, 1, 4);
				break;
			case "4":
				UnlockOneScene(4);
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(4, Umeng.GA.PaySource.移动通信, item, 1, 4);
				break;
			// `UnlockOneScene` and `UnlockAllScene` reload the Menu scene, but this method carries
			// on, so the bought flag, the analytics call and the lines after the switch still run.
			case "AllScene":
				UnlockAllScene();
				AddRebornItem(10);
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(8, Umeng.GA.PaySource.移动通信, item, 1, 8);
				break;
			case "Arnie":
			   UnlockArnie();
			   PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
			   Umeng.GA.Pay(2, Umeng.GA.PaySource.移动通信, item, 1, 2);
			   break;
			case "Olof":
				UnlockOlof();
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(4, Umeng.GA.PaySource.移动通信, item, 1, 4);
				break;
			case "Gert":
				UnlockGertie();
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
			Umeng.GA.Pay(6, Umeng.GA.PaySource.移动通信, item, 1, 6);
	  	        break;
			// Consumables set no bought flag, so they can be bought again.
			case "Reborn":
			    AddRebornItem(1);
				Umeng.GA.Pay(1, Umeng.GA.PaySource.移动通信, item, 1, 1);
				break;
			case "Boost":
				AddBoostItem(3);
				Umeng.GA.Pay(1, Umeng.GA.PaySource.移动通信, item, 3, 0.33f);
				break;
			case "Teleport":
				AddTeleportItem(3);
				Umeng.GA.Pay(1, Umeng.GA.PaySource.移动通信, item, 3, 0.33f);
				break;
			case "Shield":
				AddShieldItem(2);
				Umeng.GA.Pay(1, Umeng.GA.PaySource.移动通信, item, 2, 1/2f);
				break;
			case "TimeMode":
				UnlockTimeMode();
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(2, Umeng.GA.PaySource.移动通信, item, 1, 2);
				break;
			case "All":
				UnlockAllScene();
				UnlockTimeMode();
				UnlockAlwaysReborn();
				UnlockArnie();
				UnlockOlof();
				UnlockGertie();
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(20, Umeng.GA.PaySource.移动通信, item, 1, 20);
				break;
			// "SkipLevel" and "Upgrade" only report the sale; nothing is granted here.
			case "SkipLevel":
				Umeng.GA.Pay(2, Umeng.GA.PaySource.移动通信, item, 1, 2);
				break;
			case "Upgrade":
				Umeng.GA.Pay(2, Umeng.GA.PaySource.移动通信, item, 1, 2);
				break;
			case "RemoveAd":
				isAdBeRemoved = true;
				PlayerPrefs.SetInt("AdBeRemoved",1);
				PlayerPrefs.SetInt("Good"+item+"HasBeenBought",1);
				Umeng.GA.Pay(2, Umeng.GA.PaySource.移动通信, item, 1, 2);
				break;
			default:
			Debug.Log(item);
			break;
		}
		
		// The store is refreshed after every grant, including unknown ids.
		store.Init();
		audio.PlayOneShot(coinSound);
	}
	
	/// <summary>
	/// Checks the six keys "Level_&lt;scene&gt;.0Unlocked" to ".5Unlocked". If all exist, it marks
	/// that scene's pack as bought. Example: scene 2 checks "Level_2.0Unlocked" through
	/// "Level_2.5Unlocked".
	/// </summary>
	public virtual void CheckLevelsInSceneHasBeenUnlocked(int scene)
	{
		string[] test = null;
		test = new string[]{("Level_" + scene) + ".0Unlocked", ("Level_" + scene) + ".1Unlocked", ("Level_" + scene) + ".2Unlocked", ("Level_" + scene) + ".3Unlocked",
		 ("Level_" + scene) + ".4Unlocked", ("Level_" + scene) + ".5Unlocked"};
		
		bool res = false;
		for(int i = 0; i < test.Length; i ++)
		{
			if(PlayerPrefs.HasKey(test[i])) res = true;
			else
			{
				res = false;
				break;
			}
		}
		
		if(res) PlayerPrefs.SetInt("Good"+scene+"HasBeenBought", 1);
	}
	
	/// <summary>
	/// Every one of the 30 level keys must hold more than 2, the value `ShowLevel` reads as stars.
	/// Only then is time mode unlocked and marked as bought.
	/// </summary>
	public virtual void CheckAllTimeModeHasBeenUnlocked()
	{
		string[] strs = null;
		strs = new string[]{"Level_1.0Unlocked", "Level_1.1Unlocked", "Level_1.2Unlocked", "Level_1.3Unlocked", "Level_1.4Unlocked", "Level_1.5Unlocked",
							"Level_2.0Unlocked", "Level_2.1Unlocked", "Level_2.2Unlocked", "Level_2.3Unlocked", "Level_2.4Unlocked", "Level_2.5Unlocked",
							"Level_3.0Unlocked", "Level_3.1Unlocked", "Level_3.2Unlocked", "Level_3.3Unlocked", "Level_3.4Unlocked", "Level_3.5Unlocked",
							"Level_4.0Unlocked", "Level_4.1Unlocked", "Level_4.2Unlocked", "Level_4.3Unlocked", "Level_4.4Unlocked", "Level_4.5Unlocked",
							"Level_5.0Unlocked", "Level_5.1Unlocked", "Level_5.2Unlocked", "Level_5.3Unlocked", "Level_5.4Unlocked", "Level_5.5Unlocked"};

		bool res = false;
		for(int i = 0; i < strs.Length; i ++)
		{
			// A missing key reads as 0 and stops the loop.
			if(PlayerPrefs.GetInt(strs[i], 0) > 2) res = true;
			else
			{
				res = false;
				break;
			}
		}
		
		if(res) 
		{
			UnlockTimeMode();
			PlayerPrefs.SetInt("GoodTimeModeHasBeenBought", 1);
		}
	}	
	
	//Item functions
	public virtual void AddBoostItem(int num)
	{
		// No sign check, so a negative `num` would lower the count.
		boostItem +=num;
		PlayerPrefs.SetInt("BoostItem", boostItem);
		storeInfoDlg.RefreshNums();
	}
	
	public virtual void AddTeleportItem(int num)
	{
		teleportItem +=num;
		PlayerPrefs.SetInt("TeleportItem", teleportItem);
		storeInfoDlg.RefreshNums();
	}
	
	public virtual void AddShieldItem(int num)
	{
		shieldItem +=num;
		PlayerPrefs.SetInt("ShieldItem", shieldItem);
		storeInfoDlg.RefreshNums();
	}
	
	public virtual void AddRebornItem(int num)
	{
		rebornItem +=num;
		PlayerPrefs.SetInt("RebornItem", rebornItem);
		storeInfoDlg.RefreshNums();
	}
	
	/// <summary>
	/// Sets `isAllLevelHasBeenUnlocked` only if all 30 keys exist. The flag ends false at the first
	/// missing key, and then the prefs are left unwritten.
	/// </summary>
	public virtual void JudgeAllLevelUnlocked()
	{
		string[] strs = null;
		strs = new string[]{"Level_1.0Unlocked", "Level_1.1Unlocked", "Level_1.2Unlocked", "Level_1.3Unlocked", "Level_1.4Unlocked", "Level_1.5Unlocked",
							"Level_2.0Unlocked", "Level_2.1Unlocked", "Level_2.2Unlocked", "Level_2.3Unlocked", "Level_2.4Unlocked", "Level_2.5Unlocked",
							"Level_3.0Unlocked", "Level_3.1Unlocked", "Level_3.2Unlocked", "Level_3.3Unlocked", "Level_3.4Unlocked", "Level_3.5Unlocked",
							"Level_4.0Unlocked", "Level_4.1Unlocked", "Level_4.2Unlocked", "Level_4.3Unlocked", "Level_4.4Unlocked", "Level_4.5Unlocked",
							"Level_5.0Unlocked", "Level_5.1Unlocked", "Level_5.2Unlocked", "Level_5.3Unlocked", "Level_5.4Unlocked", "Level_5.5Unlocked"};

		for(int i = 0; i < strs.Length; i ++)
		{
			if(PlayerPrefs.HasKey(strs[i])) isAllLevelHasBeenUnlocked = true;
			else
			{
				isAllLevelHasBeenUnlocked = false;
				break;
			}
		}
		
		if(isAllLevelHasBeenUnlocked)
		{
			PlayerPrefs.SetInt("UnlockedAllLevel", 1);
			PlayerPrefs.SetInt("GoodAllSceneHasBeenBought", 1);
		}
		
	}
	
	/// <summary>
	/// The purchase callbacks only restore normal time speed.
	/// </summary>
	public virtual void purchaseFailed(string item)
	{
		Debug.Log("Menu.purchaseFailed");
		Time.timeScale = 1;
	}

	public virtual void purchaseCancelled(string item)
	{
		Debug.Log("Menu.purchaseCancelled");
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// `OnDailyConfirmed` reads this flag to skip the unlock-all offer.
	/// </summary>
	public virtual void UnlockAlwaysReborn()
	{
		PlayerPrefs.SetInt("AlwaysReborn", 1);
	}
	
	/// <summary>
	/// A level counts as unlocked when its key exists, and the key's value is its star count.
	/// Missing keys are created with 0; existing values, and so existing stars, are kept. The Menu
	/// scene is then reloaded.
	/// </summary>
	public virtual void UnlockOneScene(int index)
	{
		string[] strs = null;
		strs = new string[]{"Level_" + index + ".0Unlocked", "Level_" + index + ".1Unlocked", "Level_" + index + ".2Unlocked", "Level_" + index + ".3Unlocked", "Level_" + index + ".4Unlocked", "Level_" + index + ".5Unlocked"};

		for(int i = 0; i < strs.Length; i ++)
		{
			// Existing keys are only logged, never overwritten.
			if(PlayerPrefs.HasKey(strs[i]))
                Debug.Log("key=" + strs[i] + ", val=" + PlayerPrefs.GetInt(strs[i]));
			else
			{	
                Debug.Log("key=" + strs[i] + ", not found");
				PlayerPrefs.SetInt(strs[i], 0);
			}
		}

		Debug.Log("unlock one scene, start load menu");
		// A full scene reload, so the menu rebuilds from the new keys.
		Application.LoadLevel("Menu");
		Debug.Log("unlock one scene, end load menu");
	}
	
	/// <summary>
	/// Does the same for all 30 levels, then sets the all-levels flags and reloads the Menu scene.
	/// </summary>
	public virtual void UnlockAllScene()
	{
		string[] strs = null;
		strs = new string[]{"Level_1.0Unlocked", "Level_1.1Unlocked", "Level_1.2Unlocked", "Level_1.3Unlocked", "Level_1.4Unlocked", "Level_1.5Unlocked",
							"Level_2.0Unlocked", "Level_2.1Unlocked", "Level_2.2Unlocked", "Level_2.3Unlocked", "Level_2.4Unlocked", "Level_2.5Unlocked",
							"Level_3.0Unlocked", "Level_3.1Unlocked", "Level_3.2Unlocked", "Level_3.3Unlocked", "Level_3.4Unlocked", "Level_3.5Unlocked",
							"Level_4.0Unlocked", "Level_4.1Unlocked", "Level_4.2Unlocked", "Level_4.3Unlocked", "Level_4.4Unlocked", "Level_4.5Unlocked",
							"Level_5.0Unlocked", "Level_5.1Unlocked", "Level_5.2Unlocked", "Level_5.3Unlocked", "Level_5.4Unlocked", "Level_5.5Unlocked"};

		for(int i = 0; i < strs.Length; i ++)
		{
			if(PlayerPrefs.HasKey(strs[i]))
                Debug.Log("key=" + strs[i] + ", val=" + PlayerPrefs.GetInt(strs[i]));
			else
			{	
                Debug.Log("key=" + strs[i] + ", not found");
				PlayerPrefs.SetInt(strs[i], 0);
			}
		}
		
		// These are the same flags `JudgeAllLevelUnlocked` would derive once every key exists.
		PlayerPrefs.SetInt("UnlockedAllLevel", 1);
		PlayerPrefs.SetInt("GoodAllSceneHasBeenBought", 1);
		isAllLevelHasBeenUnlocked = true;
		Debug.Log("unlock all scene, start load menu");
		Application.LoadLevel("Menu");
		Debug.Log("unlock all scene, end load menu");
	}
	
}
