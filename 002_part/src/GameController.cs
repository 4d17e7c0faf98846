/*
 * Runs a single level of a side-scrolling racer as a Unity component: it freezes time on load and
 * plays a countdown. While the player races it tracks race position or forward distance, score,
 * coins and item counts. A single GameDlgState value decides which dialog is visible: handlers
 * only change that value, and Update sees the change, hides every other dialog and calls the
 * matching Draw method once. Deaths go through KillPlayer, which either revives the player at once
 * or opens the reborn dialog and waits in OnPayRebornEnd until isPurchasing is cleared by a dialog
 * button or a store callback. Finishing runs PlayerFinished, which settles the placing, saves
 * bests and unlocks, animates the trophy and score count, then picks the result, fail or pay-all
 * dialog. Progress, item counts and settings live in PlayerPrefs, read in Awake and Start and
 * written as they change.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RollerRally;
using ITween;


/// <summary>
/// Nearly every handler is virtual, so a subclass can replace any dialog, scoring or death step;
/// public fields are serialized by Unity and can be assigned on the component.
/// </summary>
[Serializable]
public class GameController : MonoBehaviour
{
  
    /// <summary>
    /// When true, purchase skips the store and calls purchaseSucceeded at once, and Awake leaves
    /// leaderboardManager unassigned.
    /// </summary>
    public bool isTestVersion;
    /// <summary>
    /// Turns on the joystick and Escape key handling in Update for every dialog state; the Windows
    /// editor gets the same handling without this flag.
    /// </summary>
    public bool isHdtvVersion;
    /// <summary>
    /// With isLastLevelMolten, makes both result buttons load an end scene instead of the map when
    /// the player placed 1st to 3rd in a normal race.
    /// </summary>
    public bool isLastLevelSnake;
    public bool isLastLevelMolten;
    /// <summary>
    /// Seconds from Time.timeSinceLevelLoad at the finish; compared against previousBestTime for
    /// the best mark and the saved best.
    /// </summary>
    private float raceTime;
    /// <summary>
    /// World units gained along positive x while the player is alive; reset when the starting
    /// pistol fires and shown in metres in endless mode.
    /// </summary>
    private float raceTrip;
    /// <summary>
    /// raceTime in hundredths of a second, truncated: 25.37 s becomes 2537. Feeds the time bonus in
    /// PlayerFinished and ScoreTotaliser.
    /// </summary>
    private int postTime;
    private int score;
    /// <summary>
    /// The part of score that came through AddStuntScore, listed as its own line on the results.
    /// </summary>
    private int stuntScore;
    /// <summary>
    /// Coins this run; totalCoins is the saved running total, written in OnDisable and again in
    /// PlayerFinished.
    /// </summary>
    private int coins;
    private int totalCoins;
    /// <summary>
    /// Placing key set by PlayerFinished: 1st, 2nd, 3rd, 4th, or N/A in a ghost race. It is
    /// compared as a string for branching and also passed to TextManager as a key.
    /// </summary>
    private string position;
    private bool raceOver;
    /// <summary>
    /// Slot 0 is read as the player's own racer by GetRacePosition and TeleportToNearestRacer;
    /// slots 1 to 3 are the opponents, and slot 1 holds the ghost in a time trial.
    /// </summary>
    public Transform[] racers;
    private Vector2 startPos;
    private Vector2 endPos;
    /// <summary>
    /// Progress fraction per racer slot, 0 at the start distance and 1 at the finish flag,
    /// refreshed each Update in normal races.
    /// </summary>
    private float[] racePositions = new float[4];
    /// <summary>
    /// Straight-line distance from the player's spawn to the finish flag, measured once in Start.
    /// </summary>
    private float raceLength;
    public GameObject ghost;
    /// <summary>
    /// True once a time-trial recording replaced the AI racers; switches the HUD to elapsed time,
    /// skips placing and unlock logic and suppresses the trophy.
    /// </summary>
    private bool ghostSpawned;
    private bool ghostRecodingExists;
    public PlayerController player;
    /// <summary>
    /// Best time loaded in Start and not updated afterwards, so the results screen can still tell
    /// whether this run beat it after PlayerFinished has saved the new best.
    /// </summary>
    private float previousBestTime;
    private float previousBestTrip;
    public string nextLevelUnlocked;
    /// <summary>
    /// Starts at 1 and AIFinished adds 1 for each opponent that crosses first, so its value when
    /// PlayerFinished runs is the player's placing.
    /// </summary>
    private int playerFinishPosition = 1;
    public AudioSource coinSound;
    /// <summary>
    /// Time of the previous coin pickup, used by CollectCoin to raise the pitch on quick chains.
    /// </summary>
    private float lastCoinCollectTime;
    public int levelIndex;
    public string levelName;
    public string timeLeaderboardID;
    public string levelGoldID;
    public AudioClip beep;
    public AudioClip startingPistol;
    public AudioClip barrierSmashSound;
    public AudioClip coinAddScound;
    public AudioClip buttonSound;
    public AudioClip negativeButtonSound;
    private bool muteSound;
    private bool muteMusic;
    public GUISkin guiSkin;

    /// <summary>
    /// useTilt and jumpRotate are both false only for button controls; DrawRaceHUD shows the
    /// on-screen control buttons in exactly that case.
    /// </summary>
    private bool useTilt = true;
    private bool jumpRotate = true;

    private string addPointsString;
    /// <summary>
    /// 1-based rank from GetRacePosition; stays 0 in endless mode, where that method isn't called.
    /// </summary>
    private int playerRacePosition;
    private bool showPerfectLanding;
    private bool showGoodLanding;
    private bool showEndScreenButtons;
    /// <summary>
    /// Running total shown on the results screen while ScoreTotaliser counts it up.
    /// </summary>
    private int endScoreTotaliser;
    /// <summary>
    /// How many score lines ScoreTotaliser has finished, 0 to 5; Update reveals one results line
    /// per phase and the best mark only at phase 5.
    /// </summary>
    private int endScorePhase;
    /// <summary>
    /// 4 before the first beep, then 3, 2, 1, 0 at the pistol and -1 once the music starts. OnGUI
    /// shows the pro tip only while it is above 3, and Start sets -1 on a quick restart so
    /// RaceCountDownTimer skips the countdown.
    /// </summary>
    private int countDownTimer = 4; //CD
    private int screenWidth;
    private int screenHeight;
    public TextAsset protipsText;
    private string protipString;
    /// <summary>
    /// 1 for button controls, anything else for tilt; SetController writes it from the control
    /// dialog and OnControllerConfirmed saves it.
    /// </summary>
    private int useButtonControls; //controll type
    private LightSpin lightSpin;
    /// <summary>
    /// While true, OnGUI draws the trophy badge instead of the pro tip.
    /// </summary>
    private bool showTrouphy;
    private Rect trouphyRect;
    private Rect badLuckRect;
    private Rect badLuckShadowRect;
    private bool hideHUD;
    /// <summary>
    /// Assigned only when isTestVersion is false; purchase sends store requests through it.
    /// </summary>
    private AbstractLeaderboard leaderboardManager;
    public bool winCheat;
    /// <summary>
    /// Pixel offset for drop shadows, 0.6% of screen height: about 4.6 px on a 768 px high screen.
    /// </summary>
    private float shadowAmount;
    private bool countdown;
    public bool isAllLevelHasBeenUnlocked;
    /// <summary>
    /// Item counts are loaded in Awake and written back to PlayerPrefs on every change.
    /// </summary>
    private int rebornItem;
    private int boostItem;
    private int teleportItem;
    private int shieldItem;
    /// <summary>
    /// Read once in Awake; GoToInsructions writes the pref back to 0 but leaves this field true, so
    /// every tutorial trigger during the same load still shows.
    /// </summary>
    private bool firstTimePlayThisLevel;
    /// <summary>
    /// Props added through AddCoin, AddCrate, AddBarrier and AddTNT, kept so ReloadProps can
    /// reactivate all of them on a new lap.
    /// </summary>
    private ArrayList allCoins = new ArrayList();
    private ArrayList crates = new ArrayList();
    private ArrayList barriers = new ArrayList();
    private ArrayList tnts = new ArrayList();
    public bool isEndlessMode;
    /// <summary>
    /// Current dialog state; setting it is enough, since Update applies the change on its next run.
    /// lastState holds the state Update last applied.
    /// </summary>
    private GameDlgState state = GameDlgState.None;
    private GameDlgState lastState = GameDlgState.None;
    /// <summary>
    /// Player position from the previous Update, used to measure forward movement for raceTrip.
    /// </summary>
    private Vector3 playerLastPos;
  
    public ControlDlg controlDlg;
    public TutorialDlg tutorialDlg;
    public GameObject obstacle;
    public GameHUD hud;
    public PauseDlg pauseDlg;
    public ResultDlg resultDlg;
    public bool win;
    /// <summary>
    /// Share payload filled in Start; OnShareBtn rewrites its content entry before opening the
    /// share menu.
    /// </summary>
    public Hashtable content = new Hashtable();
    public AudioClip characterUnlockSound;
    public Dlg failDlg;
    public Dlg payAllDlg;
    /// <summary>
    /// Loaded from the AlwaysReborn pref; when true, deaths revive at once, the pay-all prompt is
    /// skipped and results always follow a finish.
    /// </summary>
    public bool isAlwaysReborn;
    /// <summary>
    /// Set by a paid or item reborn; OnPayRebornEnd reads it after the reborn dialog closes to
    /// choose between reviving and falling out.
    /// </summary>
    public bool isPaidReborn;
    public Dlg payRebornDlg;
    public Dlg payBoostDlg;
    public Dlg payTeleportDlg;
    public Dlg payShieldDlg;
    public Renderer countDownNum;
    public Texture[] countDownNums;
    public Transform numTargetPos;
    /// <summary>
    /// Scene that OnGoToNextBtn loads next; empty means return to the menu. Only UnlockNextLevel
    /// sets it.
    /// </summary>
    private string unlockedLevel = string.Empty;
    /// <summary>
    /// Laps completed through ReloadProps; it shortens the ghost's start delay and enables
    /// goldCarrot when it reaches 2.
    /// </summary>
    public int loop;
    public GameObject goldCarrot;

    /// <summary>
    /// True until the first deadWay 2 hit, which grants a shield and the More tutorial instead of a
    /// death.
    /// </summary>
    private bool firstHitTNT;
    /// <summary>
    /// Set while KillPlayer is handling a death, so further hits in that window return at once.
    /// </summary>
    private bool isKilling;
    /// <summary>
    /// Set while the reborn dialog waits; the reborn button, the cancel button and the store
    /// callbacks each clear it, which lets OnPayRebornEnd continue. It also stops
    /// OnApplicationFocus from pausing during a purchase.
    /// </summary>
    public bool isPurchasing;

    /// <summary>
    /// Loads saved counters and flags, reveals item buttons that a returning player on the early
    /// levels has already learned, and freezes time so nothing moves before the countdown. It runs
    /// before Start, so hud must already be assigned.
    /// </summary>
    void Awake()
    {
        rebornItem = PlayerPrefs.GetInt("RebornItem", 0);
        boostItem = PlayerPrefs.GetInt("BoostItem", 0);
        teleportItem = PlayerPrefs.GetInt("TeleportItem", 0);
        shieldItem = PlayerPrefs.GetInt("ShieldItem", 0);
        isAllLevelHasBeenUnlocked = PlayerPrefs.GetInt("UnlockedAllLevel", 0) == 1;
        // Defaults to 1, so a level never played counts as first time; the key appends the scene
        // name, e.g. FirstTimePlayThisLevelLevel_1.1.
        firstTimePlayThisLevel = PlayerPrefs.GetInt("FirstTimePlayThisLevel" + Application.loadedLevelName, 1) == 1;
        firstHitTNT = PlayerPrefs.GetInt("FirstHitTNT", 1) == 1;
        // On a repeat of Level_1.1 or Level_1.2 the tutorial pages that reveal these buttons won't
        // show, so the buttons are revealed here instead.
        if (!firstTimePlayThisLevel && Application.loadedLevelName == "Level_1.1")
        {
            hud.ShowBoostItemBtn(true);
            hud.ShowJumpBtn(true);
        }
        if (!firstTimePlayThisLevel && Application.loadedLevelName == "Level_1.2")
        {
            hud.ShowBoostItemBtn(true);
            hud.ShowTeleportItemBtn(true);
        }
        // Any scene whose name contains the character 0, such as Level_2.0, starts with boost and
        // shield buttons and no teleport button.
        if (Application.loadedLevelName.Contains("0"))
        {
            hud.ShowBoostItemBtn(true);
            hud.ShowTeleportItemBtn(false);
            hud.ShowShieldItemBtn(true);
        }

        if (!isTestVersion) this.leaderboardManager = SwarmConnectLeaderboard.Instance;

        // Physics and scaled timers stand still until RaceCountDownTimer, a tutorial page or a
        // dialog handler sets timeScale back to 1.
        Time.timeScale = 0;
        useGUILayout = false;
    }

    /// <summary>
    /// Sets up the scene after Awake: picks a pro tip, sizes GUI fonts to the screen, loads bests,
    /// measures the course, swaps in the ghost for a time trial, hides every dialog, applies
    /// control and mute settings, starts the countdown and prepares the share payload.
    /// </summary>
    void Start()
    {
        PlayerPrefs.SetInt("CurrentLevel", levelIndex);

        isAlwaysReborn = PlayerPrefs.GetInt("AlwaysReborn", 0) == 1;

        Debug.Log("Loaded Level: " + Application.loadedLevelName);
        Debug.Log("Loaded Level: " + levelName);



        if (protipsText)
        {
            // Random.Range with ints excludes its upper bound, so any line from 0 to Length-1 can
            // be picked; a file with a single line leaves protipString unset and no tip is drawn.
            String[] protips = protipsText.text.Split('\n');
            if (protips.Length>1)
                protipString = protips[UnityEngine.Random.Range(0, protips.Length)];
            protipsText = null;
        }

        screenWidth = Screen.width;
        screenHeight = Screen.height;

        shadowAmount = screenHeight * 0.006f;

        // Font sizes are integer fractions of screen height: at 768 px, /26 gives 29, /18 gives 42
        // and /7 gives 109.
        int fontSize = screenHeight / 26;
        guiSkin.GetStyle("LevelNumber").fontSize = fontSize;
        guiSkin.GetStyle("instructionsText").fontSize = fontSize;

        guiSkin.GetStyle("GoodLandingShadow").fontSize = fontSize;
        guiSkin.GetStyle("GoodLanding").fontSize = fontSize;
        guiSkin.GetStyle("PerfectLandingShadow").fontSize = fontSize;
        guiSkin.GetStyle("PerfectLanding").fontSize = fontSize;
        guiSkin.GetStyle("ScoreLabelShadow").fontSize = fontSize;
        guiSkin.GetStyle("ScoreLabel").fontSize = fontSize;
        guiSkin.GetStyle("PersonalBestShadow").fontSize = fontSize;
        guiSkin.GetStyle("PersonalBest").fontSize = fontSize;
        guiSkin.GetStyle("PersonalBestShadow").fontSize = fontSize;
        guiSkin.GetStyle("TimeTrialShadow").fontSize = fontSize;
        guiSkin.GetStyle("TimeTrial").fontSize = fontSize;
        guiSkin.GetStyle("ScoreShadow").fontSize = fontSize;
        guiSkin.GetStyle("Score").fontSize = fontSize;
        guiSkin.GetStyle("ScoreAdd").fontSize = fontSize;
        guiSkin.GetStyle("LevelNumberShadow").fontSize = fontSize;
        guiSkin.GetStyle("LevelNumber").fontSize = fontSize;
        guiSkin.GetStyle("ResultsScore").fontSize = fontSize;
        guiSkin.GetStyle("TotalScore").fontSize = fontSize;
        guiSkin.GetStyle("ResultsLabel").fontSize = fontSize;

        fontSize = screenHeight / 28;
        guiSkin.GetStyle("ControlsText").fontSize = fontSize;

        fontSize = screenHeight / 23;
        guiSkin.GetStyle("LevelChoose").fontSize = fontSize;
        guiSkin.GetStyle("LevelChooseShadow").fontSize = fontSize;

        fontSize = screenHeight / 18;
        guiSkin.GetStyle("InstructionsTitle").fontSize = fontSize;
        guiSkin.GetStyle("InstructionsTitleShadow").fontSize = fontSize;

        guiSkin.GetStyle("LevelName").fontSize = fontSize;
        guiSkin.GetStyle("LevelNameShadow").fontSize = fontSize;

        fontSize = screenHeight / 13;
        guiSkin.GetStyle("Protip").fontSize = fontSize;
        guiSkin.GetStyle("ProtipShadow").fontSize = fontSize;

        fontSize = screenHeight / 10;
        guiSkin.GetStyle("LevelNameBig").fontSize = fontSize;
        guiSkin.GetStyle("LevelNameBigShadow").fontSize = fontSize;
        guiSkin.GetStyle("1stShadow").fontSize = fontSize;
        guiSkin.GetStyle("1st").fontSize = fontSize;

        fontSize = screenHeight / 7;
        guiSkin.GetStyle("BadLuck").fontSize = fontSize;
        guiSkin.GetStyle("BadLuckShadow").fontSize = fontSize;

        totalCoins = PlayerPrefs.GetInt("TotalCoins");
        // Bests are stored per scene under keys such as Level_1.1BestTime and Level_1.1BestTrip.
        previousBestTime = (PlayerPrefs.GetFloat(Application.loadedLevelName + "BestTime"));
        previousBestTrip = (PlayerPrefs.GetFloat(Application.loadedLevelName + "BestTrip", 0));
        // A missing or zero best becomes infinity, so the first finish on a level always counts as
        // a new best time.
        if (!(previousBestTime > 0))
            previousBestTime = Mathf.Infinity;

        // Needs an active object tagged Player that carries a PlayerController; the course start
        // is taken from its position.
        player = ((GameObject)GameObject.FindGameObjectWithTag("Player")).GetComponent<PlayerController>();

        startPos = player.gameObject.transform.position;
        endPos = GameObject.FindGameObjectWithTag("FinishFlag").transform.position;
        // Measured in the x/y plane; GetRacePosition expresses each racer's progress as a fraction
        // of this length.
        raceLength = Vector2.Distance(startPos, endPos);


        //Check for secondary player
        if (PlayerPrefs.GetInt("TimeTrial") == 1)
        {
            // A time trial replaces the three AI opponents with a ghost only when a recording for
            // this scene exists in persistentDataPath, e.g. Level_1.1.txt; without one the normal
            // AI race runs.
            ghostRecodingExists = File.Exists(Application.persistentDataPath + "/" + Application.loadedLevelName + ".txt");
            if (ghostRecodingExists)
            {
                ghostSpawned = true;
                Destroy(racers[1].gameObject);
                Destroy(racers[2].gameObject);
                Destroy(racers[3].gameObject);
                // The ghost spawns at the player's start and takes slot 1, the slot
                // KillerGhostReborn later reactivates.
                racers[1] = ((GameObject)Instantiate(ghost, player.transform.position, player.transform.rotation)).transform;
            }
        }


        //Hide GUI objects
        hud.Hide(0);
        tutorialDlg.Hide(0);
        controlDlg.Hide(0);
        pauseDlg.Hide(0);
        resultDlg.Hide(0);
        failDlg.Hide(0);
        payAllDlg.Hide(0);
        payRebornDlg.Hide(0);
        payBoostDlg.Hide(0);
        payTeleportDlg.Hide(0);
        payShieldDlg.Hide(0);

        // OnRestartBtn and a non-endless death set QuickRestart before reloading; it is consumed
        // here and sets countDownTimer to -1, so the race starts without the tip or the countdown.
        if (PlayerPrefs.HasKey("QuickRestart")) {
            PlayerPrefs.DeleteKey("QuickRestart");
            countDownTimer = -1;
        }


        // The level name is sent to analytics with its dots replaced by underscores, the same form
        // used for the finish and fail events.
        Umeng.GA.StartLevel(Application.loadedLevelName.Replace(".", "_"));

  
        // Without a saved choice tilt controls are used; only a stored 1 selects button controls.
        if (PlayerPrefs.HasKey("UseButtonControls"))
        {
            useButtonControls = PlayerPrefs.GetInt("UseButtonControls", 0);

            if (useButtonControls == 1)
            {
                useTilt = false;
                jumpRotate = false;
                player.SetJumpRotate(false);
            }
            else
            {
                useTilt = true;
                jumpRotate = true;
                player.SetJumpRotate(true);

                Umeng.GA.Use("AdvancedControl", 1, 0);
            }
        }
        else
        {
            useTilt = true;
            jumpRotate = true;
            player.SetJumpRotate(true);
            useButtonControls = 0;
        }
        


        if (PlayerPrefs.GetInt("MuteSound") == 1) MuteSound(true);
        if (PlayerPrefs.GetInt("MuteMusic") == 1) MuteMusic(true);

        // An object tagged LightSpin must exist; TrouphyAnim scales it up and down around the
        // trophy.
        lightSpin = ((GameObject)GameObject.FindGameObjectWithTag("LightSpin")).GetComponent<LightSpin>();

        // Started after countDownTimer may have been set to -1 above, which is what makes the
        // coroutine take its quick-restart path.
        StartCoroutine(RaceCountDownTimer()); // Race CD

        // The share image is written once to persistentDataPath as 0.png from the Resources
        // texture named 0; later runs reuse the file.
        string fileName = Application.persistentDataPath + "/0.png";

        if (!File.Exists(fileName))
        {
            Texture2D iconTexture = Resources.Load("0") as Texture2D;
            File.WriteAllBytes(fileName, iconTexture.EncodeToPNG());
        }

        // Text entries come from TextManager; the url, siteUrl and musicUrl entries are left as
        // empty strings.
        content["content"] = TextManager.Get("shareContent");
        content["image"] = fileName;
        content["title"] = TextManager.Get("shareTitle");
        content["description"] = TextManager.Get("shareDesc");
        content["url"] = string.Empty;
        content["type"] = "2";
        content["siteUrl"] = string.Empty;
        content["site"] = TextManager.Get("shareTitle");
        content["musicUrl"] = string.Empty;

        // Seeds the per-frame movement delta so the first Update adds nothing to raceTrip.
        playerLastPos = player.transform.position;
    }

    /// <summary>
    /// Saves the coins collected this run whenever the component is disabled, which also happens
    /// when the scene is unloaded.
    /// </summary>
    public void OnDisable()
    {
        PlayerPrefs.SetInt("TotalCoins", totalCoins);
    }

    //---------------------GUI---------------------
    public virtual GameDlgState GetState()
    {
        return state;
    }

    /// <summary>
    /// Other code can switch dialogs through this; the new state takes effect on the next Update.
    /// </summary>
    public void SetState(GameDlgState toChange)
    {
        state = toChange;
    }

    /// <summary>
    /// Runs each frame in this order: controller keys for the current dialog, the Android back key,
    /// race ranking, applying a state change, the HUD position label, the results text, and forward
    /// distance.
    /// </summary>
    void Update()
    {
        // Joystick button 0 or 9 confirms and button 1 or Escape backs out of whichever dialog is
        // open; this mapping is active only on HDTV builds and in the Windows editor.
        if (isHdtvVersion || Application.platform == RuntimePlatform.WindowsEditor)
        {
            switch (state)
            {
                case GameDlgState.None:
                    break;
                case GameDlgState.GameHUD:
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        Pause();
                    break;
                case GameDlgState.Control:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        OnControllerConfirmed();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        CloseAllDlg();
                    break;                
                case GameDlgState.Tutorial:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        tutorialDlg.ShowNextPage();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        CloseAllDlg();
                    break;
                case GameDlgState.Pause:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        Pause();
                    // In Pause, confirm and button 1 both call Pause, which toggles back to the
                    // race.
                    if (Input.GetKeyDown(KeyCode.JoystickButton1))
                        Pause();
                    break;
                case GameDlgState.Result:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        ResultBackToMap();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        ResultBackToMap();
                    break;
                case GameDlgState.Fail:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        OnPurchaseAllSceneBtn();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        OnFailDlgCanceled();
                    break;
                case GameDlgState.PayAll:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        OnPurchaseAllBtn();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        OnPurchaseAllCanceled();
                    break;
                case GameDlgState.PayReborn:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        OnPurchaseRebornBtn();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        OnPayDlgCancelled();
                    break;
                case GameDlgState.PayBoost:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        OnPurchaseBoostBtn();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        OnPayDlgCancelled();
                    break;
                case GameDlgState.PayTeleport:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        OnPurchaseTeleportBtn();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        OnPayDlgCancelled();
                    break;
                case GameDlgState.PayShield:
                    if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.JoystickButton0))
                        OnPurchaseShieldBtn();
                    if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.Escape))
                        OnPayDlgCancelled();
                    break;
            }
        }

        // On Android the back key calls Pause whatever dialog is open.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)){
            Pause();
        }

        // Windows standalone builds can hide the OnGUI overlays with H; the dialog objects are not
        // affected.
        if (Application.platform == RuntimePlatform.WindowsPlayer && Input.GetKeyDown("h"))
            hideHUD = !hideHUD;

        // Ranking is only computed with opponents present and outside endless mode, which has no
        // finish order.
        if (racers.Length > 1 && !isEndlessMode)
            GetRacePosition();

        // Draw methods run once per state change, not every frame: each case hides every dialog
        // except the one for the new state, then initialises and shows that one. In None
        // everything is hidden, the HUD included.
        if (state != lastState)
        {
            lastState = state;

            switch (state)
            {
                case GameDlgState.None:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    hud.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    break;

                case GameDlgState.GameHUD:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawRaceHUD();
                    break;

                case GameDlgState.Control:
                    tutorialDlg.Hide();
                    hud.Hide();
                    pauseDlg.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawControlsMenu();
                    break;
                case GameDlgState.Tutorial:
                    controlDlg.Hide();
                    hud.Hide();
                    pauseDlg.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawInsructions();
                    break;
                case GameDlgState.Pause:
                    controlDlg.Hide();
                    hud.Hide();
                    tutorialDlg.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawPauseScreen();
                    break;
                case GameDlgState.Result:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    hud.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawRaceOverScreen();
                    break;

                case GameDlgState.Fail:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    hud.Hide();
                    resultDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawUnlockFailScreen();
                    // Clears the trophy overlay so it doesn't sit over the fail dialog.
                    showTrouphy = false;
                    break;

                case GameDlgState.PayAll:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    hud.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawPayToUnlockAllDlg();
                    break;
                case GameDlgState.PayReborn:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    hud.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawPayToRebornDlg();
                    break;
                case GameDlgState.PayBoost:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    hud.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payTeleportDlg.Hide();
                    payShieldDlg.Hide();
                    DrawPayBoostDlg();
                    break;
                case GameDlgState.PayTeleport:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    hud.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payShieldDlg.Hide();
                    DrawPayTeleportDlg();
                    break;
                case GameDlgState.PayShield:
                    pauseDlg.Hide();
                    tutorialDlg.Hide();
                    controlDlg.Hide();
                    hud.Hide();
                    resultDlg.Hide();
                    failDlg.Hide();
                    payAllDlg.Hide();
                    payRebornDlg.Hide();
                    payBoostDlg.Hide();
                    payTeleportDlg.Hide();
                    DrawPayShieldDlg();
                    break;
            }
        }

        // HUD label: endless mode shows distance to one decimal, e.g. 123.4 followed by the metres
        // word; a race shows the ordinal for playerRacePosition; a ghost race shows elapsed
        // seconds.
        if (state == GameDlgState.GameHUD)
            if (isEndlessMode)
                hud.OnChangePosition(raceTrip.ToString("f1") + TextManager.Get("meters"));
            else if(!ghostSpawned){
                if (playerRacePosition == 1)
                    hud.OnChangePosition(TextManager.Get("firstLabel"));
                else if (playerRacePosition == 2)
                    hud.OnChangePosition(TextManager.Get("secondLabel"));
                else if (playerRacePosition == 3)
                    hud.OnChangePosition(TextManager.Get("thirdLabel"));
                else if (playerRacePosition == 4)
                    hud.OnChangePosition(TextManager.Get("fourthLabel"));
            }
            else
                hud.OnChangePosition(Time.timeSinceLevelLoad.ToString("f1"));

        // The results text is rebuilt each frame while it shows: count walks the lines in order
        // and a line appears once endScorePhase has passed it, so phase 3 shows three lines. The
        // first line assigns the text, which clears the previous frame's copy before the rest
        // append.
        int count = 0;
        if (state == GameDlgState.Result && showEndScreenButtons)
        {
            if (isEndlessMode)
            {
                if (endScorePhase > 0 && count == 0)
                {
                    resultDlg.info.text = TextManager.Get("tripResultsLabel");
                    resultDlg.info.text += " " + raceTrip.ToString("f2") + "(" + TextManager.Get("meters") + ")" + "\n\n";

                    count++;
                }
                if (endScorePhase > 1 && count == 1)
                {
                    resultDlg.info.text += TextManager.Get("timeResultsLabel");
                    resultDlg.info.text += " " + raceTime.ToString("f2") + "(" + TextManager.Get("seconds") + ")" + "\n\n";

                    count++;
                }
                if (endScorePhase > 2 && count == 2)
                {
                    resultDlg.info.text += TextManager.Get("coinsResultsCollected");
                    resultDlg.info.text += " " + coins + "\n\n";

                    count++;
                }
                if (endScorePhase > 3 && count == 3)
                {
                    resultDlg.info.text += TextManager.Get("stuntBonusResultsLabel");
                    resultDlg.info.text += " " + stuntScore + "\n\n";

                    count++;
                }
                resultDlg.SetFinalScore(TextManager.Get("scoreResultsLabel") + " " + endScoreTotaliser);
                // Endless best mark needs a trip strictly longer than the best read in Start, and
                // appears only once all four lines are shown.
                if (!(previousBestTrip >= raceTrip) && endScorePhase > 4 && count == 4)
                    resultDlg.SetBestMark(true);
            }
            else
            {
                if (endScorePhase > 0 && count == 0)
                {
                    resultDlg.info.text = TextManager.Get("positionResultsLabel");
                    resultDlg.info.text += " " + TextManager.Get(position) + "\n\n";

                    count++;
                }
                if (endScorePhase > 1 && count == 1)
                {
                    resultDlg.info.text += TextManager.Get("timeResultsLabel");
                    resultDlg.info.text += " " + raceTime.ToString("f2") + "(" + TextManager.Get("seconds") + ")" + "\n\n";

                    count++;
                }
                if (endScorePhase > 2 && count == 2)
                {
                    resultDlg.info.text += TextManager.Get("coinsResultsCollected");
                    resultDlg.info.text += " " + coins + "\n\n";

                    count++;
                }
                if (endScorePhase > 3 && count == 3)
                {
                    resultDlg.info.text += TextManager.Get("stuntBonusResultsLabel");
                    resultDlg.info.text += " " + stuntScore + "\n\n";

                    count++;
                }
                resultDlg.SetFinalScore(TextManager.Get("scoreResultsLabel") + " " + endScoreTotaliser);
                // Race best mark needs a time no slower than previousBestTime, which still holds
                // the pre-run best; a tie counts.
                if (!(previousBestTime < raceTime) && endScorePhase > 4 && count == 4)
                    resultDlg.SetBestMark(true);
            }
        }

        // Only forward motion adds to raceTrip: going from x=10 to x=10.5 adds 0.5, moving back
        // adds nothing, and nothing is added while dead. playerLastPos updates every frame either
        // way, so ground regained after backing up is counted again.
        if (player.transform.position.x - playerLastPos.x > 0 && !player.GetIsDead())
            raceTrip += (player.transform.position.x - playerLastPos.x);
        playerLastPos = player.transform.position;
    }

    /// <summary>
    /// Draws only the immediate-mode overlays: the level title and pro tip before the countdown, or
    /// the trophy after a finish. Dialogs are separate objects driven by state.
    /// </summary>
    public virtual void OnGUI()
    {
        if (hideHUD && Application.platform == RuntimePlatform.WindowsPlayer)
            return;

        GUI.skin = guiSkin;

        #region input resolution adapt
        // Only a 2048 px wide screen is rescaled, as if drawn at 1024x768; a 2048x1536 screen
        // gives a scale of 2 on each axis.
        if (Screen.width == 2048)
        {
            Vector3 scale = new Vector3();

            int virtualWidth = 1024;
            int virtualHeight = 768;

            scale.x = Screen.width / virtualWidth;
            scale.y = Screen.height / virtualHeight;
            scale.z = 1;
            GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, scale);
        }
        #endregion

        // The pro tip stays hidden while the tutorial or control dialog is open.
        if (countDownTimer > 3 && state != GameDlgState.Tutorial && state != GameDlgState.Control)
            DrawProTips();
        else if (showTrouphy)
            DrawTrophy();
    }

    /// <summary>
    /// The level title is drawn twice, the shadow first, offset by shadowAmount; the tip text is
    /// drawn four times at ±2 px diagonals in the shadow style and then once on top, giving an
    /// outline. protipString is used as a TextManager key.
    /// </summary>
    public virtual void DrawProTips()
    {
        GUI.Label(new Rect(shadowAmount, (screenHeight * 0.09f) + shadowAmount, screenWidth, 50), TextManager.Get(Application.loadedLevelName), "LevelNameBigShadow");
        GUI.Label(new Rect(0, screenHeight * 0.09f, screenWidth, 50), TextManager.Get(Application.loadedLevelName), "LevelNameBig");
        if(!String.IsNullOrEmpty(protipString))
        {
            GUI.Label(new Rect(2, 2, screenWidth, screenHeight - 10), TextManager.Get(protipString.ToString()), "ProtipShadow");
            GUI.Label(new Rect(-2, -2, screenWidth, screenHeight - 10), TextManager.Get(protipString.ToString()), "ProtipShadow");
            GUI.Label(new Rect(-2, 2, screenWidth, screenHeight - 10), TextManager.Get(protipString.ToString()), "ProtipShadow");
            GUI.Label(new Rect(2, -2, screenWidth, screenHeight - 10), TextManager.Get(protipString.ToString()), "ProtipShadow");
            GUI.Label(new Rect(0, 0, screenWidth, screenHeight - 10), TextManager.Get(protipString.ToString()), "Protip");
        }
    }

    /// <summary>
    /// Confirm goes to OnControllerConfirmed and cancel to CloseAllDlg; picking an option calls
    /// SetController, which updates useButtonControls before the player confirms.
    /// </summary>
    public virtual void DrawControlsMenu()
    {
        controlDlg.Init(OnControllerConfirmed, CloseAllDlg, TextManager.Get("controlSetupLabel"), string.Empty);

        controlDlg.InitControlDlg(SetController);
        controlDlg.oneTouchLabel.text = TextManager.Get("oneTouchLabel");
        controlDlg.advancedLabel.text = TextManager.Get("advancedLabel");
        controlDlg.oneTouchInfo1.text = TextManager.Get("oneTouchInfo01");
        controlDlg.oneTouchInfo2.text = TextManager.Get("oneTouchInfo02");
        controlDlg.advancedInfo1.text = TextManager.Get("advancedInfo01");
        controlDlg.advancedInfo2.text = TextManager.Get("advancedInfo02");
        controlDlg.OnSelect(useButtonControls);

        controlDlg.Show();
    }

    public void SetController(int num)
    {
        useButtonControls = num;
        controlDlg.OnSelect(num);
    }

    /// <summary>
    /// Saves the choice as 0 or 1 and closes the dialog. This class applies the pref to useTilt,
    /// jumpRotate and the player only in Start.
    /// </summary>
    public void OnControllerConfirmed()
    {
        if (useButtonControls == 1)
            PlayerPrefs.SetInt("UseButtonControls", 1);
        else
            PlayerPrefs.SetInt("UseButtonControls", 0);

        state = GameDlgState.None;
        audio.PlayOneShot(buttonSound);
        Debug.Log(state);
    }

    /// <summary>
    /// Full twelve-page manual; the cancel button is hidden, so paging on and the close callback
    /// are the ways out.
    /// </summary>
    public virtual void DrawInsructions()
    {
        tutorialDlg.cancelBtn.gameObject.SetActive(false);
        tutorialDlg.Init(tutorialDlg.ShowNextPage, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText01"));
        tutorialDlg.SetTex(0);

        string[] pages = new string[12];
        pages[0] = TextManager.Get("instructionsText01");
        pages[1] = TextManager.Get("instructionsText02");
        pages[2] = TextManager.Get("instructionsText03");
        pages[3] = TextManager.Get("instructionsText04");
        pages[4] = TextManager.Get("instructionsText05");
        pages[5] = TextManager.Get("instructionsText06");
        pages[6] = TextManager.Get("instructionsText07");
        pages[7] = TextManager.Get("instructionsText08");
        pages[8] = TextManager.Get("instructionsText09");
        pages[9] = TextManager.Get("instructionsText10");
        pages[10] = TextManager.Get("instructionsText11");
        pages[11] = TextManager.Get("instructionsText12");


        tutorialDlg.InitTutorialDlg(pages, CloseAllDlg);

        tutorialDlg.Show();
    }

    /// <summary>
    /// Shows one tutorial page the first time this level is played: hides the HUD, freezes time and
    /// picks the text, picture index and confirm handler for the type. Boost, Teleport and More
    /// hand out items when confirmed, while Reborn grants two reborn items as soon as the page
    /// opens.
    /// </summary>
    public virtual void GoToInsructions(TutorialType num)
    {
        if (firstTimePlayThisLevel)
        {
            hud.Hide();

            Time.timeScale = 0;

            tutorialDlg.cancelBtn.gameObject.SetActive(false);
            switch (num)
            {
                case TutorialType.Auto:
                    tutorialDlg.Init(Resume, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText01"));
                    tutorialDlg.SetTex(0);
                    break;
                case TutorialType.Jump:
                    tutorialDlg.Init(ShowJumpBtn, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText02"));
                    tutorialDlg.SetTex(1);
                    break;
                case TutorialType.JumpHigh:
                    tutorialDlg.Init(ShowJumpBtn, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText03"));
                    tutorialDlg.SetTex(2);
                    break;
                case TutorialType.AirJump:
                    tutorialDlg.Init(ShowJumpBtn, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText04"));
                    tutorialDlg.SetTex(3);
                    break;
                case TutorialType.GetUp:
                    tutorialDlg.Init(Resume, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText05"));
                    tutorialDlg.SetTex(4);
                    break;
                case TutorialType.LR:
                    tutorialDlg.Init(Resume, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText06"));
                    tutorialDlg.SetTex(5);
                    break;
                case TutorialType.Swing:
                    tutorialDlg.Init(Resume, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText07"));
                    tutorialDlg.SetTex(6);
                    break;
                case TutorialType.Boost:
                    tutorialDlg.Init(ShowBoostBtn, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText08plus"));
                    tutorialDlg.SetTex(7);
                    break;
                case TutorialType.Teleport:
                    tutorialDlg.Init(ShowTeleportBtn, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText09plus"));
                    tutorialDlg.SetTex(8);
                    break;
                case TutorialType.Reborn:
                    AddRebornItem(2);
                    tutorialDlg.Init(Resume, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText10plus"));
                    tutorialDlg.SetTex(9);
                    break;
                case TutorialType.More:
                    tutorialDlg.Init(ShowShieldBtn, CloseAllDlg, TextManager.Get("instructionsLabel"), TextManager.Get("instructionsText11plus"));
                    tutorialDlg.SetTex(10);
                    break;
            }

            tutorialDlg.Show();
            // Lets a controller confirm the page too; the coroutine ends by itself once a touch
            // handler has set timeScale back to 1.
            StartCoroutine(WaitForKeys((int)num));
            PlayerPrefs.SetInt("FirstTimePlayThisLevel" + Application.loadedLevelName, 0);
        }
    }

    /// <summary>
    /// Polls each frame for joystick button 0, 9 or 1 while the page is up. Time is frozen, so
    /// seeing timeScale at 1 is how it notices the page was closed another way. num is
    /// (int)TutorialType, and each case has to call the same handler GoToInsructions chose for that
    /// type.
    /// </summary>
    public IEnumerator WaitForKeys(int num)
    {
        while (!Input.GetKeyDown(KeyCode.JoystickButton9) && !Input.GetKeyDown(KeyCode.JoystickButton0) && !Input.GetKeyDown(KeyCode.JoystickButton1))
        {
            yield return null;

            if(Time.timeScale == 1)
                yield break;

            Debug.Log(Input.GetKeyDown(KeyCode.JoystickButton0));
        }
        switch (num)
        {
            case 0:
                Resume();
                break;
            case 1:
                ShowJumpBtn();
                break;
            case 2:
                ShowJumpBtn();
                break;
            case 3:
                ShowJumpBtn();
                break;
            case 4:
                Resume();
                break;
            case 5:
                Resume();
                break;
            case 6:
                Resume();
                break;
            case 7:
                ShowBoostBtn();
                break;
            case 8:
                ShowTeleportBtn();
                break;
            case 9:
                Resume();
                break;
            case 10:
                ShowShieldBtn();
                break;
        }
    }

    /// <summary>
    /// Confirm handler for the jump pages: unfreezes, hides the page and reveals the jump button,
    /// then flashes it for five seconds.
    /// </summary>
    public void ShowJumpBtn()
    {
        Time.timeScale = 1;
        tutorialDlg.Hide();
        hud.ShowJumpBtn(true);
        StartCoroutine(ShowJumpTip());
    }

    /// <summary>
    /// Yielding an int resumes on the next frame, as null does; the HUD returns then and the jump
    /// button flashes for five scaled seconds.
    /// </summary>
    public IEnumerator ShowJumpTip()
    {
        yield return 60;
        hud.Show();
        hud.ToggleJumpFlash(true);
        yield return new WaitForSeconds(5);
        hud.ToggleJumpFlash(false);
    }

    /// <summary>
    /// Adding three boost items before revealing the button means the first presses use items
    /// rather than opening the pay dialog.
    /// </summary>
    public void ShowBoostBtn()
    {
        Time.timeScale = 1;
        tutorialDlg.Hide();
        AddBoostItem(3);
        hud.ShowBoostItemBtn(true);
        StartCoroutine(ShowBoostTip());
    }

    public IEnumerator ShowBoostTip()
    {
        yield return null;
        hud.Show();
        hud.ToggleBoostItemFlash(true);
        yield return new WaitForSeconds(5);
        hud.ToggleBoostItemFlash(false);
    }

    /// <summary>
    /// Same pattern as ShowBoostBtn with three teleport items.
    /// </summary>
    public void ShowTeleportBtn()
    {
        Time.timeScale = 1;
        tutorialDlg.Hide();
        AddTeleportItem(3);
        hud.ShowTeleportItemBtn(true);
        StartCoroutine(ShowTeleportTip());
    }

    public IEnumerator ShowTeleportTip()
    {
        yield return null;
        hud.Show();
        hud.ToggleTeleportItemFlash(true);
        yield return new WaitForSeconds(5);
        hud.ToggleTeleportItemFlash(false);
    }

    /// <summary>
    /// Same pattern with two shield items.
    /// </summary>
    public void ShowShieldBtn()
    {
        Time.timeScale = 1;
        tutorialDlg.Hide();
        AddShieldItem(2);
        hud.ShowShieldItemBtn(true);
        StartCoroutine(ShowTeleportTip());
    }

    /// <summary>
    /// Confirm handler for pages that grant nothing; the HUD reappears one frame later.
    /// </summary>
    public void Resume()
    {
        Time.timeScale = 1;
        tutorialDlg.Hide();
        StartCoroutine(OnInstructionEnd());
    }

    public IEnumerator OnInstructionEnd()
    {
        yield return null;
        hud.Show();
    }

    /// <summary>
    /// Setting None makes the next Update hide every dialog, the HUD included; time scale is left
    /// as it is.
    /// </summary>
    public virtual void CloseAllDlg()
    {
        Debug.Log(state);
        state = GameDlgState.None;
        Debug.Log(state);
    }

    /// <summary>
    /// Re-initialises the HUD on every switch into GameHUD, so item counts and control buttons
    /// reflect the latest values. Only boost, teleport and shield handlers are wired; the five
    /// nulls leave those HUD actions without a callback.
    /// </summary>
    public virtual void DrawRaceHUD()
    {
        hud.Init(OnPauseBtn, OnRestartBtn, TextManager.Get("firstLabel"), TextManager.Get("greatLanding"));
        hud.InitGameHUD(null, null, null, null, null, OnBoostBtn, OnTeleportBtn, OnShieldBtn, TextManager.Get("scoreLabel"));
        hud.SetBoostNum(TextManager.Get("boost") + "X" + boostItem);
        hud.SetTeleportNum(TextManager.Get("teleport") + "X" + teleportItem);
        hud.SetShieldNum(TextManager.Get("shield") + "X" + shieldItem);
    
        // On-screen control buttons appear only for button controls, where both tilt and jump
        // rotation are off.
        if (!useTilt && !jumpRotate)
            hud.ShowControlBtns(true);
        else
            hud.ShowControlBtns(false);

        hud.Show();

        Debug.Log("DrawRaceHUD");
    }

    /// <summary>
    /// QuickRestart makes the reloaded level skip the tip and countdown; see Start.
    /// </summary>
    public virtual void OnRestartBtn()
    {
        audio.PlayOneShot(buttonSound);
        PlayerPrefs.SetInt("QuickRestart", 1);
        Application.LoadLevel(Application.loadedLevel);
    }

    public virtual void OnPauseBtn()
    {
        audio.PlayOneShot(buttonSound);
        Pause();
    }

    /// <summary>
    /// Spends one saved boost item, or with none left freezes the game and opens the boost pay
    /// dialog.
    /// </summary>
    public virtual void OnBoostBtn()
    {
        audio.PlayOneShot(buttonSound);
        if (boostItem > 0)
        {
            boostItem--;
            PlayerPrefs.SetInt("BoostItem", boostItem);
            hud.SetBoostNum(TextManager.Get("boost") + "X" + boostItem);
            player.Boost();
            Umeng.GA.Use("Boost", 1, 0.33f);
        }
        else
        {
            Time.timeScale = 0;
            state = GameDlgState.PayBoost;
        }
    }

    /// <summary>
    /// Refused with a negative sound while in first place; in that case there is no racer ahead to
    /// jump to.
    /// </summary>
    public virtual void OnTeleportBtn()
    {
        if (playerRacePosition != 1)
        {
            audio.PlayOneShot(buttonSound);
            if (teleportItem > 0)
            {
                teleportItem--;
                PlayerPrefs.SetInt("TeleportItem", teleportItem);
                hud.SetTeleportNum(TextManager.Get("teleport") + "X" + teleportItem);
                TeleportToNearestRacer();
                Umeng.GA.Use("Teleport", 1, 0.33f);
            }
            else
            {
                Time.timeScale = 0;
                state = GameDlgState.PayTeleport;
            }
    
        }
        else
            audio.PlayOneShot(negativeButtonSound);
    }

    public virtual void OnShieldBtn()
    {
        audio.PlayOneShot(buttonSound);
        if (shieldItem > 0)
        {
            shieldItem--;
            PlayerPrefs.SetInt("ShieldItem", shieldItem);
            hud.SetShieldNum(TextManager.Get("shield") + "X" + shieldItem);
            player.OpenShield();
            Umeng.GA.Use("Shield", 1, 0.33f);
        }
        else
        {
            Time.timeScale = 0;
            state = GameDlgState.PayShield;
        }
    }

    /// <summary>
    /// Any position other than 1st, 2nd or 3rd draws the fourth-place badge plus the bad luck text
    /// at the rects BadLuckAnim moves.
    /// </summary>
    public virtual void DrawTrophy()
    {
        switch (position)
        {
            case "1st":
                GUI.Box(trouphyRect, "", "1stBadgeBig");
                break;
            case "2nd":
                GUI.Box(trouphyRect, "", "2ndBadgeBig");
                break;
            case "3rd":
                GUI.Box(trouphyRect, "", "3rdBadgeBig");
                break;
            default:
                GUI.Box(trouphyRect, "", "4thBadgeBig");
                GUI.Box(badLuckShadowRect, TextManager.Get("badLuck"), "BadLuckShadow");
                GUI.Box(badLuckRect, TextManager.Get("badLuck"), "BadLuck");
                break;
        }
    }

    /// <summary>
    /// Confirm restarts the level; cancel and the resume button call Pause, which toggles back to
    /// racing.
    /// </summary>
    public virtual void DrawPauseScreen()
    {
        pauseDlg.Init(OnRestartBtn, Pause, TextManager.Get(Application.loadedLevelName), TextManager.Get("level") + " " + levelIndex);

        pauseDlg.InitPauseDlg(ToggleMusic, ToggleSfx, BackToMap, Pause);

        pauseDlg.Show();
    }

    public virtual void BackToMap()
    {
        PlayerPrefs.SetInt("GoToMap", levelIndex);
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// Flips muteSound, saves it as MuteSound 1 or 0 and updates the pause dialog icon; ToggleMusic
    /// below does the same for music.
    /// </summary>
    public virtual void ToggleSfx()
    {
        if (!muteSound)
        {
            PlayerPrefs.SetInt("MuteSound", 1);
            MuteSound(true);
            audio.PlayOneShot(negativeButtonSound);
            pauseDlg.sfxBtn.ChangeTexture(false);
        }
        else
        {
            PlayerPrefs.SetInt("MuteSound", 0);
            MuteSound(false);
            audio.PlayOneShot(buttonSound);
            pauseDlg.sfxBtn.ChangeTexture(true);
        }
    }

    public virtual void ToggleMusic()
    {
        if (!muteMusic)
        {
            PlayerPrefs.SetInt("MuteMusic", 1);
            MuteMusic(true);
            audio.PlayOneShot(negativeButtonSound);
            pauseDlg.musicBtn.ChangeTexture(false);
        }
        else
        {
            PlayerPrefs.SetInt("MuteMusic", 0);
            MuteMusic(false);
            audio.PlayOneShot(buttonSound);
            pauseDlg.musicBtn.ChangeTexture(true);
        }
    }
    //---------------------Dlg---------------------  
    public virtual void DrawRaceOverScreen()
    {
        // Endless runs get the fourth trophy picture and a restart button in place of go-next. In
        // a race, win is true for 1st to 3rd and steers OnGoToNextBtn, ResultBackToMap and
        // OnShareBtn.
        if (isEndlessMode)
        {
            resultDlg.ChangeTrophy(3);
            resultDlg.SetBestMark(false);
            resultDlg.Init(OnRestartBtn, ResultBackToMap, TextManager.Get("resultResultsLabel"), TextManager.Get("bestTripLabel"));
            resultDlg.InitResultDlg(OnShareBtn, OnRestartBtn, TextManager.Get("personalBest"));
            resultDlg.ToggleGoNextBtn(false);
        }
        else
        {
            if (position == "1st")
            {
                win = true;
                resultDlg.ChangeTrophy(0);
            }
            else if (position == "2nd")
            {
                win = true;
                resultDlg.ChangeTrophy(1);
            }
            else if (position == "3rd")
            {
                win = true;
                resultDlg.ChangeTrophy(2);
            }
            else
            {
                win = false;
                resultDlg.ChangeTrophy(3);
            }
            resultDlg.SetBestMark(false);
            resultDlg.Init(OnRestartBtn, ResultBackToMap, TextManager.Get("resultResultsLabel"), TextManager.Get("positionResultsLabel"));
            resultDlg.InitResultDlg(OnShareBtn, OnGoToNextBtn, TextManager.Get("personalBest"));
            resultDlg.ToggleGoNextBtn(true);
        }
        resultDlg.Show();

    }

    /// <summary>
    /// End scenes play only for a placed finish on a final level outside a time trial; otherwise
    /// the level chosen by UnlockNextLevel loads, or the menu when none was chosen.
    /// </summary>
    public void OnGoToNextBtn()
    {
        if (isLastLevelSnake && position != "4th" && !ghostSpawned)
            Application.LoadLevel("EndScene");
        else if (isLastLevelMolten && position != "4th" && !ghostSpawned)
            Application.LoadLevel("EndSceneVolcano");
        else
        {
            if (win)
                PlayerPrefs.SetInt("newLevelUnlocked", 1);
            PlayerPrefs.SetInt("GoToMap", levelIndex);

            // unlockedLevel stays empty for a 4th place or a ghost race, since UnlockNextLevel
            // isn't called then.
            if (unlockedLevel.Length > 0)
                Application.LoadLevel(unlockedLevel);
            else
                Application.LoadLevel("Menu");
        }
    }

    /// <summary>
    /// Same as OnGoToNextBtn except that, without an end scene, it always returns to the menu.
    /// </summary>
    public virtual void ResultBackToMap()
    {
        if (isLastLevelSnake && position != "4th" && !ghostSpawned)
            Application.LoadLevel("EndScene");
        else if (isLastLevelMolten && position != "4th" && !ghostSpawned)
            Application.LoadLevel("EndSceneVolcano");
        else
        {
            if (win)
                PlayerPrefs.SetInt("newLevelUnlocked", 1);
            PlayerPrefs.SetInt("GoToMap", levelIndex);
            Application.LoadLevel("Menu");
        }
    }

    public virtual void OnShareBtn()
    {
        audio.PlayOneShot(buttonSound);

        // Share text depends on win: shareContent1 is formatted with the level and placing names,
        // shareContent2 with the level name only.
        if (win)
            content["content"] = string.Format(TextManager.Get("shareContent1"), TextManager.Get(Application.loadedLevelName), TextManager.Get(position));
        else
            content["content"] = string.Format(TextManager.Get("shareContent2"), TextManager.Get(Application.loadedLevelName));

        cn.sharesdk.unity3d.ShareResultEvent ce = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        cn.sharesdk.unity3d.ShareSDK.showShareMenu(null, content, 100, 100, cn.sharesdk.unity3d.MenuArrowDirection.Up, ce);
    }

    /// <summary>
    /// A successful share unlocks the Arnie character; failures and cancels are only logged.
    /// </summary>
    public virtual void ShareResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print("share result :");
            print(MiniJSON.jsonEncode(shareInfo));
            UnlockArnie();
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// Each unlock plays its sound only the first time, while its pref is still below 1.
    /// </summary>
    public virtual void UnlockArnie()
    {
        if (PlayerPrefs.GetInt("ArnieUnlocked") < 1)
        {
            audio.PlayOneShot(characterUnlockSound);
            PlayerPrefs.SetInt("ArnieUnlocked", 1);
        }
    }

    public virtual void UnlockOlof()
    {
        if (PlayerPrefs.GetInt("OlofUnlocked") < 1)
        {
            audio.PlayOneShot(characterUnlockSound);
            PlayerPrefs.SetInt("OlofUnlocked", 1);
        }
    }

    public virtual void UnlockGertie()
    {
        if(PlayerPrefs.GetInt("GertieUnlocked") < 1)
        {
            audio.PlayOneShot(characterUnlockSound);
            PlayerPrefs.SetInt("GertieUnlocked",1);
        }
        
    }

    public virtual void DrawUnlockFailScreen()
    {
        // Confirm offers the all-levels purchase, cancel goes straight to results.
        failDlg.Init(OnPurchaseAllSceneBtn, OnFailDlgCanceled, TextManager.Get("failToUnlockTitle"), TextManager.Get("failToUnlockMessage"));
        failDlg.Show();
    }

    /// <summary>
    /// Declining the unlock offer still leads to the results, with the trophy shown again.
    /// </summary>
    public virtual void OnFailDlgCanceled()
    {
        showTrouphy = true;
        state = GameDlgState.Result;
    }

    /// <summary>
    /// The results open straight away; the store answer arrives later in purchaseSucceeded, which
    /// for AllScene loads the menu.
    /// </summary>
    public virtual void OnPurchaseAllSceneBtn()
    {
        audio.PlayOneShot(buttonSound);
    
        showTrouphy = true;
        state = GameDlgState.Result;
        purchase("AllScene");
    }

    public virtual void DrawPayToUnlockAllDlg()
    {
        payAllDlg.Init(OnPurchaseAllBtn, OnPurchaseAllCanceled, TextManager.Get("payToUnlockAllTitle"), TextManager.Get("payToUnlockAllMessage"));
        payAllDlg.Show();
    }

    /// <summary>
    /// Both choices fall through to JudgeDlgToShow, which picks results or the fail dialog; the
    /// purchase request is sent after the state is set.
    /// </summary>
    public virtual void OnPurchaseAllBtn()
    {
        audio.PlayOneShot(buttonSound);

        state = GameDlgState.None;
        JudgeDlgToShow();
        purchase("All");
    }

    public virtual void OnPurchaseAllCanceled()
    {
        state = GameDlgState.None;
        JudgeDlgToShow();
    }

    public virtual void DrawPayToRebornDlg()
    {
        // With items in stock the message is formatted with the count; otherwise it offers a
        // purchase.
        if (rebornItem > 0)
            payRebornDlg.Init(OnPurchaseRebornBtn, OnPayDlgCancelled, TextManager.Get("payToRebornTitle"), string.Format(TextManager.Get("ItemToRebornMessage"), rebornItem));
        else
            payRebornDlg.Init(OnPurchaseRebornBtn, OnPayDlgCancelled, TextManager.Get("payToRebornTitle"), TextManager.Get("payToRebornMessageOld"));
        payRebornDlg.Show();
    }

    /// <summary>
    /// With a stored item the revival is settled here: the item is spent, isPaidReborn set and
    /// isPurchasing cleared, so OnPayRebornEnd revives the player. Without one the purchase is
    /// requested and isPurchasing stays set until a store callback clears it; in the test build
    /// that happens inside purchase.
    /// </summary>
    public virtual void OnPurchaseRebornBtn()
    {
        audio.PlayOneShot(buttonSound);
        if (rebornItem > 0)
        {
            Time.timeScale = 0;
            rebornItem--;
            PlayerPrefs.SetInt("RebornItem", rebornItem);
            player.isInvincible = true;
            player.OpenShield();
            isPaidReborn = true;
            payRebornDlg.Hide();
            state = GameDlgState.GameHUD;
            Time.timeScale = 1;
            isPurchasing = false;
        }
        else
        {
            Time.timeScale = 0;
            payRebornDlg.Hide();
            purchase("Reborn");
            state = GameDlgState.GameHUD;
        }

    }

    /// <summary>
    /// Shared cancel for all four pay dialogs. Only the reborn one clears invincibility, and
    /// clearing isPurchasing lets a waiting OnPayRebornEnd drop the player. Update hides whichever
    /// pay dialog was open once state becomes GameHUD.
    /// </summary>
    public virtual void OnPayDlgCancelled()
    {
        if (state == GameDlgState.PayReborn)
            player.isInvincible = false;
        isPaidReborn = false;
        payRebornDlg.Hide();
        state = GameDlgState.GameHUD;
        Time.timeScale = 1;
        isPurchasing = false;
    }

    public virtual void DrawPayBoostDlg()
    {
        payBoostDlg.Init(OnPurchaseBoostBtn, OnPayDlgCancelled, TextManager.Get("payToBoostTitle"), TextManager.Get("payToBoostMessage"));
        payBoostDlg.Show();
    }

    /// <summary>
    /// The race resumes at once; the boost count rises only when purchaseSucceeded arrives.
    /// </summary>
    public virtual void OnPurchaseBoostBtn()
    {
        audio.PlayOneShot(buttonSound);

        state = GameDlgState.GameHUD;
        purchase("Boost");
        Time.timeScale = 1;
    }

    public virtual void DrawPayTeleportDlg()
    {
        payTeleportDlg.Init(OnPurchaseTeleportBtn, OnPayDlgCancelled, TextManager.Get("payToTeleportTitle"), TextManager.Get("payToTeleportMessage"));
        payTeleportDlg.Show();
    
    }

    public virtual void OnPurchaseTeleportBtn()
    {
        audio.PlayOneShot(buttonSound);

        state = GameDlgState.GameHUD;
        purchase("Teleport");
        Time.timeScale = 1;
    }

    public virtual void DrawPayShieldDlg()
    {
        payShieldDlg.Init(OnPurchaseShieldBtn, OnPayDlgCancelled, TextManager.Get("payToShieldTitle"), TextManager.Get("payToShieldMessage"));
        payShieldDlg.Show();
    }

    public virtual void OnPurchaseShieldBtn()
    {
        audio.PlayOneShot(buttonSound);
        state = GameDlgState.GameHUD;
        purchase("Shield");
        Time.timeScale = 1;
    }


    /// <summary>
    /// Toggles between Pause and GameHUD, freezing and restoring time to match.
    /// </summary>
    public virtual void Pause()
    {
        if (state == GameDlgState.Pause)
        {
            state = GameDlgState.GameHUD;
            Time.timeScale = 1;
        }
        else
        {
            state = GameDlgState.Pause;
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// The focus flag isn't read, so any focus change pauses a running race; nothing happens while
    /// a purchase is in progress or time is already frozen.
    /// </summary>
    public virtual void OnApplicationFocus(bool focusStatus)
    {
        if (state == GameDlgState.GameHUD && !isPurchasing && Time.timeScale!=0)
        {
            state = GameDlgState.Pause;
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Mutes the player, this object's AudioSource, the coin source, every object tagged Fan and
    /// the golden carrot, the last two through SendMessage.
    /// </summary>
    public virtual void MuteSound(bool b)
    {
        player.MuteSound(b);
        audio.mute = b;
        coinSound.mute = b;
    
        GameObject[] fans = GameObject.FindGameObjectsWithTag("Fan");
        for (int i = 0; i < fans.Length; i++)
            fans[i].SendMessage("MuteSound", b);
    
        GameObject goldenCarrot= GameObject.FindGameObjectWithTag("GoldenCarrot");
        if (goldenCarrot)
            goldenCarrot.SendMessage("MuteSound", b);
    
        muteSound = b;
    }

    /// <summary>
    /// Needs an object tagged Music; the flag is kept so ToggleMusic knows which way to switch.
    /// </summary>
    public virtual void MuteMusic(bool b)
    {
        GameObject.FindGameObjectWithTag("Music").SendMessage("MuteMusic", b);
        muteMusic = b;
    }

    /// <summary>
    /// Runs the start sequence on real time, since timeScale is 0 throughout. A quick restart
    /// starts the camera and music and hands over to the HUD within a frame. Otherwise it waits up
    /// to ten seconds or a key press, then shows 3, 2 and 1 with a beep each: the number moves to
    /// numTargetPos over 0.5 s, shrinks away over 0.4 s, and each step lasts one second. The pistol
    /// unfreezes time and shows the HUD; the music loop starts 1.2 s later.
    /// </summary>
    public virtual IEnumerator RaceCountDownTimer()
    {
        Vector3 numPos = countDownNum.transform.position;
        Vector3 originalNumScale = countDownNum.transform.localScale;

        countdown = true;
        audio.pitch = 1;
        coinSound.pitch = 1;
        if (countDownTimer == -1)
        {
            Time.timeScale = 1;
            Camera.main.SendMessage("RaceStart");
            GameObject.FindGameObjectWithTag("Music").SendMessage("StartMusicLoop");

            CloseAllDlg();
            // The HUD state is set one frame after the dialogs are closed.
            yield return null;
            state = GameDlgState.GameHUD;
            yield break;
        }

        float start = Time.realtimeSinceStartup;

        // Any key cuts the pro-tip screen short; otherwise it lasts ten real seconds.
        while (Time.realtimeSinceStartup - start < 10)
        {
            if (Input.anyKeyDown)
            {

                break;
            }
            yield return null;
        }

        Camera.main.SendMessage("RaceStart");

        // Dropping below 4 hides the pro tip in OnGUI.
        countDownTimer--;
        coinSound.PlayOneShot(beep);

        start = Time.realtimeSinceStartup;
        // countDownNums is read at indexes 2, 1 and 0, so it needs three textures. Each number is
        // reset to its starting position and scale first, because the previous shrink left it at
        // zero scale.
        countDownNum.material.mainTexture = countDownNums[2];
        countDownNum.transform.position = numPos;
        countDownNum.transform.localScale = originalNumScale;
        // ignoretimescale lets the tween run while timeScale is still 0.
        iTween.MoveTo(countDownNum.gameObject, iTween.Hash("position", numTargetPos.position, "time", 0.5f, "ignoretimescale", true));
        while (Time.realtimeSinceStartup - start < 0.5f)
            yield return null;
        iTween.ScaleTo(countDownNum.gameObject, iTween.Hash("scale", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.easeInElastic, "time", 0.4f, "ignoretimescale", true));

        while (Time.realtimeSinceStartup - start < 1f)
            yield return null;

        countDownTimer--;

        coinSound.PlayOneShot(beep);
        start = Time.realtimeSinceStartup;
        countDownNum.material.mainTexture = countDownNums[1];
        countDownNum.transform.position = numPos;

        Debug.Log(originalNumScale);
        countDownNum.transform.localScale = originalNumScale;
        iTween.MoveTo(countDownNum.gameObject, iTween.Hash("position", numTargetPos.position, "time", 0.5f, "ignoretimescale", true));
        while (Time.realtimeSinceStartup - start < 0.5f)
            yield return null;
        iTween.ScaleTo(countDownNum.gameObject, iTween.Hash("scale", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.easeInElastic, "time", 0.4f, "ignoretimescale", true));

        while (Time.realtimeSinceStartup - start < 1f)
            yield return null;

        countDownTimer--;
        coinSound.PlayOneShot(beep);
        start = Time.realtimeSinceStartup;
        countDownNum.material.mainTexture = countDownNums[0];
        countDownNum.transform.position = numPos;
        countDownNum.transform.localScale = originalNumScale;
        iTween.MoveTo(countDownNum.gameObject, iTween.Hash("position", numTargetPos.position, "time", 0.5f, "ignoretimescale", true));
        while (Time.realtimeSinceStartup - start < 0.5f)
            yield return null;
        iTween.ScaleTo(countDownNum.gameObject, iTween.Hash("scale", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.easeInElastic, "time", 0.4f, "ignoretimescale", true));

        while (Time.realtimeSinceStartup - start < 1f)
            yield return null;

        countDownTimer--;
        coinSound.PlayOneShot(startingPistol);
        // The race begins here: physics and scaled timers run from now on.
        Time.timeScale = 1;

        state = GameDlgState.GameHUD;

        // winCheat places the player on the finish flag the moment the race starts.
        if (winCheat)
            player.transform.position = GameObject.Find("FinishFlag").transform.position;

        // Distance measured during the countdown is discarded.
        raceTrip = 0;

        start = Time.realtimeSinceStartup;

        // Waits in frame-sized steps until 1.2 real seconds have passed before the music loop
        // starts.
        while (Time.realtimeSinceStartup - start < 1.2f)
            yield return new WaitForSeconds(Time.deltaTime);

        GameObject.FindGameObjectWithTag("Music").SendMessage("StartMusicLoop");
        countDownTimer--;//CD4 end
        countdown = false;
    }

    //-----------MULITPLAY Start--------------------
    public virtual void GetRacePosition()
    {
        // Ranks slot 0 by counting every present racer, itself included, whose progress is at
        // least its own. Progress is 1 minus distance to the flag over raceLength: with raceLength
        // 100 and a racer 40 from the flag, 0.6. If slot 0 has 0.6 and the others 0.7, 0.5 and
        // 0.65, the rank is 3. Destroyed slots are skipped, and a tie counts against slot 0.
        playerRacePosition = 0;
        for (int i = 0; i < racePositions.Length; i++)
        {
            if (!racers[i])
                continue;
            racePositions[i] = (raceLength - Vector2.Distance(racers[i].position, endPos)) / raceLength;
            if (!(racePositions[0] > racePositions[i]))
                playerRacePosition++;
        }
    }

    /// <summary>
    /// Jumps the player to the nearest racer further along in x. Missing racers and those behind
    /// get raceLength as their distance so they lose the minimum, and when two distances are equal
    /// the lower slot wins.
    /// </summary>
    public virtual void TeleportToNearestRacer()
    {
        float[] racerDistances = new float[4];
        racerDistances[0] = raceLength;

        for (int i = 1; i < racers.Length; i++)
        {
            if (!racers[i])
                racerDistances[i] = raceLength;
            else if(racers[i].position.x > racers[0].position.x)
                racerDistances[i] = Vector2.Distance(racers[0].position, racers[i].position);
            else
                racerDistances[i] = raceLength;
        }

        float closestRacer = Mathf.Min(racerDistances);
        if (closestRacer == racerDistances[1])
            player.TeleportTo(racers[1].position);
        else if (closestRacer == racerDistances[2])
            player.TeleportTo(racers[2].position);
        else if (closestRacer == racerDistances[3])
            player.TeleportTo(racers[3].position);
    }
  
    /// <summary>
    /// Must be called as each opponent finishes, before PlayerFinished, for it to change the
    /// placing.
    /// </summary>
    public virtual void AIFinished()
    {
        playerFinishPosition++;
    }

    /// <summary>
    /// Runs once per level; later calls return at once because raceOver stays set. Score gains 4000
    /// minus the time in hundredths, clamped to 0 to 4000 (25.30 s gives 1470, 40 s or more gives
    /// 0), plus 1000, 500 or 250 for 1st to 3rd, or 1000 in a ghost race.
    /// </summary>
    public virtual IEnumerator PlayerFinished()
    {
        if (raceOver)
            yield break;
    
        raceOver = true;

        // Hides the HUD and dialogs during the finish animations.
        state = GameDlgState.None;

        // timeSinceLevelLoad advances with scaled time, so the frozen countdown and paused spans
        // aren't included.
        raceTime = Time.timeSinceLevelLoad;
        postTime = (int)(raceTime * 100);
        Debug.Log("Time: " + postTime);
         
        #region occur score
        PlayerPrefs.SetInt("TotalCoins", totalCoins);
        score += Mathf.Clamp(4000 - postTime, 0, 4000);
    
        if (!ghostSpawned)
            if (playerFinishPosition == 1)
            {
                position = "1st";
                Lumos.Event("1st on: " + Application.loadedLevelName);
                player.RacePosition(1);

                // The level's Unlocked value is raised to 3, 2 or 1 for 1st, 2nd or 3rd and never
                // lowered; 4th place leaves it and the next level untouched.
                if (PlayerPrefs.GetInt(Application.loadedLevelName + "Unlocked") < 3)
                    PlayerPrefs.SetInt(Application.loadedLevelName + "Unlocked", 3);
            
                UnlockNextLevel();
                score += 1000;
                GameObject.FindGameObjectWithTag("Music").SendMessage("RaceEndGood");
                Umeng.GA.FinishLevel(Application.loadedLevelName.Replace(".", "_"));
            }
            else if (playerFinishPosition == 2)
            {
                position = "2nd";
                Lumos.Event("2nd on: " + Application.loadedLevelName);
                player.RacePosition(2);
                if (PlayerPrefs.GetInt(Application.loadedLevelName + "Unlocked") < 2)
                    PlayerPrefs.SetInt(Application.loadedLevelName + "Unlocked", 2);
  
                UnlockNextLevel();
                score += 500;
                GameObject.FindGameObjectWithTag("Music").SendMessage("RaceEndMedium");
                Umeng.GA.FinishLevel(Application.loadedLevelName.Replace(".", "_"));
            }
            else if (playerFinishPosition == 3)
            {
                position = "3rd";
                Lumos.Event("3rd on: " + Application.loadedLevelName);
                player.RacePosition(3);
                if (PlayerPrefs.GetInt(Application.loadedLevelName + "Unlocked") < 1)
                    PlayerPrefs.SetInt(Application.loadedLevelName + "Unlocked", 1);

                UnlockNextLevel();
                score += 250;
                GameObject.FindGameObjectWithTag("Music").SendMessage("RaceEndMedium");
                Umeng.GA.FinishLevel(Application.loadedLevelName.Replace(".", "_"));
            }
            else
            {
                position = "4th";
                Lumos.Event("Finished last on: " + Application.loadedLevelName);
                player.RacePosition(4);
                GameObject.FindGameObjectWithTag("Music").SendMessage("RaceEndBad");
                Umeng.GA.FailLevel(Application.loadedLevelName.Replace(".", "_"));
            }
        else
        {
            player.RacePosition(1);
            score += 1000;
            position = "N/A";
            Lumos.Event("Finished time trial: " + Application.loadedLevelName);
        }
        #endregion

        // Best score and best time are saved straight away, before any dialog shows.
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "BestScore") < score)
            PlayerPrefs.SetInt(Application.loadedLevelName + "BestScore", score);
        if (raceTime < previousBestTime)
            PlayerPrefs.SetFloat(Application.loadedLevelName + "BestTime", raceTime);

        // Scaled seconds: the trophy starts 4 s after the finish and the score count 2.5 s after
        // that.
        yield return new WaitForSeconds(4);
        StartCoroutine(TrouphyAnim());
        if (position != "4th")
            player.VoiceOver(VoiceSample.Win, true);
        else
        {
            player.VoiceOver(VoiceSample.Lose, true);
            StartCoroutine(BadLuckAnim());
        }
        yield return new WaitForSeconds(2.5f);
        showTrouphy = false;
        showEndScreenButtons = true;

        StartCoroutine(ScoreTotaliser());

        // Every third finish counted across all levels, the 3rd, 6th, 9th and so on, opens the
        // pay-all offer first unless always-reborn is owned.
        int playedTimes = PlayerPrefs.GetInt("PlayedTimes", 0);
        playedTimes++;
        PlayerPrefs.SetInt("PlayedTimes", playedTimes);
        if (playedTimes % 3 == 0 && !isAlwaysReborn)
            state = GameDlgState.PayAll;
        else
        {
            state = GameDlgState.None;
            JudgeDlgToShow();
        }
    }

    /// <summary>
    /// Makes nextLevelUnlocked available by creating its Unlocked key with 0 when absent; an
    /// existing key keeps its medal value. Finishing a world's fifth level also opens its bonus
    /// level once: after 1.5, 2.5 and 3.5 the go-next target becomes the next world's first level,
    /// while 4.5 sends the player to 4.0 and clears win.
    /// </summary>
    public virtual void UnlockNextLevel()
    {
        unlockedLevel = nextLevelUnlocked;

        if (nextLevelUnlocked.Length>0 && !PlayerPrefs.HasKey(nextLevelUnlocked + "Unlocked"))
            PlayerPrefs.SetInt(nextLevelUnlocked + "Unlocked", 0);


        if (Application.loadedLevelName == "Level_1.5" && !PlayerPrefs.HasKey("Level_1.0Unlocked"))
        {
            PlayerPrefs.SetInt("Level_1.0Unlocked", 0);
            unlockedLevel = "Level_2.1";
        }
        if (Application.loadedLevelName == "Level_2.5" && !PlayerPrefs.HasKey("Level_2.0Unlocked"))
        {
            PlayerPrefs.SetInt("Level_2.0Unlocked", 0);
            unlockedLevel = "Level_3.1";
        }
        if (Application.loadedLevelName == "Level_3.5" && !PlayerPrefs.HasKey("Level_3.0Unlocked"))
        {
            PlayerPrefs.SetInt("Level_3.0Unlocked", 0);
            unlockedLevel = "Level_4.1";
        }
        if (Application.loadedLevelName == "Level_4.5")
        {
            if (!PlayerPrefs.HasKey("Level_4.0Unlocked"))
            {
                PlayerPrefs.SetInt("Level_4.0Unlocked", 0);
                unlockedLevel = "Level_4.0";
            }
            win = false;
        }
    }

    /// <summary>
    /// Results appear for a placing, a ghost race, or when all levels or always-reborn are owned;
    /// otherwise a 4th place gets the fail dialog offering an unlock first.
    /// </summary>
    public virtual void JudgeDlgToShow()
    {
        if (position == "1st" || position == "2nd" || position == "3rd" || ghostSpawned || isAllLevelHasBeenUnlocked || isAlwaysReborn)
        {
            state = GameDlgState.Result;
            showTrouphy = false;
        }
        else
            state = GameDlgState.Fail;
    }

    /// <summary>
    /// Counts endScoreTotaliser up through four targets: placing, time, coins times 10 and stunts,
    /// each after a one second pause with the coin sound looping, raising endScorePhase so Update
    /// shows each line. Each frame adds the integer part of a step that grows by 0.5, so adds run
    /// 1, 1, 2, 2, 3, 3; 2m frames add m(m+1), so a 250 placing bonus takes 32 frames (272) and is
    /// then clamped to exactly 250.
    /// </summary>
    public virtual IEnumerator ScoreTotaliser()
    {
        float endScoreAdd = 1;
        int positionScore;
        // Recomputed from postTime with the same clamp PlayerFinished used, rather than read back
        // from score.
        int timeScore = Mathf.Clamp(4000 - postTime, 0, 4000);
        int coinsScore = coins * 10;

        if (position == "1st")
            positionScore = 1000;
        else if (position == "2nd")
            positionScore = 500;
        else if (position == "3rd")
            positionScore = 250;
        else
            positionScore = 0;

        yield return new WaitForSeconds(1);

        audio.clip = coinAddScound;
        audio.pitch = 1;
        audio.volume = 1;
        audio.loop = true;
        audio.Play();

        endScorePhase++;
        while (endScoreTotaliser < positionScore)
        {
            yield return null;
            endScoreTotaliser += (int)endScoreAdd;
            endScoreAdd += 0.5f;
        }
        endScoreTotaliser = positionScore;
        endScoreAdd = 1;
        audio.Stop();
        yield return new WaitForSeconds(1);
        endScorePhase++;

        audio.Play();
        while (endScoreTotaliser < positionScore + timeScore)
        {
            yield return null;
            endScoreTotaliser += (int)endScoreAdd;
            endScoreAdd += 0.5f;
        }
        endScoreTotaliser = positionScore + timeScore;
        endScoreAdd = 1;
        audio.Stop();
        yield return new WaitForSeconds(1);
        endScorePhase++;
 
        audio.Play();
        while (endScoreTotaliser < positionScore + timeScore + coinsScore)
        {
            yield return null;
            endScoreTotaliser += (int)endScoreAdd;
            endScoreAdd += 0.5f;
        }
        endScoreTotaliser = positionScore + timeScore + coinsScore;
        endScoreAdd = 1;
        audio.Stop(); 
        yield return new WaitForSeconds(1);
        endScorePhase++;
        
        audio.Play();
        while (endScoreTotaliser < positionScore + timeScore + coinsScore + stuntScore)
        {
            yield return null;
            endScoreTotaliser += (int)endScoreAdd;
            endScoreAdd += 0.5f;
        }
        endScoreTotaliser = positionScore + timeScore + coinsScore + stuntScore;
        audio.Stop();
        yield return new WaitForSeconds(1);
        endScorePhase++;

        // A new best plays the win voice once the count has finished, using the same tests as the
        // best mark in Update.
        if (isEndlessMode)
        {
            if (!(previousBestTrip >= raceTrip))
                player.VoiceOver(VoiceSample.Win, true);
        }
        else if (!(previousBestTime < raceTime))
            player.VoiceOver(VoiceSample.Win, true);
    }

    /// <summary>
    /// Animates trouphyRect in three stages on scaled time: until 0.5 s it grows from the screen
    /// centre toward a square 1.2 screen heights wide near the top, until 2 s it settles toward
    /// 0.85 by 0.9 heights centred, and until 4 s it shrinks back to the centre. Each step lerps by
    /// deltaTime times 10 or 3, easing toward the target without landing on it exactly. Ghost races
    /// show no trophy.
    /// </summary>
    public virtual IEnumerator TrouphyAnim()
    {
        if (ghostSpawned)
            yield break;

        showTrouphy = true;

        trouphyRect = new Rect(screenWidth / 2, screenHeight / 2, 0, 0);

        lightSpin.ScaleUp();
       
        float start = Time.time;

        while (Time.time - start < 0.5f)
        {
            trouphyRect.x = Mathf.Lerp(trouphyRect.x, (screenWidth / 2) - (screenHeight * 0.6f), Time.deltaTime * 10);
            trouphyRect.y = Mathf.Lerp(trouphyRect.y, -screenHeight * 0.1f, Time.deltaTime * 10);
            trouphyRect.width = Mathf.Lerp(trouphyRect.width, screenHeight * 1.2f, Time.deltaTime * 10);
            trouphyRect.height = Mathf.Lerp(trouphyRect.height, screenHeight * 1.2f, Time.deltaTime * 10);
            yield return null;
        }

        while (Time.time - start < 2)
        {
            trouphyRect.x = Mathf.Lerp(trouphyRect.x, (screenWidth / 2) - (screenHeight * 0.425f), Time.deltaTime * 3);
            trouphyRect.y = Mathf.Lerp(trouphyRect.y, (screenHeight / 2) - (screenHeight * 0.45f), Time.deltaTime * 3);
            trouphyRect.width = Mathf.Lerp(trouphyRect.width, screenHeight * 0.85f, Time.deltaTime * 3);
            trouphyRect.height = Mathf.Lerp(trouphyRect.height, screenHeight * 0.9f, Time.deltaTime * 3);
            yield return null;
        }

        lightSpin.ScaleDown();

        while (Time.time - start < 4)
        {
            trouphyRect.x = Mathf.Lerp(trouphyRect.x, screenWidth / 2, Time.deltaTime * 10);
            trouphyRect.y = Mathf.Lerp(trouphyRect.y, screenHeight / 2, Time.deltaTime * 10);
            trouphyRect.width = Mathf.Lerp(trouphyRect.width, 0, Time.deltaTime * 10);
            trouphyRect.height = Mathf.Lerp(trouphyRect.height, 0, Time.deltaTime * 10);
            yield return null;
        }

        showTrouphy = false;


    }

    /// <summary>
    /// Drops the bad luck label from 127 px above the top to (screenHeight - 127) / 2, which is 320
    /// on a 768 px screen, with speed growing by twice the screen height per second. On arrival the
    /// speed flips to minus half; MoveTowards with a negative step moves away from the target, so
    /// the label rises and falls back once as a bounce. The shadow copy sits shadowAmount lower and
    /// to the right.
    /// </summary>
    public virtual IEnumerator BadLuckAnim()
    {
        badLuckShadowRect = new Rect((screenWidth / 2) - (screenHeight * 0.4f) + shadowAmount, shadowAmount - 127, screenHeight * 0.8f, screenHeight * 0.2f);
        badLuckRect = new Rect((screenWidth / 2) - (screenHeight * 0.4f), -127, screenHeight * 0.8f, screenHeight * 0.2f);

        float target = (screenHeight - 127) / 2;
        float speed = 0;

        while (badLuckRect.y < target)
        {
            speed += screenHeight * Time.deltaTime*2;
            badLuckShadowRect.y = Mathf.MoveTowards(badLuckShadowRect.y, target + shadowAmount, speed *Time.deltaTime);
            badLuckRect.y = Mathf.MoveTowards(badLuckRect.y, target, speed *Time.deltaTime);
            yield return null;
        }
        speed = -speed * 0.5f;
        badLuckShadowRect.y += speed *Time.deltaTime;
        badLuckRect.y += speed *Time.deltaTime;

        while (badLuckRect.y < target)
        {
            speed += screenHeight * Time.deltaTime*2;
            badLuckShadowRect.y = Mathf.MoveTowards(badLuckShadowRect.y, target + shadowAmount, speed *Time.deltaTime);
            badLuckRect.y = Mathf.MoveTowards(badLuckRect.y, target, speed *Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Adds to the running score and shows +s next to the new total on the HUD.
    /// </summary>
    public virtual void AddScore(int s)
    {
        score += s;
        addPointsString = "+" + s;
        hud.AddScore(addPointsString,score);
    }

    /// <summary>
    /// Stunt points count toward score too; stuntScore keeps them apart for the results line.
    /// </summary>
    public virtual void AddStuntScore(int s)
    {
        AddScore(s);
        stuntScore += s;
    }

    /// <summary>
    /// Worth 10 points. A coin within one second of the last raises the pitch by 0.02, clamped to
    /// 0.9 to 1.5, and a longer gap resets it to 0.9: five quick coins play at 0.9, 0.92, 0.94,
    /// 0.96 and 0.98, and the 31st in a chain reaches 1.5.
    /// </summary>
    public virtual void CollectCoin()
    {
        AddScore(10);
        coins++;
        totalCoins++;

        if (Time.time - lastCoinCollectTime < 1)
            coinSound.pitch = Mathf.Clamp(coinSound.pitch + 0.02f, 0.9f, 1.5f);
        else
            coinSound.pitch = 0.9f;

        coinSound.Play();

        lastCoinCollectTime = Time.time;
    }

    public virtual void GoodLanding()
    {
        hud.OnLanding(TextManager.Get("greatLanding"));
    }

    public virtual void PerfectLanding()
    {
        hud.OnLanding(TextManager.Get("perfectLanding"));
    }

    public virtual void PlayBarrierSmash()
    {
        audio.PlayOneShot(barrierSmashSound);
    }

    /// <summary>
    /// Contains keeps each prop listed once, so repeated calls with the same object add nothing;
    /// the three methods below follow the same rule.
    /// </summary>
    public virtual void AddCoin(Coin coinObj)
    {
        if(!allCoins.Contains(coinObj as object))
            allCoins.Add(coinObj);
    }

    public virtual void AddCrate(Crate crateObj)
    {
        if (!crates.Contains(crateObj as object))
            crates.Add(crateObj);
    }

    public virtual void AddBarrier(Barrier barrierObj)
    {
        if (!barriers.Contains(barrierObj as object))
            barriers.Add(barrierObj);
    }

    public virtual void AddTNT(CrateTNT tntObj)
    {
        if (!tnts.Contains(tntObj as object))
            tnts.Add(tntObj);
    }

    /// <summary>
    /// Resets the course for another endless lap: every listed coin, crate, barrier and TNT is
    /// reactivated and its Start run again. If a ghost recording exists the ghost is replayed after
    /// a delay; loop then advances and enables goldCarrot on reaching 2.
    /// </summary>
    public virtual void ReloadProps()
    {
        if (allCoins.Count > 0)
        {
            for (int i = 0; i < allCoins.Count; i++)
            {
                Coin coin = allCoins[i] as Coin;
                coin.gameObject.SetActive(true);
                coin.Start();
            }
        }

        Debug.Log(crates.Count);
        if (crates.Count > 0)
        {
            for (int i = 0; i < crates.Count; i++)
            {
                Crate crate = crates[i] as Crate;
                crate.gameObject.SetActive(true);
                crate.Start();
            }
        }

        if (barriers.Count > 0)
        {
            for (int i = 0; i < barriers.Count; i++)
            {
                Barrier barrier = barriers[i] as Barrier;
                barrier.gameObject.SetActive(true);
                barrier.Start();
            }
        }

        if (tnts.Count > 0)
        {
            for (int i = 0; i < tnts.Count; i++)
            {
                CrateTNT tnt = tnts[i] as CrateTNT;
                tnt.gameObject.SetActive(true);
                tnt.Start();
            }
        }

        // KillerGhostReborn is started before loop is incremented, and StartCoroutine runs it up
        // to its first yield at once, so the delay uses the old count: 1 s on the first reload,
        // 0.9 s on the second.
        ghostRecodingExists = File.Exists(Application.persistentDataPath + "/" + Application.loadedLevelName + ".txt");
        if (ghostRecodingExists)
            StartCoroutine(KillerGhostReborn());

        loop++;

        if (loop == 2 && goldCarrot)
            goldCarrot.SetActive(true);
    }

    /// <summary>
    /// Reactivates slot 1 and restarts its recorded playback; racers[1] must carry a
    /// RecordedMovementPlayer, as the spawned ghost does.
    /// </summary>
    public IEnumerator KillerGhostReborn()
    {
        Debug.Log("KillerGhostReborn");
        yield return new WaitForSeconds(1 - loop * 0.1f);
        racers[1].gameObject.SetActive(true);
        StartCoroutine(((RecordedMovementPlayer)racers[1].GetComponent(typeof(RecordedMovementPlayer))).Start());
    }

    /// <summary>
    /// Decides what a lethal hit does, with time frozen meanwhile. Non-player colliders and hits
    /// during an unfinished death are ignored. Checks run in order: for deadWay 2 a first-ever hit,
    /// existing invincibility or a shield item each absorb it; for deadWay 0 invincibility revives
    /// in place; an already dead player stops here; invincibility revives for any other deadWay;
    /// always-reborn revives. Otherwise the reborn dialog opens and OnPayRebornEnd waits for its
    /// outcome.
    /// </summary>
    public virtual void KillPlayer(Collider other, int deadWay)
    {
        if (other.CompareTag("Player"))
        {
            if (isKilling)
                return;

            isKilling = true;

            Time.timeScale = 0;

            if (deadWay == 2)
            {
                // The first deadWay 2 hit is forgiven with a shield and the More tutorial, and
                // FirstHitTNT is saved as 0 so this happens only once across runs.
                if(firstHitTNT)
                {
                    firstHitTNT = false;

                    player.isInvincible = true;
                    player.OpenShield();

                    PlayerPrefs.SetInt("FirstHitTNT",0);
                
                    Time.timeScale = 1;
                    GoToInsructions(TutorialType.More);
                    isKilling = false;
                    return;
                }

                if (player.isInvincible)
                {
                    player.OpenShield();
                    Time.timeScale = 1;
                    isKilling = false;
                    return;
                }
                
                // A stored shield item is spent here automatically, without the player pressing
                // the shield button.
                if (shieldItem > 0)
                {
                    shieldItem--;
                    player.isInvincible = true;
                    PlayerPrefs.SetInt("ShieldItem", shieldItem);
                    hud.SetShieldNum(TextManager.Get("shield") + "X" + shieldItem);
                    player.OpenShield();
                    Time.timeScale = 1;
                    isKilling = false;
                    return;
                }
            }

            if (deadWay == 0 && player.isInvincible)
            {
                isPaidReborn = true;
                player.SendMessage("Reborn");
                player.OpenShield();
                Time.timeScale = 1;
                isKilling = false;
                return;
            }

            if (player.GetIsDead())
                return;

            if (player.isInvincible && deadWay != 0)
            {
                Debug.Log("Invincible !Fallout");
                player.SendMessage("Reborn");
                player.OpenShield();
                Time.timeScale = 1;
                isKilling = false;
                return;
            }

            Debug.Log(isAlwaysReborn);
            if (isAlwaysReborn)
            {
                player.isInvincible = true;
                player.SendMessage("Reborn");
                player.OpenShield();
                isKilling = false;
                Time.timeScale = 1;
                return;
            }
            
            // isKilling stays set while the dialog is open, so further hits return at once until
            // OnPayRebornEnd settles the outcome.
            state = GameDlgState.PayReborn;
       
            StartCoroutine(OnPayRebornEnd());

        }
    }

    /// <summary>
    /// Waits frame by frame, with time frozen, until isPurchasing is cleared. A paid or item reborn
    /// revives with a shield. Otherwise the player and camera get FallOut; after 2 s endless mode
    /// shows the results and saves a longer trip, and a race reloads the level as a quick restart.
    /// </summary>
    public virtual IEnumerator OnPayRebornEnd()
    {
        isPurchasing = true;

        while (isPurchasing)
        {
            yield return null;
            Debug.Log(state);
        }

        Time.timeScale = 1;

        Debug.Log(isPaidReborn);
        if (isPaidReborn)
        {
            isPaidReborn = false;
            player.isInvincible = true;
            player.SendMessage("Reborn");
            player.OpenShield();
            isKilling = false;
        }
        else
        {
            isPaidReborn = false;
            player.isInvincible = false;
            player.SendMessage("FallOut");
            Camera.main.SendMessage("FallOut");
            Debug.Log("SendMessage FallOut");
            yield return new WaitForSeconds(2);
            if (isEndlessMode)
            {
                showEndScreenButtons = true;

                StartCoroutine(ScoreTotaliser());

                state = GameDlgState.Result;
                // The endless best trip is saved only here, after the score count has started.
                if (raceTrip > PlayerPrefs.GetFloat(Application.loadedLevelName + "BestTrip", 0))
                    PlayerPrefs.SetFloat(Application.loadedLevelName + "BestTrip", raceTrip);
            }
            else
            {
                // Reloading with QuickRestart skips the tip and countdown, so the retry starts at
                // once.
                PlayerPrefs.SetInt("QuickRestart", 1);
                Application.LoadLevel(Application.loadedLevel);
            }
        }
    }

    #region GameCenter
    /// <summary>
    /// Empty game service callbacks, through to the end of this region; calling them has no effect
    /// in this class, and a subclass can override any of them.
    /// </summary>
    public virtual void PlayerAuthenticated()
    {
    }

    public virtual void PlayerFailedToAuthenticate(string error)
    {
    }

    public virtual void PlayerLoggedOut()
    {
    }

    public virtual void PlayerDataLoaded(List<GameCenterPlayer> players)
    {
    }

    public virtual void LoadPlayerDataFailed(string error)
    {
    }

    public virtual void ProfilePhotoLoaded(string path)
    {
    }

    public virtual void ProfilePhotoFailed(string error)
    {
    }

    public virtual void CategoriesLoaded(List<GameCenterLeaderboard> leaderboards)
    {
    }

    public virtual void LoadCategoryTitlesFailed(string error)
    {
    }

    public virtual void ScoresLoaded(List<GameCenterScore> scores)
    {
    }

    public virtual void RetrieveScoresFailed(string error)
    {
    }

    public virtual void RetrieveScoresForPlayerIdFailed(string error)
    {
    }

    public virtual void ScoresForPlayerIdLoaded(List<GameCenterScore> scores)
    {
    }

    public virtual void ReportScoreFinished(string category)
    {
    }

    public virtual void ReportScoreFailed(string error)
    {
    }

    public virtual void AchievementMetadataLoaded(List<GameCenterAchievementMetadata> achievementMetadata)
    {
    }

    public virtual void RetrieveAchievementMetadataFailed(string error)
    {
    }

    public virtual void ResetAchievementsFinished()
    {
    }

    public virtual void ResetAchievementsFailed(string error)
    {
    }

    public virtual void AchievementsLoaded(List<GameCenterAchievement> achievements)
    {
    }

    public virtual void LoadAchievementsFailed(string error)
    {
    }

    public virtual void ReportAchievementFinished(string identifier)
    {
    }

    public virtual void ReportAchievementFailed(string error)
    {
    }

    public virtual void LocalPlayerDidSelectChallengeEvent(GameCenterChallenge challenge)
    {
    }

    public virtual void LocalPlayerDidCompleteChallengeEvent(GameCenterChallenge challenge)
    {
    }

    public virtual void RemotePlayerDidCompleteChallengeEvent(GameCenterChallenge challenge)
    {
    }
    #endregion

    #region Leader board
    /// <summary>
    /// Test builds grant the item at once; other builds ask leaderboardManager and continue in
    /// purchaseSucceeded, purchaseFailed or purchaseCancelled.
    /// </summary>
    public void purchase(string pid)
    {
        Debug.Log("Menu.purchase, item=" + pid);
        if (isTestVersion)
            purchaseSucceeded(pid);
        else
            leaderboardManager.purchase(pid);
    }

    /// <summary>
    /// Applies what was bought, then clears isPurchasing for every item, unknown ones included, so
    /// a waiting OnPayRebornEnd can go on. Reborn only marks the player invincible and sets
    /// isPaidReborn, leaving the revival to OnPayRebornEnd. AllScene and All call UnlockAllScene,
    /// which starts loading the Menu scene; the remaining calls in their case still run after it.
    /// </summary>
    public void purchaseSucceeded(string item)
    {
        Debug.Log("Menu.purchaseSucceeded, item=" + item);
        coinSound.Play();

        switch (item)
        {
            case "AllScene":
                UnlockAllScene();
                AddRebornItem(10);
                //unlock all levels
                PlayerPrefs.SetInt("Good" + item + "HasBeenBought", 1);

                Umeng.GA.Buy(item, 1, 8);
                Umeng.GA.Pay(8, Umeng.GA.PaySource.移动通信, item, 1, 8);
                break;
            case "Reborn":
                player.isInvincible = true;
                isPaidReborn = true;
                Umeng.GA.Buy(item, 1, 1);
                Umeng.GA.Pay(1, Umeng.GA.PaySource.移动通信, item, 1, 1);
                break;
            case "All":
                // unlock all scenes and keep all the items you have
                UnlockAllScene();
                UnlockTimeMode();
                UnlockAlwaysReborn();
                UnlockArnie();
                UnlockOlof();
                UnlockGertie();
                PlayerPrefs.SetInt("Good" + item + "HasBeenBought", 1);

                Umeng.GA.Buy(item, 1, 20);
                Umeng.GA.Pay(20, Umeng.GA.PaySource.移动通信, item, 1, 20);
                break;
            case "Boost":
                AddBoostItem(3);
                Umeng.GA.Buy(item, 3, 0.33f);
                Umeng.GA.Pay(1, Umeng.GA.PaySource.移动通信, item, 3, 0.33f);
                break;
            case "Teleport":
                AddTeleportItem(3);
                Umeng.GA.Buy(item, 3, 0.33f);
                Umeng.GA.Pay(1, Umeng.GA.PaySource.移动通信, item, 3, 0.33f);
                break;
            case "Shield":
                AddShieldItem(2);
                player.OpenShield();
                Umeng.GA.Buy(item, 2, 0.5f);
                Umeng.GA.Pay(1, Umeng.GA.PaySource.移动通信, item, 2, 0.5f);
                break;
            default:
                break;
        }
        isPurchasing = false;
    }

    /// <summary>
    /// Each Add*Item method updates the field, the pref and the HUD label together, the label being
    /// the item word followed by X and the count.
    /// </summary>
    public void AddBoostItem(int num)
    {
        boostItem += num;
        PlayerPrefs.SetInt("BoostItem", boostItem);
        hud.SetBoostNum(TextManager.Get("boost") + "X" + boostItem);
    }

    public void AddTeleportItem(int num)
    {
        teleportItem += num;
        PlayerPrefs.SetInt("TeleportItem", teleportItem);
        hud.SetTeleportNum(TextManager.Get("teleport") + "X" + teleportItem);
    }

    /// <summary>
    /// Reborn items have no HUD label; their count appears only in the reborn dialog message.
    /// </summary>
    public void AddRebornItem(int num)
    {
        rebornItem += num;
        PlayerPrefs.SetInt("RebornItem", rebornItem);
    }

    public void AddShieldItem(int num)
    {
        shieldItem += num;
        PlayerPrefs.SetInt("ShieldItem", shieldItem);
        hud.SetShieldNum(TextManager.Get("shield") + "X" + shieldItem);
    }


    /// <summary>
    /// Resumes time unless the game is paused and clears isPurchasing; after a failed reborn
    /// purchase OnPayRebornEnd then drops the player.
    /// </summary>
    public void purchaseFailed(string item)
    {
        Debug.Log("Menu.purchaseFailed");
        if(state !=GameDlgState.Pause)
            Time.timeScale = 1;
        isPurchasing = false;
    }

    /// <summary>
    /// Handled the same way as purchaseFailed.
    /// </summary>
    public void purchaseCancelled(string item)
    {
        Debug.Log("Menu.purchaseCancelled");
        if(state !=GameDlgState.Pause)
            Time.timeScale = 1;
        isPurchasing = false;
    }

    public virtual void UnlockTimeMode()
    {
        PlayerPrefs.SetInt("UnlockedTimeMode", 1);
    }

    public virtual void UnlockAlwaysReborn()
    {
        isAlwaysReborn = true;
        PlayerPrefs.SetInt("AlwaysReborn", 1);
    }

    /// <summary>
    /// Missing Unlocked keys for levels 1.0 to 5.5 are created with 0, the same value
    /// UnlockNextLevel writes for a new unlock, while existing values keep their placings. It then
    /// sets the all-unlocked flags and loads the Menu scene, ending the current level.
    /// </summary>
    public virtual void UnlockAllScene()
    {
        string[] keys = null;
        keys = new string[] { "Level_1.0Unlocked", "Level_1.1Unlocked", "Level_1.2Unlocked", "Level_1.3Unlocked", "Level_1.4Unlocked", "Level_1.5Unlocked", 
                                            "Level_2.0Unlocked", "Level_2.1Unlocked", "Level_2.2Unlocked", "Level_2.3Unlocked", "Level_2.4Unlocked", "Level_2.5Unlocked", 
                                            "Level_3.0Unlocked", "Level_3.1Unlocked", "Level_3.2Unlocked", "Level_3.3Unlocked", "Level_3.4Unlocked", "Level_3.5Unlocked", 
                                            "Level_4.0Unlocked", "Level_4.1Unlocked", "Level_4.2Unlocked", "Level_4.3Unlocked", "Level_4.4Unlocked", "Level_4.5Unlocked", 
                                            "Level_5.0Unlocked", "Level_5.1Unlocked", "Level_5.2Unlocked", "Level_5.3Unlocked", "Level_5.4Unlocked", "Level_5.5Unlocked"};
        for (int i = 0; i < keys.Length; i++)
        {
            if (PlayerPrefs.HasKey(keys[i]))
            {
                Debug.Log("key=" + keys[i] + ", val=" + PlayerPrefs.GetInt(keys[i]));
            }
            else
            {
                Debug.Log("key=" + keys[i] + ", not found");
                PlayerPrefs.SetInt(keys[i], 0);
            }
        }

        PlayerPrefs.SetInt("UnlockedAllLevel", 1);
        PlayerPrefs.SetInt("GoodAllSceneHasBeenBought", 1);
        Debug.Log("unlock all scene, start load menu");
        Application.LoadLevel("Menu");
        Debug.Log("unlock all scene, end load menu");
    }
    #endregion
}
