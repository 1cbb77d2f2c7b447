/*
 * Draws the in-game immediate-mode GUI for a single-unit survival match and drives its timed
 * presentation. This covers the bottom HUD bar (experience bar, info corner, health pick-up, skill
 * icons), the status, level-up, pause, new-enemy and research windows, and the end-of-match score
 * count and loot reveal. Awake publishes the component through a static reference that every
 * static member reads. Start builds rects, then styles, then text, and only then raises the loaded
 * flag that lets OnGUI draw. Events from the spawn manager and cursor handler, and static entry
 * points called from elsewhere, change flags and counters; Update advances their timers each frame
 * and OnGUI draws from that state, using wall-clock time while the game is paused.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// The one HUD component of the match scene. Static members reach it through staticScript, so it
/// must have run Awake before any of them is used.
/// </summary>
public class GamePresentation : MonoBehaviour {

    /// <summary>
    /// Set in Awake. If more than one instance wakes, the last one wins and every static accessor
    /// reads from it.
    /// </summary>
    public static GamePresentation staticScript;

    private bool isPaused;
    /// <summary>
    /// A pause flag separate from isPaused that leaves Time.timeScale alone. It is raised when the
    /// ammo-switch dialog opens and cleared only by UnPauseLogically after the tutorial is clicked
    /// through.
    /// </summary>
    private bool isPausedLogically;
    /// <summary>
    /// Saved by PauseGame just before it zeroes the time scale, and written back by UnpauseGame.
    /// </summary>
    private static float timeScaleBeforePause = 1;
    /// <summary>
    /// Both counters grow by the frame time only while not paused. PauseGame and UnpauseGame reset
    /// timeSinceLastUnpause to zero; this class only ever adds to timeSinceLastPickUpHP.
    /// </summary>
    public static float timeSinceLastUnpause = 0;
    public static float timeSinceLastPickUpHP = 0;

    /// <summary>
    /// Reads through staticScript, so it throws if no instance has woken yet.
    /// </summary>
    public static bool IsPaused {
        get { return staticScript.isPaused; }
    }

    public static bool IsPausedLogically {
        get { return staticScript.isPausedLogically; }
    }

    private bool _isFinishedLoading;

    public static bool isFinishedLoading {
        get {
            return staticScript._isFinishedLoading;
        }
    }

    /// <summary>
    /// Frame time used by every timer in Update: Time.deltaTime normally, and wall-clock seconds
    /// since the previous frame while paused.
    /// </summary>
    private float _deltaTime;

    public static float DeltaTime {
        get { return staticScript._deltaTime; }
    }

    /// <summary>
    /// Seconds each changed stat stays highlighted in the level-up window before the highlight
    /// moves on.
    /// </summary>
    private static float changeIndexInterval = 0.3f;
    private bool isShowingResearchNotice;
    private bool isShowingResearchNoticeLarge;
    private bool isShowingResearchNoticeMedium;
    private bool isTryingToShowWeaponSwitchTut;
    /// <summary>
    /// Seconds left before the level-up window closes. It counts down only while positive, is
    /// zeroed when a level-up starts, and is set to 3 once the highlight reaches the last stat.
    /// </summary>
    private static float stopLevelUpProcessCountdown = 1f;
    private bool isWeaponSwitchUnlocked = false;

    private CharacterScript _currentUnit;

    /// <summary>
    /// The setter is used by OnCurrentUnitDeployed. OnGUI draws nothing while this is null.
    /// </summary>
    public static CharacterScript CurrentUnit {
        get {
            return staticScript._currentUnit;
        }
        set {
            staticScript._currentUnit = value;
        }
    }

    /// <summary>
    /// Zero-based page of the research window. Each page holds researchLineRects.Length techs.
    /// </summary>
    private int researchPageIndex;
    private int totalResearchPage;
    public TextAsset techDescriptionFile;
    /// <summary>
    /// Both arrays are indexed by tech number 1 to 9. Slot 0 only receives entries whose names are
    /// not recognised.
    /// </summary>
    private string[] techDescriptions;
    private string[] detailedTechDescriptions;

    /// <summary>
    /// Displayed value that climbs toward GameModel.AILearnNewTechCountdown, so the info corner
    /// counts up rather than jumping.
    /// </summary>
    public static float aiTempTechCountdown;

    public GUISkin ingameSkin;
    private GUIStyle buttonStyle;
    private GUIStyle attributeLabelStyle;
    private GUIStyle labelStyle;
    private GUIStyle windowStyle;
    private GUIStyle newEnemyHeaderStyle;

    private GUIStyle statChangeStyle;
    /// <summary>
    /// One style per font size, from the smallest to the largest pop size.
    /// OnLevelUpEffectProcesssing picks one each frame to make the current change value shrink.
    /// </summary>
    private GUIStyle[] statChangePlusStyles;
    private GUIStyle statChangePlusStyle;

    private GUIStyle researchWindowTitleStyle;

    private GUIStyle simpleInfoStyle;

    private GUIStyle highScoreLabelStyle;
    private GUIStyle highScoreValueStyle;
    private GUIStyle scoreStyle;

    private GUIStyle newUnitDescriptionStyle;

    private GUIStyle unitCountStyle;

    private GUIStyle switchButtonStyle;

    // UI Rect
    private Rect bottomPadRect;

    private Rect statusWindowRect;
    private Rect statusInnerRect;
    private Rect statusButtonRect;
    private Rect researchButtonRect;

    private Rect pauseButtonRect;
    private Rect pauseButtonDisplayRect;
    private Rect pauseWindowRect;

    private Rect cameraDisplayRect;
    private Rect cameraButtonRect;

    private Rect muteButtonRect;
    private Rect continueButtonRect;
    private Rect quitButtonRect;

    private Rect newEnemyWindowRect;
    private Rect newEnemyWindowInnerRect;
    private Rect newEnemyHeaderRect;
    private Rect newEnemyAvatarRect;
    private Rect newEnemyAvatarRectTexCoords;
    /// <summary>
    /// Six attribute slots in the new-enemy window, three across and two down.
    /// </summary>
    private Rect[] newEnemyAttributeRects;
    private Rect newEnemyDescriptionRect;
    /// <summary>
    /// Kept between frames so the description stays where the player scrolled it.
    /// </summary>
    private Vector2 newEnemyDescriptionScrollPos = new Vector2();
    private Rect newEnemyContinueButtonRect;

    private Rect statChangeWindowRect;
    private Rect[] statChangeLineRects;
    /// <summary>
    /// Starts as zero-sized rects. OnLevelUpEffectProcesssing fills one index at a time as the
    /// highlight reaches each line.
    /// </summary>
    private Rect[] statChangeCurrentPlusesRects;
    private Rect[] statChangePlusesRects;

    private Rect researchWindowRect;
    private Rect researchInnerFinalRect;
    private Rect researchInnerRightRect;
    private Rect researchInnerLeftRect;
    private Rect researchInnerCurrentRightRect;
    private Rect researchInnerCurrentLeftRect;
    /// <summary>
    /// The moving position of the shown research page. The left and right current rects are kept
    /// one screen width to either side, so neighbouring pages follow a drag.
    /// </summary>
    private Rect researchInnerCurrentRect;
    private Rect researchInnerFadingRect;
    private Rect[] researchLineRects;
    private Rect researchIconRect;
    /// <summary>
    /// The same positions as the row icons, but in screen coordinates. AnimatedAtlasManager draws
    /// its highlights outside the GUI groups and needs these.
    /// </summary>
    private Rect[] researchIconWorldRects;
    private Rect researchTextRect;
    private Rect researchTitleRect;
    private Rect[] researchNextPageRects;
    private Rect[] researchPrevPageRects;

    private Rect expLabelRect;
    private Rect expBarRect;
    private Rect expInnerLeftRect;
    private Rect expInnerRightRect;
    private Rect expInnerMiddleRect;

    private Rect[] simpleInfoRects;

    private Rect healthPickUpLabelRect;
    private Rect healthUseButtonRect;

    private Rect[] skillImageRects = new Rect[3];
    private Rect[] skillLevelRects = new Rect[3];

    private Rect unitInWavePanelRect;
    private Rect currentUnitInwavePanelRect;
    /// <summary>
    /// At 0 the panel is just off the right screen edge; at 1 it sits at unitInWavePanelRect.
    /// Update moves it toward unitInWaveShowTarget.
    /// </summary>
    private float unitInWaveShowProgress;
    private Rect[] unitInWaveAvatarRect;
    private Rect[] unitInWaveCountRect;
    /// <summary>
    /// One atlas rect per unit listed in the current wave, rebuilt in OnNewWave in the same order
    /// as allMinionsNumberInWave.
    /// </summary>
    private Rect[] unitInWaveTexCoords;
    /// <summary>
    /// Unit numbers of the current wave. The live count per unit number below is refreshed every
    /// frame in Update.
    /// </summary>
    private List<int> allMinionsNumberInWave = new List<int>();
    private Dictionary<int, int> minionbyNumberCount = new Dictionary<int, int>();

    private Rect popupSkillRect;

    private Rect highScoreLabelRect;
    private Rect highScoreValueRect;
    private Rect scoreLabelRect;
    private Rect scoreValueRect;
    private Rect scoreRotatorRect;
    private Rect scoreUnderlineRect;
    private Rect highScoreReachedRect;
    private Rect shareButtonRect;
    private Rect backButtonRect;
    private Rect researchNoticeRect;
    private Rect researchNoticeMediumRect;
    private Rect researchNoticeLargeRect;

    private Rect lootImageRect;
    private Rect lootContinueButtonRect;

    private Rect attackModeButtonRect;
    public static Rect AttackModeButtonRect {
        get {
            return staticScript.attackModeButtonRect;
        }
    }

    public Texture expLabelText;
    public Texture expBarText;
    public Texture expInnerLeftText;
    public Texture expInnerMiddleText;
    public Texture expInnerRightText;

    public Texture[] techIcons;
    public Texture[] learnedTechIcons;
    public Texture[] disabledTechIcons; // the icons that will be displayed when the unit learn a tech but already has higher level of this tech
    public Texture learnedMarkTex;
    public Texture researchBGText;
    public Texture researchInnerText;
    public Texture researchNextArrowTex;

    public Texture simpleInfoBGText;

    public Texture scoreLabelText;

    public Texture researchNoticeText;

    public Texture pauseTex;

    public Texture cameraButtonTex;

    public Texture unitInwavePanelTex;

    // animation vars
    private bool isResearchRectReverting;
    private bool isSwitchingResearchPage;
    /// <summary>
    /// Revert slide speeds in pixels per second. Each revert starts at the maximum and slows by
    /// 1000 per second until it reaches the minimum.
    /// </summary>
    private float researchRectRevertMaxSpeed = 1500;
    private float researchRectRevertMinSpeed = 600;
    private float researchRectRevertCurrentSpeed = 100;
    private float researchRectRevertAccel = -1000;

    private bool isShowingStatusWindow;

    private string statusString = string.Empty;

    private bool isShowingTechTreeWindow;

    private bool isShowingPauseMenu;

    private bool isShowingNewEnemy;
    /// <summary>
    /// Seconds left before the new-enemy window closes by itself. Update counts it down even while
    /// paused, because _deltaTime then comes from the wall clock.
    /// </summary>
    private float stopShowingNewEnemy = 15;
    private MinionInfo showingMinion;

    private string attackModeString = "NORMAL";
    /// <summary>
    /// Target value for unitInWaveShowProgress. The starting value above 1 keeps the panel
    /// animation off until a wave, a new minion or a level-up sets the target to 0 or 1.
    /// </summary>
    private float unitInWaveShowTarget = 9999;
    private bool isShowingLevelUpProcess;

    // time since last frame to calculate pause timeing
    private DateTime lastFrameTime;

    /// <summary>
    /// Seconds since the highlighted stat last advanced. OnLevelUpEffectProcesssing subtracts one
    /// interval at a time, so any remainder carries over.
    /// </summary>
    private static float timeSinceLastChangeIndex = 0f;

    /// <summary>
    /// Stat lines and their change texts for the current level-up. The two are kept parallel: the
    /// compaction in IEActivateLevelUpEffectProcess moves entries in both together.
    /// </summary>
    private static string[] listStats;
    private static string[] changedStats;
    // index of currently showing changed stat
    private static int changingStatIndex = 0;

    /// <summary>
    /// Indexed directly by unit number 1 to 15; slot 0 stays null.
    /// </summary>
    private CharacterInfo[] unitInfos;

    /// <summary>
    /// Zero during play. OnGameEnd starts a chain that steps it to 1, 2 and 3 on timers; NEXT leads
    /// to 4 for the loot reveal; running out of loot raises it once more.
    /// </summary>
    private int endGameStep = 0;
    /// <summary>
    /// While positive, Update counts this down. When it reaches zero, Update advances endGameStep
    /// and runs PerformNewEndgameStep.
    /// </summary>
    private float nextEndGameStepCountdown = 0;
    /// <summary>
    /// High score shown on the result screen. It starts at the old high score and counts up to a
    /// new one during step 2.
    /// </summary>
    private int increasingHighScore = 0;

    private LootType currentLootingType = LootType.None;
    /// <summary>
    /// Loot reveal phase: 0 while growing in, 1 while waiting for the button, 2 while shrinking
    /// out.
    /// </summary>
    private int currentShowingLoopStep = 0;
    private float startShowingLootCountdown = 0;
    private float stopShowingLootCountDown = 0;
    private bool isShowingLootStandStill = false;
    private float timeSinceLootStartStandStill = 0;
    public Texture[] lootImages;

    /// <summary>
    /// True while the research page rests at its final position. Update flips it when the page
    /// starts or stops moving and refreshes the tech highlights each time it does.
    /// </summary>
    private bool isTechPageStatic = true;

    /// <summary>
    /// Runs before Start. It publishes the static reference first so static accessors work from the
    /// first frame.
    /// </summary>
    private void Awake() {
        staticScript = this;
        _isFinishedLoading = false;

        // Seeds the clock that Update uses to time paused frames.
        lastFrameTime = System.DateTime.Now;

        // subscribe to cursor release event
        CursorHandler.OnRelease += OnCursorRelease;

        //stop the screen from sleeping
        Screen.sleepTimeout = -1;
    }

    /// <summary>
    /// Removes the handler added in Awake, so the static event stops calling into a destroyed
    /// component.
    /// </summary>
    private void OnDestroy() {
        CursorHandler.OnRelease -= OnCursorRelease;
    }

    /// <summary>
    /// Ids of end-of-match animations started here, kept so NEXT and BackToMainMenu can stop every
    /// one of them.
    /// </summary>
    private List<int> playingGiftListAtEndGame = new List<int>();

    /// <summary>
    /// Runs as a coroutine, and the order of steps matters. InitStyle sizes fonts from rects built
    /// by InitRects. OnGUI draws nothing until _isFinishedLoading is set, after descriptions, unit
    /// infos and skill rects exist.
    /// </summary>
    private IEnumerator Start() {
        // Ten slots so techs can be indexed by their number, 1 to 9.
        techDescriptions = new string[10];
        detailedTechDescriptions = new string[10];

        // Rects come first because InitStyle and the page count read them. With five rows per
        // page, the page count is 8 / 5 + 1 = 2 in integer division, which covers techs 1 to 9.
        InitRects();
        InitStyle();

        // init total page
        totalResearchPage = 8 / researchLineRects.Length + 1;

        yield return StartCoroutine(InitTextures());

        // Needs GameModel.RequireResearchPoint, which it writes into each description.
        LoadTechDescriptionFromXML();

        InitUnitInfos();

        // Places the skill icons above the status button, since the status window starts closed.
        UpdateSkillRects();

        _isFinishedLoading = true;

        // Read once here. OnSpawnModeSwitched can set it later in the match.
        isWeaponSwitchUnlocked = PlayerData.IsWeaponSwitchUnlocked();

        // The background loop starts two seconds after loading finishes.
        yield return new WaitForSeconds(2f);
        // play background music
        SoundManager.PlayClipLoop(SoundClipEnum.space_walk, 0f, SoundClipEnum.space_walk.ToString());
    }

    /// <summary>
    /// Font sizes come from rects built by InitRects, so this must run after it. Styles taken
    /// straight from ingameSkin are the skin's own objects, so changing them changes the skin too;
    /// styles built with new GUIStyle are separate copies.
    /// </summary>
    private void InitStyle() {
        buttonStyle = ingameSkin.button;
        
        attributeLabelStyle = ingameSkin.GetStyle("Label_With_BG1");
        attributeLabelStyle.fontSize = Mathf.RoundToInt(newEnemyAttributeRects[0].height/3);

        labelStyle = ingameSkin.label;
        labelStyle.fontSize = Mathf.RoundToInt(Screen.height * 0.03f);

        windowStyle = ingameSkin.window;

        newEnemyHeaderStyle = ingameSkin.GetStyle("Middle_Center");
        newEnemyHeaderStyle.fontSize = Mathf.RoundToInt(newEnemyHeaderRect.height / 3f);
        newEnemyHeaderStyle.wordWrap = true;

        statChangeStyle = ingameSkin.GetStyle("Line");
        statChangeStyle.fontSize = Mathf.FloorToInt(statChangeLineRects[0].height * 0.6f);

        // Example: a line height of 20 gives a minimum of 16 and a maximum of 32, so there are 17
        // styles with sizes 16 to 32.
        int minFontSize = Mathf.FloorToInt(statChangeLineRects[0].height * 0.8f);
        int maxFontSize = minFontSize * 2;
        statChangePlusStyles = new GUIStyle[maxFontSize - minFontSize + 1];
        for (int i = 0; i < maxFontSize - minFontSize + 1; i ++) {
            statChangePlusStyles[i] = new GUIStyle(ingameSkin.label);
            statChangePlusStyles[i].alignment = TextAnchor.MiddleLeft;
            statChangePlusStyles[i].fontSize = minFontSize + i;
        }
        // Uses the smallest size until the level-up display picks another.
        statChangePlusStyle = statChangePlusStyles[0];

        researchWindowTitleStyle = new GUIStyle(ingameSkin.GetStyle("Middle_Center"));
        researchWindowTitleStyle.fontSize = Mathf.RoundToInt(Screen.width * 50f / 1136f);

        simpleInfoStyle = new GUIStyle(ingameSkin.GetStyle("Middle_Left"));
        simpleInfoStyle.fontSize = Mathf.RoundToInt(simpleInfoRects[0].height * 0.5f);

        highScoreLabelStyle = ingameSkin.GetStyle("HighScore");
        highScoreValueStyle = new GUIStyle(ingameSkin.GetStyle("HighScore"));
        highScoreValueStyle.alignment = TextAnchor.MiddleRight;
        // The chained assignment gives the label and the value the same size, half the label
        // rect's height.
        highScoreValueStyle.fontSize = highScoreLabelStyle.fontSize = Mathf.RoundToInt(highScoreLabelRect.height * 0.5f);

        scoreStyle = ingameSkin.GetStyle("Score");

        unitCountStyle = new GUIStyle(ingameSkin.box);
        unitCountStyle.fontSize = Mathf.RoundToInt(unitInWaveCountRect[0].height * 0.5f);
        unitCountStyle.alignment = TextAnchor.MiddleCenter;

        // Copied from the GameManager skin, not ingameSkin. The left padding equals the font size.
        switchButtonStyle = new GUIStyle(GameManager.Skin.GetStyle("switch_button"));
        switchButtonStyle.fontSize = Mathf.RoundToInt(attackModeButtonRect.height * 0.3f);
        switchButtonStyle.padding.left = switchButtonStyle.fontSize;
    }

    /// <summary>
    /// Builds every HUD rect from the current screen size, once at start. Sizes are fractions of
    /// Screen.width or Screen.height, and several rects are derived from earlier ones, so the order
    /// of sections matters.
    /// </summary>
    private void InitRects() {
        // A bar across the bottom 15% of the screen, widened by 10 pixels on each side so its
        // border sits off-screen. IsInGUIArea tests points against it.
        bottomPadRect = new Rect(-10, Screen.height * 0.85f, Screen.width + 20, Screen.height * 0.15f);

        // pause menu rects
        float windowHeight = Screen.height * 0.6f;
        float windowWidth = windowHeight;
        float windowX = (Screen.width - windowWidth) / 2;
        // Centred in the space above the bottom bar. Example at 1136 by 640: the window is 384
        // square, at x 376 and y (640 - 96 - 384) / 2 = 80.
        float windowY = (Screen.height - bottomPadRect.height - windowHeight) / 2;
        pauseWindowRect = new Rect(windowX, windowY, windowWidth, windowHeight);

        // These button positions are relative to the window, because they are drawn inside
        // GUI.Window.
        float buttonWidth = windowWidth / 2;
        float buttonHeight = buttonWidth / 4;
        float buttonX = (windowWidth - buttonWidth) / 2;

        float muteY = windowHeight * 0.3f;
        muteButtonRect = new Rect(buttonX, muteY, buttonWidth, buttonHeight);

        float continueY = windowHeight * 0.5f;
        continueButtonRect = new Rect(buttonX, continueY, buttonWidth, buttonHeight);

        float quitY = windowHeight * 0.7f;
        quitButtonRect = new Rect(buttonX, quitY, buttonWidth, buttonHeight);

        // level up process window
        windowHeight = Screen.height * 0.6f;
        // windowX and windowY now describe the level-up window at the right edge, ending 5% of the
        // screen height above the bottom bar. unitInWavePanelRect later reuses this windowY.
        windowWidth = windowHeight * 3 / 4;
        windowX = Screen.width - windowWidth;
        windowY = Screen.height - bottomPadRect.height - windowHeight - Screen.height * 0.05f;

        statChangeWindowRect = new Rect(windowX, windowY, windowWidth, windowHeight);
        // Inner area in window coordinates: 5% side margins, starting 40/128 of the height down
        // and spanning 80/128 of it.
        Rect statChangeInnerRect = new Rect(statChangeWindowRect.width * 0.05f, statChangeWindowRect.height * 40 / 128, statChangeWindowRect.width * 0.9f, statChangeWindowRect.height * 80 / 128);

        statChangeLineRects = new Rect[8];
        statChangePlusesRects = new Rect[statChangeLineRects.Length];
        statChangeCurrentPlusesRects = new Rect[statChangePlusesRects.Length];
        // Eight equal lines. The change column takes the right 30% of each line.
        float lineHeight = statChangeInnerRect.height / statChangeLineRects.Length;
        for (int i = 0; i < statChangeLineRects.Length; i ++) {
            statChangeLineRects[i] = new Rect(statChangeInnerRect.x, statChangeInnerRect.y + i * lineHeight,
                                              statChangeInnerRect.width, lineHeight);
            statChangePlusesRects[i] = new Rect(statChangeInnerRect.x + statChangeInnerRect.width * 0.7f, statChangeInnerRect.y + i * lineHeight,
                                                 statChangeInnerRect.width * 0.3f, lineHeight);
        }

        // status window rects (popup above status button)
        statusWindowRect = new Rect(0, Screen.height * 0.5f, Screen.height * 0.4f, Screen.height * 0.4f);
        // The status button sits at the bottom left, inside the bottom bar, and is 0.4 screen
        // heights wide. The research button mirrors it on the right.
        statusButtonRect = new Rect(0, Screen.height * 0.9f, Screen.height * 0.4f, Screen.height * 0.1f);
        // Sits at the right edge above the bottom bar, with its width a fixed multiple of its
        // height.
        attackModeButtonRect = new Rect(Screen.width - Screen.height * 0.1f * 250f / 66f, Screen.height * 0.75f,
                                             Screen.height * 0.1f * 250f / 66f, Screen.height * 0.1f);
        researchButtonRect = new Rect(Screen.width - Screen.height * 0.4f, Screen.height * 0.9f, Screen.height * 0.4f, Screen.height * 0.1f);

        // The three notice rects are squares over the left part of the research button. Medium and
        // small are 90% and 80% of the large one, shifted by 5% and 10% of its size, so all three
        // share a centre.
        researchNoticeLargeRect = researchButtonRect;
        researchNoticeLargeRect.width = researchNoticeLargeRect.height;
        researchNoticeLargeRect.x += researchNoticeLargeRect.width * 0.1f;

        researchNoticeMediumRect = researchNoticeLargeRect;
        researchNoticeMediumRect.width = researchNoticeLargeRect.width * 0.9f;
        researchNoticeMediumRect.height = researchNoticeMediumRect.width;
        researchNoticeMediumRect.x += researchNoticeLargeRect.width * 0.05f;
        researchNoticeMediumRect.y += researchNoticeLargeRect.height * 0.05f;

        researchNoticeRect = researchNoticeLargeRect;
        researchNoticeRect.width = researchNoticeLargeRect.width * 0.8f;
        researchNoticeRect.height = researchNoticeRect.width;
        researchNoticeRect.x += researchNoticeLargeRect.width * 0.1f;
        researchNoticeRect.y += researchNoticeLargeRect.height * 0.1f;

        // Uses the same 40/128 and 80/128 proportions as the level-up inner area, relative to the
        // status window.
        statusInnerRect = new Rect(statusWindowRect.width * 0.05f, statusWindowRect.height * 40 / 128,
                                   statusWindowRect.width * 0.9f, statusWindowRect.height * 80 / 128);

        // EXP bar
        float expWidth = Screen.width - statusButtonRect.width - researchButtonRect.width;
        // The bar spans the width between the status and research buttons. The visible bar height
        // is later derived from its width, not from expHeight.
        float expHeight = Screen.height * 0.1f;

        float expX = (Screen.width - expWidth) / 2;
        float expY = Screen.height - expHeight;

        expLabelRect = new Rect(expX + expWidth * 0.1f, expY, expWidth * 0.1f, expHeight);

        float innerBarTotalWidth = expWidth * 0.7f;
        expBarRect = new Rect(expX + expWidth * 0.25f, expY, innerBarTotalWidth, expWidth * 0.7f * 8f / 74f);

        // equalize height
        expLabelRect.y = expBarRect.y;
        // The label takes the bar's height and keeps a fixed width-to-height ratio.
        expLabelRect.height = expBarRect.height;
        expLabelRect.width = expLabelRect.height * 96 / 53;
        // Starts with an empty middle section.
        UpdateEXPInnerRects(0);

        // research window
        researchWindowRect = new Rect(0, 0, Screen.width, Screen.width * 1000f / 1136f);

        // The page rests at x 0. Its left and right neighbours start one screen width to either
        // side.
        researchInnerFinalRect = researchWindowRect;
        researchInnerRightRect = researchInnerFinalRect;
        researchInnerRightRect.x = Screen.width;
        researchInnerCurrentRightRect = researchInnerRightRect;
        researchInnerLeftRect = researchInnerFinalRect;
        researchInnerLeftRect.x = -Screen.width;
        researchInnerCurrentLeftRect = researchInnerLeftRect;

        researchInnerCurrentRect = researchInnerFinalRect;

        // The research layout is scaled from Screen.width alone, so it keeps its proportions on
        // any screen width.
        researchTitleRect = new Rect(0, 0, Screen.width, Screen.width * 90f / 1136f);

        researchLineRects = new Rect[5];
        float x1 = Screen.width * 200f / 1136f;
        float y1 = Screen.width * 145f / 1136f;
        float y2 = Screen.width * 490f / 1136f;
        // Rows are (y2 - y1) / 4 apart, so the fifth row starts at y2. Example at width 1136: y1
        // is 145 and y2 is 490, so rows are 86.25 apart and 70 tall.
        float iconHeight = (y2 - y1) / 4;
        float iconWidth = Screen.width * 70f / 1136f;
        float iconWindowWidth = Screen.width - 2 * x1;
        for (int i = 0; i < 5; i ++) {
            researchLineRects[i] = new Rect(x1, y1 + i * iconHeight, iconWindowWidth, iconWidth);
        }

        float innerIconSize = iconWidth * 0.9f;
        float innerIconWidth = innerIconSize;
        float innerWindowX = 0;
        float innerWindowY = iconWidth * 0.05f;

        // Icon position inside a row group: 90% of the row height, inset 5% from the top.
        researchIconRect = new Rect(innerWindowX, innerWindowY, innerIconWidth, innerIconSize);

        researchIconWorldRects = new Rect[researchLineRects.Length];
        for (int i = 0; i < researchLineRects.Length; i ++) {
            // Row origin plus the icon's offset. This matches the group position only because the
            // resting page sits at 0,0.
            researchIconWorldRects[i] = new Rect(x1 + innerWindowX, y1 + i * iconHeight + innerWindowY, innerIconWidth, innerIconSize);
        }

        // The text starts right after the icon and fills the rest of the row.
        researchTextRect = new Rect(iconWidth, 0, iconWindowWidth - innerIconSize, iconWidth);

        researchNextPageRects = new Rect[3];
        researchPrevPageRects = new Rect[3];
        // Three arrow images side by side for each direction. Each is a thirtieth of the screen
        // width and taller than it is wide at a fixed ratio. The next-page arrows sit at the right
        // edge.
        float arrowWidth = Screen.width * 0.1f / 3;
        float arrowHeight = arrowWidth * 93f / 29f;
        float arrowStartX = Screen.width - arrowWidth * 3;
        for (int i = 0; i < researchNextPageRects.Length; i ++) {
            researchNextPageRects[i] = new Rect(arrowStartX + i * arrowWidth, Screen.height * 0.5f, arrowWidth, arrowHeight);
            // The negative width makes each rect span from i * arrowWidth to (i + 1) * arrowWidth,
            // with the same arrow texture drawn mirrored.
            researchPrevPageRects[i] = new Rect((i + 1) * arrowWidth, Screen.height * 0.5f, -arrowWidth, arrowHeight);
        }

        // four simple infomation
        simpleInfoRects = new Rect[4];
        // Four stacked panels at the top left. Each is a quarter of the screen wide, with a fixed
        // height ratio and a gap of a fifth of its height between panels.
        float simpleInfoWidth = Screen.width * 0.25f;
        float simpleInfoHeight = simpleInfoWidth * 28 / 230;
        float simpleInfoPad = simpleInfoHeight / 5;
        for (int i = 0; i < simpleInfoRects.Length; i ++) {
            simpleInfoRects[i] = new Rect(0, simpleInfoPad + i * (simpleInfoHeight + simpleInfoPad), simpleInfoWidth, simpleInfoHeight);
        }

        // Health pick up
        healthPickUpLabelRect = simpleInfoRects[simpleInfoRects.Length - 1];
        // The health label takes the slot below the fourth panel, and the heal button the slot
        // below that.
        healthPickUpLabelRect.y += simpleInfoHeight + simpleInfoPad;

        // The button's width keeps a fixed ratio to its height, which is 8% of the screen height.
        healthUseButtonRect.x = healthPickUpLabelRect.x;
        healthUseButtonRect.y = healthPickUpLabelRect.y + simpleInfoHeight + simpleInfoPad;
        healthUseButtonRect.height = Screen.height * 0.08f;
        healthUseButtonRect.width = healthUseButtonRect.height * 116 / 32;

        // skill icons need to move horizontally along with the status window
        float xPos1 = statusWindowRect.x;
        // Icons are a quarter of the status window wide, with an eighth between them, so three
        // icons and two gaps exactly fill its width. UpdateSkillRects later changes only their y.
        float imageSize = statusWindowRect.width / 4;
        float xSpacing = statusWindowRect.width / 8;
        float yPos = statusWindowRect.y - imageSize - xSpacing;

        skillImageRects[0] = new Rect(xPos1, yPos, imageSize, imageSize);
        skillImageRects[1] = new Rect(skillImageRects[0].x + imageSize + xSpacing, yPos, imageSize, imageSize);
        skillImageRects[2] = new Rect(skillImageRects[1].x + imageSize + xSpacing, yPos, imageSize, imageSize);
        for (int i = 0; i < 3; i ++) {
            // The level badge is half the icon size. It starts at the icon's right edge and top,
            // then shifts left and up by 20% of its own size.
            skillLevelRects[i] = new Rect(skillImageRects[i].x + skillImageRects[i].width, skillImageRects[i].y,
                                          skillImageRects[0].width / 2f, skillImageRects[0].width / 2f);
            skillLevelRects[i].x -= skillLevelRects[i].width * 0.2f;
            skillLevelRects[i].y -= skillLevelRects[i].width * 0.2f;
        }

        // high score panel at game end
        float highScoreLabelX = Screen.width * 940f / 2835f;
        // The result screen is laid out in fractions of Screen.width alone, including its y
        // values, so it scales uniformly.
        float highScoreLabelY = Screen.width * 940f / 2835f;
        float highScoreLabelWidth = Screen.width;
        float highScoreLabelHeight = Screen.width * 100f / 2835f;
        highScoreLabelRect = new Rect(highScoreLabelX, highScoreLabelY, highScoreLabelWidth, highScoreLabelHeight);

        float highScoreValueX = Screen.width * 1510f / 2835f;
        float highScoreValueWidth = Screen.width * 490f / 2835f;
        highScoreValueRect = new Rect(highScoreValueX, highScoreLabelY, highScoreValueWidth, highScoreLabelHeight);

        float scoreLabelX = Screen.width * 700 / 2835f;
        float scoreLabelY = Screen.width * 630f / 2835f;
        float scoreLabelWidth = Screen.width * 500f / 2835f;
        float scoreLabelHeight = scoreLabelWidth * 255f / 538f;
        scoreLabelRect = new Rect(scoreLabelX, scoreLabelY, scoreLabelWidth, scoreLabelHeight);

        float scoreValueX = Screen.width * 1210f / 2835f;
        float scoreValueWidth = Screen.width * 890f / 2835f;
        scoreValueRect = new Rect(scoreValueX, scoreLabelY, scoreValueWidth, scoreLabelHeight);

        float scoreRotateX = Screen.width * 580f / 2835f;
        float scoreRotateY = Screen.width * 520f / 2835f;
        float scoreRotateWidth = Screen.width * 470f / 2835f;
        float scoreRotateHeight = scoreRotateWidth;
        scoreRotatorRect = new Rect(scoreRotateX, scoreRotateY, scoreRotateWidth, scoreRotateHeight);

        float scoreUnderlineX = Screen.width * 800f / 2835f;
        float scoreUnderlineY = Screen.width * 830f / 2835f;
        float scoreUnderlineWidth = Screen.width * 1450f / 2835f;
        float scoreUnderlineHeight = scoreUnderlineWidth * 50 / 512;
        scoreUnderlineRect = new Rect(scoreUnderlineX, scoreUnderlineY, scoreUnderlineWidth, scoreUnderlineHeight);

        float highScoreReachX = Screen.width * 600f / 2835f;
        float highScoreReachWidth = Screen.width * 2760f / 2835f;
        float highScoreReachHeight = highScoreReachWidth;
        // The high score effect is a large square centred vertically on the score label.
        float highScoreReachCenterY = scoreLabelY + scoreLabelHeight / 2;
        float highScoreReachY = highScoreReachCenterY - highScoreReachHeight / 2;
        highScoreReachedRect = new Rect(highScoreReachX, highScoreReachY, highScoreReachWidth, highScoreReachHeight);

        float buttonSX = Screen.width * 875f / 2835f;
        float shareButtonWidth = Screen.width * 500f / 2835f;
        float shareButtonHeight = Screen.width * 140f / 2835f;
        float buttonY = Screen.width * 1395f / 2835f;
        shareButtonRect = new Rect(buttonSX, buttonY, shareButtonWidth, shareButtonHeight);

        // The back button sits half a button width to the right of the share button.
        float buttonBX = buttonSX + shareButtonWidth * 1.5f;
        backButtonRect = new Rect(buttonBX, buttonY, shareButtonWidth, shareButtonHeight);

        // pause button at top-right corner
        pauseButtonRect = new Rect(Screen.width * 0.85f, Screen.height * 0.05f, Screen.width * 0.1f, Screen.width * 0.1f);
        // The drawn pause icon is half the size of its touch area.
        pauseButtonDisplayRect = new Rect(Screen.width * 0.9f, Screen.height * 0.05f, Screen.width * 0.05f, Screen.width * 0.05f);

        // The camera button sits one button width left of the pause button, and its icon is
        // centred in it horizontally.
        cameraButtonRect = pauseButtonRect;
        cameraButtonRect.x -= cameraButtonRect.width;
        cameraDisplayRect = pauseButtonDisplayRect;
        cameraDisplayRect.x = cameraButtonRect.x + (cameraButtonRect.width - cameraDisplayRect.width) / 2;

        // The wave panel sits near the right edge, four times as tall as it is wide, at the
        // level-up window's y. The drawn copy starts off-screen at x = Screen.width.
        unitInWavePanelRect.x = Screen.width * 0.88f;
        unitInWavePanelRect.y = windowY;
        unitInWavePanelRect.width = Screen.width * 0.1f;
        unitInWavePanelRect.height = unitInWavePanelRect.width * 4;
        currentUnitInwavePanelRect = unitInWavePanelRect;
        currentUnitInwavePanelRect.x = Screen.width;

        // From wave 10 a wave lists the villain and four minion types.
        unitInWaveAvatarRect = new Rect[5];
        unitInWaveCountRect = new Rect[5];

        // The first avatar is larger and sits at the top of the panel. Each count badge straddles
        // the bottom edge of its avatar.
        unitInWaveAvatarRect[0].width = unitInWavePanelRect.width * 0.8f;
        unitInWaveAvatarRect[0].height = unitInWaveAvatarRect[0].width;
        unitInWaveAvatarRect[0].x = 0;
        unitInWaveAvatarRect[0].y = 0;
        unitInWaveCountRect[0].x = unitInWavePanelRect.width * 0.6f;
        unitInWaveCountRect[0].width = unitInWavePanelRect.width * 0.4f;
        unitInWaveCountRect[0].height = unitInWaveCountRect[0].width;
        unitInWaveCountRect[0].y = unitInWaveAvatarRect[0].y + unitInWaveAvatarRect[0].height - unitInWaveCountRect[0].height / 2;

        for (int i = 1; i < unitInWaveAvatarRect.Length; i ++) {
            unitInWaveAvatarRect[i].width = unitInWavePanelRect.width * 0.6f;
            unitInWaveAvatarRect[i].height = unitInWaveAvatarRect[i].width;
            unitInWaveAvatarRect[i].x = (unitInWavePanelRect.width - unitInWaveAvatarRect[i].width) / 2;
            // Avatars after the first are smaller, centred, and spaced 17.5% of the panel height
            // apart, so the fifth one's count still ends inside the panel.
            unitInWaveAvatarRect[i].y = unitInWavePanelRect.height * 0.1f + unitInWavePanelRect.height * 0.175f * i;

            unitInWaveCountRect[i].x = unitInWaveCountRect[0].x;
            unitInWaveCountRect[i].width = unitInWaveCountRect[0].width;
            unitInWaveCountRect[i].height = unitInWaveCountRect[0].height;
            unitInWaveCountRect[i].y = unitInWaveAvatarRect[i].y + unitInWaveAvatarRect[i].height - unitInWaveCountRect[i].height / 2;
        }
        
        // new enemy window
        float wholeHeight = Screen.height * 0.7f;
        // The new-enemy window is 70% of the screen height tall and 1.5 times as wide, centred
        // horizontally near the top.
        float wholeWidth = wholeHeight * 1.5f;
        float wholeX = (Screen.width - wholeWidth) / 2;
        float wholeY = Screen.height * 0.05f;
        newEnemyWindowRect = new Rect(wholeX, wholeY, wholeWidth, wholeHeight);

        newEnemyHeaderRect = newEnemyWindowRect;
        newEnemyHeaderRect.x = 0;
        newEnemyHeaderRect.y = 0;
        newEnemyHeaderRect.height = newEnemyWindowRect.height * 32 / 128;

        newEnemyWindowInnerRect = newEnemyWindowRect;
        newEnemyWindowInnerRect.x = 0;
        // Content starts 24/128 of the way down, overlapping the header, which spans 32/128.
        newEnemyWindowInnerRect.y = newEnemyWindowRect.height * 24 / 128;
        newEnemyWindowInnerRect.height = newEnemyWindowRect.height - newEnemyWindowInnerRect.y;

        newEnemyContinueButtonRect = researchButtonRect;
        newEnemyContinueButtonRect.x = wholeX + (wholeWidth - newEnemyContinueButtonRect.width) / 2;
        // Borrows the research button's size and sits half a button height below the window.
        newEnemyContinueButtonRect.y = wholeY + wholeHeight + newEnemyContinueButtonRect.height / 2;

        float newEnemyPad = newEnemyWindowInnerRect.width * 0.05f;

        newEnemyAvatarRect.x = newEnemyPad;
        newEnemyAvatarRect.y = newEnemyWindowInnerRect.y + newEnemyPad;
        // The avatar is a square filling half the padded content height.
        newEnemyAvatarRect.height = (newEnemyWindowInnerRect.height - 2 * newEnemyPad) / 2;
        newEnemyAvatarRect.width = newEnemyAvatarRect.height;

        newEnemyAttributeRects = new Rect[6];
        newEnemyAttributeRects[0].width = newEnemyWindowInnerRect.width / 4;
        newEnemyAttributeRects[0].height = newEnemyAttributeRects[0].width * 39 / 96;

        float newAttributeInnerPad = newEnemyAttributeRects[0].width / 15;
        // The gap is chosen so the third column ends newEnemyPad from the right edge, matching the
        // left padding.
        float newEnemyAttributeRectPadX = (newEnemyWindowInnerRect.width - 3 * newEnemyAttributeRects[0].width - 2 * newEnemyPad) / 2;
        newEnemyAttributeRects[0].y = newEnemyWindowInnerRect.y + newEnemyWindowInnerRect.height - 2 * newEnemyAttributeRects[0].height - newAttributeInnerPad;
        for (int i = 0; i < newEnemyAttributeRects.Length; i++) {
            // Example: i = 4 gives column 1 and row 1.
            newEnemyAttributeRects[i].x = newEnemyAvatarRect.x + (i % 3) * (newEnemyAttributeRects[0].width + newEnemyAttributeRectPadX);
            newEnemyAttributeRects[i].y = newEnemyAttributeRects[0].y + (i / 3) * (newEnemyAttributeRects[0].height + newAttributeInnerPad);
            newEnemyAttributeRects[i].height = newEnemyAttributeRects[0].height;
            newEnemyAttributeRects[i].width = newEnemyAttributeRects[0].width;
        }

        // The description fills the space to the right of the avatar, with padding on both sides.
        newEnemyDescriptionRect.x = newEnemyAvatarRect.x + newEnemyPad + newEnemyAvatarRect.width;
        newEnemyDescriptionRect.y = newEnemyAvatarRect.y;
        newEnemyDescriptionRect.width = newEnemyWindowInnerRect.width - newEnemyPad - newEnemyDescriptionRect.x;
        newEnemyDescriptionRect.height = newEnemyAvatarRect.height;

        // loot image rect
        lootImageRect = new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f);
        // Keeps the back button's proportions and sits half its own height below the centred loot
        // image.
        lootContinueButtonRect.height = backButtonRect.height;
        lootContinueButtonRect.width = backButtonRect.width / backButtonRect.height * lootContinueButtonRect.height;
        lootContinueButtonRect.x = (Screen.width - lootContinueButtonRect.width) / 2;
        lootContinueButtonRect.y = lootImageRect.y + lootImageRect.height + lootContinueButtonRect.height / 2;    
    }

    /// <summary>
    /// Subscribes to match and social events while enabled. OnDisable removes exactly the same
    /// handlers.
    /// </summary>
    void OnEnable() {
        GameManager.OnFBLoggednInEvent += LoginCallback;
        GameManager.OnGotFacebookID += OnGotFacebookID;

        EnemySpawnManager.OnNewMinionAddedToList += OnNewMinionAddedToList;
        EnemySpawnManager.OnNewWave += OnNewWave;
        EnemySpawnManager.OnSwitchMode += OnSpawnModeSwitched;
    }

    void OnDisable() {
        GameManager.OnFBLoggednInEvent -= LoginCallback;
        GameManager.OnGotFacebookID -= OnGotFacebookID;

        EnemySpawnManager.OnNewMinionAddedToList -= OnNewMinionAddedToList;
        EnemySpawnManager.OnNewWave -= OnNewWave;
        EnemySpawnManager.OnSwitchMode -= OnSpawnModeSwitched;
    }

    /// <summary>
    /// Recomputes the bar geometry from the screen and button sizes instead of reading expBarRect.
    /// middleBarPercent runs from 0 to 100: the middle piece grows with it, and the right cap is
    /// placed at its end. Example: an expWidth of 600 gives an inner width of 420, a height of
    /// about 45.4, caps about 25.9 wide and a middle of about 368.1, so 50 draws about 184.
    /// </summary>
    private void UpdateEXPInnerRects(float middleBarPercent) {
        float expWidth = Screen.width - statusButtonRect.width - researchButtonRect.width;
        float expHeight = Screen.height * 0.1f;
        float expX = (Screen.width - expWidth) / 2;
        float expY = Screen.height - expHeight;

        float innerBarTotalWidth = expWidth * 0.7f;
        float innerBarHeight = innerBarTotalWidth * 8f / 74f;
        float innerBarEdgeWidth = innerBarHeight * 8f / 14f;
        expInnerLeftRect = new Rect(expX + expWidth * 0.25f, expY, innerBarEdgeWidth, innerBarHeight);
        float innerBarMidRectWidth = innerBarTotalWidth - 2f * innerBarEdgeWidth;
        expInnerMiddleRect = new Rect(expInnerLeftRect.x + expInnerLeftRect.width, expY,
                                      innerBarMidRectWidth * middleBarPercent / 100f, innerBarHeight);
        expInnerRightRect = new Rect(expInnerMiddleRect.x + expInnerMiddleRect.width, expY, innerBarEdgeWidth, innerBarHeight);
    }

    /// <summary>
    /// Keeps each icon's x from InitRects and moves the row above whichever is showing, the status
    /// window or the status button. Call it after isShowingStatusWindow changes.
    /// </summary>
    private void UpdateSkillRects() {
        float imageSize = statusWindowRect.width / 4;
        float xSpacing = statusWindowRect.width / 8;
        float yPos = 0;
        if (isShowingStatusWindow) {
            yPos = statusWindowRect.y - imageSize - xSpacing;
        } else {
            yPos = statusButtonRect.y - imageSize - xSpacing;
        }

        skillImageRects[0] = new Rect(skillImageRects[0].x, yPos, imageSize, imageSize);
        skillImageRects[1] = new Rect(skillImageRects[1].x, yPos, imageSize, imageSize);
        skillImageRects[2] = new Rect(skillImageRects[2].x, yPos, imageSize, imageSize);
        for (int i = 0; i < 3; i++) {
            skillLevelRects[i] = new Rect(skillImageRects[i].x + skillImageRects[i].width, skillImageRects[i].y,
                                          skillImageRects[0].width / 2f, skillImageRects[0].width / 2f);
            skillLevelRects[i].x -= skillLevelRects[i].width * 0.2f;
            skillLevelRects[i].y -= skillLevelRects[i].width * 0.2f;
        }
    }

    private IEnumerator InitTextures() {
        yield break;
    }

    /// <summary>
    /// Fills slots 1 to 15 so unitInfos can be indexed directly by unit number, as
    /// DrawNewEnemyWindow and DrawSkillBar do.
    /// </summary>
    private void InitUnitInfos() {
        unitInfos = new CharacterInfo[16];
        for (int i = 1; i <= 15; i++) {
            unitInfos[i] = UnitDatabase.GetCharacterDataByNumber(i);
        }
    }

    /// <summary>
    /// Advances every timer and animation value that OnGUI later reads in the same frame.
    /// </summary>
    private void Update() {
        _deltaTime = Time.deltaTime;

        // add delta time counting on pausing
        if (isPaused) {
            // Time.deltaTime scales with Time.timeScale, which PauseGame sets to 0. Paused frames
            // therefore use wall-clock time, which keeps the level-up, page slide, new-enemy
            // timeout and loot animations moving.
            _deltaTime = (float)(DateTime.Now - lastFrameTime).TotalSeconds;
        } else {
            timeSinceLastUnpause += _deltaTime;
            timeSinceLastPickUpHP += _deltaTime;
        }
        // Refreshed every frame, so the first paused frame measures only its own length.
        lastFrameTime = System.DateTime.Now;

        if (isShowingLevelUpProcess) {
            // The close countdown runs only after OnLevelUpEffectProcesssing sets it, once the
            // last stat is reached. When it expires the window closes and the wave panel slides
            // back in.
            timeSinceLastChangeIndex += _deltaTime;

            bool isStopLevelUp = false;

            if (stopLevelUpProcessCountdown > 0) {
                stopLevelUpProcessCountdown -= _deltaTime;
                if (stopLevelUpProcessCountdown <= 0) {
                    isStopLevelUp = true;
                    unitInWaveShowTarget = 1f;
                }
            }

            if (isStopLevelUp) {
                StopLevelUpProcess();
            } else {
                OnLevelUpEffectProcesssing();
            }
        }

        // While the research window is open, a held touch drags the page, a finished drag slides
        // back, and the static flag tracks whether the page is at rest.
        if (isShowingTechTreeWindow) {
            if (!isResearchRectReverting) {
                CheckSlideResearchPage();
            } else {
                RevertingResearchRect(_deltaTime);
            }

            // Highlights need the page at rest, so they stop when it starts moving and start again
            // when it settles.
            if (isTechPageStatic && researchInnerCurrentRect != researchInnerFinalRect) {
                isTechPageStatic = false;
                UpdateLearnableVisual();
            } else if (!isTechPageStatic && researchInnerCurrentRect == researchInnerFinalRect) {
                isTechPageStatic = true;
                UpdateLearnableVisual();
            }
        }

        // Timer chain for the result screen.
        if (nextEndGameStepCountdown > 0) {
            nextEndGameStepCountdown -= _deltaTime;
            if (nextEndGameStepCountdown <= 0) {
                endGameStep++;
                PerformNewEndgameStep();
            }
        }

        // update counting
        if (endGameStep == 2) {
            // This only runs while the shown value is below the real score, and it may end a frame
            // short of GameModel.Score, which step 3 then shows. When the score is not a new high
            // score it never climbs.
            if (increasingHighScore < GameModel.Score) {
                // Example: an old high score of 100, a score of 200 and 0.4 s left give a percent
                // of 0.6 and a shown value of 160.
                float percent = 1f - nextEndGameStepCountdown;
                increasingHighScore = Mathf.CeilToInt(Mathf.Lerp(GameModel.LastHighScore, GameModel.Score, percent));
                // This gives a minimum visible climb of ceil(percent * 10) above the old high
                // score, so small gains still count up, but never past the score. Example: percent
                // 0.25 gives at least LastHighScore + 3.
                if (increasingHighScore < GameModel.LastHighScore + Mathf.CeilToInt(percent * 10)) {
                    increasingHighScore = Mathf.Min(GameModel.LastHighScore + Mathf.CeilToInt(percent * 10), GameModel.Score);
                }
            }
        }

        // Rises at 10 units per scaled second, so it stops while paused. If the target drops below
        // it, it snaps down at once. Example: going from 20 to a target of 30 takes one second.
        if (aiTempTechCountdown < GameModel.AILearnNewTechCountdown) {
            aiTempTechCountdown += 10f * Time.deltaTime;
        } else {
            aiTempTechCountdown = GameModel.AILearnNewTechCountdown;
        }

        // Recounted every frame from the current wave's unit numbers.
        minionbyNumberCount = GameModel.CountUnitByNumber(allMinionsNumberInWave, 1);

        // animation for unit wave panel
        if (unitInWaveShowTarget <= 1) {
            if (unitInWaveShowProgress < unitInWaveShowTarget) {
                unitInWaveShowProgress += _deltaTime;
                if (unitInWaveShowProgress > unitInWaveShowTarget) {
                    unitInWaveShowProgress = unitInWaveShowTarget;
                }
            } else if (unitInWaveShowProgress > unitInWaveShowTarget) {
                unitInWaveShowProgress -= 5 * _deltaTime;
                if (unitInWaveShowProgress < unitInWaveShowTarget) {
                    unitInWaveShowProgress = unitInWaveShowTarget;
                }
            }
        }

        // Progress 0 puts the panel at the right screen edge and 1 at its place; 0.5 puts it
        // halfway.
        currentUnitInwavePanelRect.x = Mathf.Lerp(Screen.width, unitInWavePanelRect.x, unitInWaveShowProgress);

        // Counted down with the wall-clock delta, so the 15 s timeout still runs while the
        // new-enemy window has the game paused.
        if (stopShowingNewEnemy > 0) {
            stopShowingNewEnemy -= _deltaTime;
        }

        // animation when endgame
        if (GameModel.CurrentPhase == TurnPhaseEnum.ENDGAME && endGameStep == 4) {
            switch (currentShowingLoopStep) {
                case 0: // start to show
                    startShowingLootCountdown -= _deltaTime;
                    if (startShowingLootCountdown <= 0) {
                        currentShowingLoopStep++;
                    }
                    break;
                case 1: // wait for user to press 'back' button
                    timeSinceLootStartStandStill += _deltaTime;
                    break;
                case 2: // stop showing
                    stopShowingLootCountDown -= _deltaTime;
                    if (stopShowingLootCountDown <= 0) {
                        // go to next loot
                        ShowNextLoot();
                    }
                    break;
            }
        }

        // Shown on the first unpaused frame after the unlock. The dialog's close action opens the
        // tutorial, and the tutorial's callback clears isPausedLogically.
        if (!IsPaused) {
            if (isTryingToShowWeaponSwitchTut) {
                isTryingToShowWeaponSwitchTut = false;
                // pause game
                isPausedLogically = true;
                // show the starting tutorial
                GameManager.ShowClosableDialog("Congratulation! Your robot can now switch ammo type. Splash ammo also inflict damage to nearby enemies when it hit the victim" +
                    " but has " + 2f + "x recharge time and only 75% Normal damage. You could always switch between NORMAL and SPLASH ammo from now on.", 9999, "GREAT", DialogPosEnum.CENTER,
                                              ShowWeaponSwitchTutorial);
            }
        }
    }

    /// <summary>
    /// While a touch is held and the swipe's x offset exceeds 5 pixels, the page is moved from its
    /// rest position by that offset. The neighbours are kept one screen width to either side.
    /// </summary>
    private void CheckSlideResearchPage() {
        if (CursorHandler.IsHolding) {
            if (Mathf.Abs(CursorHandler.CurrentSwipeVector.x) > 5) {
                researchInnerCurrentRect = researchInnerFinalRect;
                researchInnerCurrentRect.x -= CursorHandler.CurrentSwipeVector.x;
                researchInnerCurrentLeftRect.x = researchInnerCurrentRect.x - Screen.width;
                researchInnerCurrentRightRect.x = researchInnerCurrentRect.x + Screen.width;
            }
        }
    }

    /// <summary>
    /// Slides the page back to rest. Speed drops by 1000 per second from its start value to a floor
    /// of 600. When the next step would pass the target, the page snaps there and the revert ends.
    /// Example: at speed 1500 with a 0.02 s frame, the speed becomes 1480 and the page moves 29.6
    /// pixels toward rest.
    /// </summary>
    private void RevertingResearchRect(float _deltaTime) {
        researchRectRevertCurrentSpeed += researchRectRevertAccel * _deltaTime;
        if (researchRectRevertCurrentSpeed < researchRectRevertMinSpeed) {
            researchRectRevertCurrentSpeed = researchRectRevertMinSpeed;
        }

        float deviation = researchInnerFinalRect.x - researchInnerCurrentRect.x;
        float dragDist = Mathf.Sign(deviation) * researchRectRevertCurrentSpeed * _deltaTime;

        if (Mathf.Abs(dragDist) > Mathf.Abs(deviation)) {
            researchInnerCurrentRect = researchInnerFinalRect;
            isResearchRectReverting = false;
        } else {
            researchInnerCurrentRect.x += dragDist;
            researchInnerCurrentLeftRect.x = researchInnerCurrentRect.x - Screen.width;
            researchInnerCurrentRightRect.x = researchInnerCurrentRect.x + Screen.width;
        }
    }

    /// <summary>
    /// A drag beyond 5% of the screen width turns the page toward that side, unless it is already
    /// the first or last page, where the page slides back; a shorter drag also slides back. A page
    /// switch made since the last release, by swipe or arrow, skips this handling once and the flag
    /// is then cleared.
    /// </summary>
    private void OnCursorRelease(Vector2 cursorPoint) {
        if (!isSwitchingResearchPage) {
            if (Mathf.Abs(researchInnerCurrentRect.x - researchInnerFinalRect.x) > Screen.width * 0.05f) {
                // The page was dragged right of rest, which reveals the previous page.
                if (researchInnerCurrentRect.x > researchInnerFinalRect.x) {
                    if (researchPageIndex == 0) {
                        isResearchRectReverting = true;
                        researchRectRevertCurrentSpeed = researchRectRevertMaxSpeed;
                    } else {
                        SwitchResearchPage(true);
                    }
                } else if (researchInnerCurrentRect.x < researchInnerFinalRect.x) {
                    if (researchPageIndex == totalResearchPage - 1) {
                        isResearchRectReverting = true;
                        researchRectRevertCurrentSpeed = researchRectRevertMaxSpeed;
                    } else {
                        SwitchResearchPage(false);
                    }
                }
            } else {
                isResearchRectReverting = true;
                researchRectRevertCurrentSpeed = researchRectRevertMaxSpeed;
            }
        }
        isSwitchingResearchPage = false;
    }

    /// <summary>
    /// Clears the research notice and refreshes the tech and status text. When asked to, it grows
    /// the status window upward by 20% of its width, keeping its bottom edge in place. Example: a
    /// 200-wide window moves up 40 and grows 40 taller.
    /// </summary>
    public static void OnLearnedNewTech(bool shouldExtendStatusWindow) {
        staticScript.isShowingResearchNotice = false;
        if (shouldExtendStatusWindow) {
            staticScript.statusWindowRect.y -= staticScript.statusWindowRect.width * 0.2f;
            staticScript.statusWindowRect.height += staticScript.statusWindowRect.width * 0.2f;
            staticScript.statusInnerRect.height += staticScript.statusWindowRect.width * 0.2f;
        }
        UpdateTechWindowDescriptions();
        UpdateUnitStatusString(GameModel.CurrentUnit);
    }

    /// <summary>
    /// Rebuilds each tech's prefix in priority order: HasTechLearned with 0 gives Discovered, then
    /// with 1 gives Lost, then a restriction for the current unit gives Unknown, and otherwise the
    /// point cost is shown. CurrentUnit must be set.
    /// </summary>
    private static void UpdateTechWindowDescriptions() {
        for (int i = 1; i <= 9; i++) {
            TechEnum tech = (TechEnum)i;

            if (GameModel.HasTechLearned(tech, 0)) {
                staticScript.detailedTechDescriptions[i] = "<b><color='green'>Discovered.</color></b> " + staticScript.techDescriptions[i];
            } else if (GameModel.HasTechLearned(tech, 1)) {
                staticScript.detailedTechDescriptions[i] = "<b><color='red'>Lost.</color></b> " + staticScript.techDescriptions[i];
            } else if (GameModel.IsTechRestricted(tech, CurrentUnit.characterNumber)) {
                staticScript.detailedTechDescriptions[i] = "<b><color='gray'>Unknown.</color></b> " + staticScript.techDescriptions[i];
            } else {
                staticScript.detailedTechDescriptions[i] = "<b>" + GameModel.RequireResearchPoint + " points required.</b> " + staticScript.techDescriptions[i];
            }
        }
    }

    /// <summary>
    /// Offsets the page by one screen width so the incoming page starts where its neighbour was
    /// being drawn, then the revert slides it to rest. Example: released at x 200 while heading
    /// back, the page jumps to 200 - Screen.width and the index drops by one. Old highlights are
    /// stopped before the index changes, because they are keyed by tech.
    /// </summary>
    private void SwitchResearchPage(bool isPrev) {
        isSwitchingResearchPage = true;
        isResearchRectReverting = true;
        researchRectRevertCurrentSpeed = researchRectRevertMaxSpeed;
        if (isPrev) {
            StopSkillHighlightOldPage();
            researchInnerCurrentRect.x += researchInnerLeftRect.x - researchInnerFinalRect.x;
            researchPageIndex--;
            UpdateLearnableVisual();
        } else {
            StopSkillHighlightOldPage();
            researchInnerCurrentRect.x += researchInnerRightRect.x - researchInnerFinalRect.x;
            researchPageIndex++;
            UpdateLearnableVisual();
        }
    }

    /// <summary>
    /// Walks the techs of the current page. Each tech whose research is possible is highlighted
    /// while the window is open and the page is at rest; every other tech on the page is stopped.
    /// Page 0 covers ids 0 to 4 and page 1 covers ids 5 to 8. The id doubles as the tech index, and
    /// the 5 used for rect lookup must equal researchLineRects.Length.
    /// </summary>
    private void UpdateLearnableVisual() { // Start playing if disaplying tech window, else Stop
        for (int i = researchPageIndex * researchLineRects.Length; i < Mathf.Min(researchPageIndex * researchLineRects.Length + researchLineRects.Length,
                                                                                                           9); i++) {
            TechEnum tech = (TechEnum)(i + 1);
            if (isShowingTechTreeWindow && GameModel.CanResearchNewTech(tech) && researchInnerCurrentRect == researchInnerFinalRect) {
                AnimatedAtlasManager.PlayAnimatedImage(researchIconWorldRects[i - researchPageIndex * 5],
                                                       GIFTNAMEENUM.SkillHighlight, i, 0.1f);
            } else {
                AnimatedAtlasManager.StopPlaying(i);
            }
        }
    }

    // Clean all the highlightted researchable techs
    private void StopSkillHighlightOldPage() {
        // Uses the same page range as UpdateLearnableVisual, with five rows per page.
        for (int i = researchPageIndex * 5; i < Mathf.Min(researchPageIndex * 5 + 5, 9); i++) {
            TechEnum tech = (TechEnum)(i + 1);
            if (isShowingTechTreeWindow && GameModel.CanResearchNewTech(tech)) {
                AnimatedAtlasManager.StopPlaying(i);
            }
        }
    }

    /// <summary>
    /// Spawns a head status effect at pos and starts it with the given message.
    /// </summary>
    public static void ShowStatus(NoticeType noticeType, Vector3 pos, string message) {
        GameObject txEffectGO = EffectManager.ShowEffect(GraphicalEffect.HeadStatus, pos, 5);
        txEffectGO.transform.position = pos;
        txEffectGO.SetActive(true);
        // The effect's own component carries the text and starts the display.
        HeadStatus txEffect = txEffectGO.GetComponent<HeadStatus>();
        txEffect.text = message;
        txEffect.noticeType = NoticeType.STATUS;
        txEffect.BeginShow();
    }

    /// <summary>
    /// Rebuilds the status text: name, level, health and attack always, then one line for each stat
    /// whose tech is learned. characterNumber indexes Common.characterNames.
    /// </summary>
    public static void UpdateUnitStatusString(CharacterScript currentUnit) {
        // update world space value
        staticScript.statusString = Common.characterNames[currentUnit.characterNumber] + "\n";
        staticScript.statusString += "Level: " + currentUnit.Level + "\n";
        staticScript.statusString += "Health: " + currentUnit.CurrentHealth + "/" + currentUnit.FinalMaxHP + "\n";
        staticScript.statusString += "Attack Damage: " + currentUnit.FinalAttackDamage + "\n";
        if (GameModel.HasTechLearned(TechEnum.RANGE, 0))
            staticScript.statusString += "Range: " + currentUnit.FinalRange + "\n";
        if (GameModel.HasTechLearned(TechEnum.ATTACKSPEED, 0))
            staticScript.statusString += "Attack Speed: " + currentUnit.FinalSpeed + "\n";
        if (GameModel.HasTechLearned(TechEnum.MOVEMENT, 0))
            staticScript.statusString += "Move Speed: " + currentUnit.FinalMovement + "\n";
        if (GameModel.HasTechLearned(TechEnum.REGEN, 0))
            staticScript.statusString += "HP Regenerate: " + currentUnit.FinalHealthRegen + "\n";
        if (GameModel.HasTechLearned(TechEnum.LIFESTEAL, 0))
            staticScript.statusString += "LifeSteal: " + currentUnit.FinalLifeSteal + "\n";
        if (GameModel.HasTechLearned(TechEnum.ARMOR, 0))
            staticScript.statusString += "Armor: " + currentUnit.FinalArmor + "\n";
        if (GameModel.HasTechLearned(TechEnum.PARALYZE, 0))
            staticScript.statusString += "Paralyze: " + currentUnit.FinalBash + "\n";
        if (GameModel.HasTechLearned(TechEnum.KNOCKBACK, 0))
            staticScript.statusString += "Knockback: " + currentUnit.FinalKnockBack + "\n";
    }

    /// <summary>
    /// Takes a percentage from 0 to 100 and resizes the middle piece of the bar.
    /// </summary>
    public static void OnUnitGainEXP(float expPercent) {
        staticScript.UpdateEXPInnerRects(expPercent);
    }
     
    /// <summary>
    /// Sends a particle effect from the dead unit toward the camera and shows a delayed research
    /// point message.
    /// </summary>
    public static void OnUnitDie(CharacterObject characterObj) {
        GameObject txEffectGO = EffectManager.ShowEffect(GraphicalEffect.ResearchParticle, characterObj.myTransform.position, 5);
        LifeStealFx txEffect = txEffectGO.GetComponent<LifeStealFx>();
        txEffect.target = CameraControl.currentCamera.transform;
        txEffect.Init();
        GameManager.ShowDelayedDialog("+1 Research Point", 2f, 1f, DialogPosEnum.RIGHTBOTTOM);
    }

    /// <summary>
    /// Starts the result sequence. Two looping highlights are started and their ids recorded for
    /// later stopping, and a one-second timer leads to step 1.
    /// </summary>
    public static void OnGameEnd() {
        // Reruns the highlight check for the current research page before the result screen takes
        // over.
        staticScript.UpdateLearnableVisual();

        // start highlight score underline and score rotator
        AnimatedAtlasManager.PlayAnimatedImage(staticScript.scoreUnderlineRect, GIFTNAMEENUM.ScoreUnderline, 37, 0.05f);
        AnimatedAtlasManager.PlayAnimatedImage(staticScript.scoreRotatorRect, GIFTNAMEENUM.ScoreRoundAnimation, 67, 1f / 60f);
        staticScript.playingGiftListAtEndGame.Add(37);
        staticScript.playingGiftListAtEndGame.Add(67);

        // stop background music
        SoundManager.StopLoopingClip(SoundClipEnum.space_walk.ToString(), 1f);

        // perform next step in 1 sec
        staticScript.nextEndGameStepCountdown = 1f;

        // set default value for increasing high score
        staticScript.increasingHighScore = GameModel.LastHighScore;

        //back sleep mode
        Screen.sleepTimeout = -2;
    }

    /// <summary>
    /// Runs once each time the timer advances endGameStep. A new high score gets a 2 s effect and a
    /// 1 s count; otherwise each step waits only 0.1 s.
    /// </summary>
    private void PerformNewEndgameStep() {
        switch (endGameStep) {
            case 1: // start playing dramatic bgm
                SoundManager.PlayClipLoop(SoundClipEnum.ReadyfortheFight, 0f, SoundClipEnum.ReadyfortheFight.ToString());
                // check if player score new high score, if so, display effects
                if (GameModel.Score > GameModel.LastHighScore) {
                    // Its id is recorded with the others so NEXT and BackToMainMenu stop it.
                    AnimatedAtlasManager.PlayAnimatedImageRotate(highScoreReachedRect, GIFTNAMEENUM.HighScoreReachedEffect,
                                                         154, 1f / 30f, 0, false);
                    playingGiftListAtEndGame.Add(154);
                    // skip to next step
                    staticScript.nextEndGameStepCountdown = 2;
                } else {
                    staticScript.nextEndGameStepCountdown = 0.1f;
                }
                break;
            case 2: // counting number of score
                if (GameModel.Score > GameModel.LastHighScore) {
                    staticScript.nextEndGameStepCountdown = 1f;
                } else {
                    staticScript.nextEndGameStepCountdown = 0.1f;
                }
                break;
            case 3: // do nothing, wait for player's actions
                // The counting in Update stops a frame short of the new high score; the shown value ends on it.
                increasingHighScore = Mathf.Max(GameModel.LastHighScore, GameModel.Score);
                break;
            default: // 4 // animating looting process
                // not call here, call directly from Update()
                break;
        }
    }

    /// <summary>
    /// Takes a point whose y is measured up from the bottom of the screen, flips it into GUI
    /// coordinates and tests it against the bottom bar. Example: on a 640-high screen, y 50 becomes
    /// 590, which is inside the bar starting at 544.
    /// </summary>
    public static bool IsInGUIArea(Vector2 point) {
        Vector2 posIngame = new Vector2(point.x, Screen.height - point.y);

        return staticScript.bottomPadRect.Contains(posIngame);
    }

    /// <summary>
    /// Draws nothing until loading ends and a unit exists. At game end the result screen replaces
    /// the HUD. The pause menu and the new-enemy window draw only while paused, and the top buttons
    /// only while not paused.
    /// </summary>
    void OnGUI() {
        if (isFinishedLoading && CurrentUnit != null) {
            if (GameModel.CurrentPhase == TurnPhaseEnum.ENDGAME) {
                DrawResultWindow();
            } else {
                // The HUD bar hides behind the new-enemy window.
                if (!isShowingNewEnemy) {
                    GUI.Box(bottomPadRect, string.Empty);
                    DrawEXPBar();
                    DrawSimpleInfoCorner();
                    DrawUnitsInWave();
                    DrawHealthPickUp();
                }

                if (isShowingLevelUpProcess) {
                    // The level-up and status windows share id 0, as their branches are exclusive.
                    // The pause and new-enemy windows, drawn over them while paused, use id 1.
                    statChangeWindowRect = GUI.Window(0, statChangeWindowRect, DrawStatsChangeWindow, "LEVEL UP", windowStyle);
                } else {
                    if (isShowingStatusWindow && !IsPaused) {
                        statusWindowRect = GUI.Window(0, statusWindowRect, DrawStatusWindows, "UNIT'S STATUS", windowStyle);
                    }
                    if (isShowingTechTreeWindow) {
                        DrawResearchWindow();
                    }
                }
            }

            if (!IsPaused) {
                GUI.DrawTexture(pauseButtonDisplayRect, pauseTex);
                // Other windows are cleared after pausing, so only the pause menu shows.
                if (GUI.Button(pauseButtonRect, string.Empty, GameManager.Skin.GetStyle("no_bg_button"))) {
                    PauseGame();
                    TurnOffAllPauseWindow();
                    isShowingPauseMenu = true;
                }

                // The bottom buttons and the skill bar hide while any full window is up.
                if (!isShowingTechTreeWindow && !isShowingLevelUpProcess && !isShowingNewEnemy) {
                    DrawButtons();
                    if (CurrentUnit != null) {
                        DrawSkillBar();
                    }
                }

                GUI.DrawTexture(cameraDisplayRect, cameraButtonTex);
                if (GUI.Button(cameraButtonRect, string.Empty, GameManager.Skin.GetStyle("no_bg_button"))) {
                    CameraControl.currentCamera.RotateCamera();
                }
            } else if (isShowingPauseMenu) {
                pauseWindowRect = GUI.Window(1, pauseWindowRect, DrawOptionWindow, "OPTIONS", windowStyle);
            } else if (isShowingNewEnemy) {
                newEnemyWindowRect = GUI.Window(1, newEnemyWindowRect, DrawNewEnemyWindow, string.Empty, windowStyle);
                // Closes on the button, when the 15 s timer runs out, or at once under auto-play.
                // The wave panel then slides back in.
                if (GUI.Button(newEnemyContinueButtonRect, "CONTINUE", buttonStyle) || stopShowingNewEnemy < 0 || GameManager.IsAutoPlay) {
                    unitInWaveShowTarget = 1f;
                    TurnOffAllPauseWindow();
                    UnpauseGame();
                }
            }
        }
    }

    /// <summary>
    /// Draws the buttons in the bottom bar, plus the research notice over the research button.
    /// </summary>
    private void DrawButtons() {
        if (GUI.Button(statusButtonRect, "STATUS", buttonStyle)) {
            // Toggling moves the skill icons between their two heights.
            isShowingStatusWindow = !isShowingStatusWindow;
            UpdateSkillRects();
        }

        if (GUI.Button(researchButtonRect, "RESEARCH", buttonStyle)) {
            OpenResearchWindow();
        }

        if (isWeaponSwitchUnlocked) {
            // The button text and the unit's splash mode change together.
            if (GUI.Button(attackModeButtonRect, attackModeString, switchButtonStyle)) {
                if (!GameModel.CurrentUnit.IsSplashDamage) {
                    attackModeString = "SPLASH";
                    GameModel.CurrentUnit.ActiveSplashAttack(true);
                } else {
                    attackModeString = "NORMAL";
                    GameModel.CurrentUnit.ActiveSplashAttack(false);
                }
            }
        }

        // The small notice shows while research is possible. IEOnCanResearchNewTech flashes the
        // medium and large copies over it.
        if (isShowingResearchNotice) {
            GUI.DrawTexture(researchNoticeRect, researchNoticeText);
            if (isShowingResearchNoticeMedium) {
                GUI.DrawTexture(researchNoticeMediumRect, researchNoticeText);
            }
            if (isShowingResearchNoticeLarge) {
                GUI.DrawTexture(researchNoticeLargeRect, researchNoticeText);
            }
        }
    }

    /// <summary>
    /// Opens the research window over a paused game and hides dialogs. The status window closes, so
    /// the skill icons move back down, and highlights start for the current page.
    /// </summary>
    private void OpenResearchWindow() {
        TurnOffAllPauseWindow();
        GameManager.IsHideDialog = true;
        isShowingTechTreeWindow = true;
        isShowingStatusWindow = false;
        // stop spawning enemies
        PauseGame();
        UpdateSkillRects();
        UpdateLearnableVisual();
    }

    /// <summary>
    /// Draws inside the sliding panel's group. A unit with no live count shows x0.
    /// </summary>
    private void DrawUnitsInWave() {
        GUI.BeginGroup(currentUnitInwavePanelRect);
        for (int i = 0; i < allMinionsNumberInWave.Count; i++) {
            // 5 avatar slots exist, one for each unit number a wave lists.
            GUI.DrawTextureWithTexCoords(unitInWaveAvatarRect[i], GameManager.CharacterAvatarAtlas, unitInWaveTexCoords[i]);
            int key = allMinionsNumberInWave[i];
            int val = 0;
            if (minionbyNumberCount.ContainsKey(key))
                val = minionbyNumberCount[key];
            GUI.Label(unitInWaveCountRect[i], "x" + val, unitCountStyle);
        }
        GUI.EndGroup();
    }

    private void DrawStatusWindows(int windowID) {
        GUI.Label(statusInnerRect, statusString, labelStyle);
    }

    /// <summary>
    /// Blank lines draw as empty boxes. Only the first UnlockedStats change values are drawn, and
    /// the one being highlighted uses the pop style.
    /// </summary>
    private void DrawStatsChangeWindow(int windowID) {
        for (int i = 0; i < statChangeLineRects.Length; i ++) {
            if (!string.IsNullOrEmpty(listStats[i])) {
                GUI.Label(statChangeLineRects[i], listStats[i], statChangeStyle);
            } else {
                GUI.Box(statChangeLineRects[i], string.Empty, statChangeStyle);
            }
        }

        for (int i = 0; i < GameModel.CurrentUnit.UnlockedStats; i ++) {
            if (i == changingStatIndex) {
                GUI.Label(statChangeCurrentPlusesRects[i], changedStats[i], statChangePlusStyle);
            } else {
                GUI.Label(statChangeCurrentPlusesRects[i], changedStats[i], statChangeStyle);
            }
        }
    }

    /// <summary>
    /// Draws the current page and, while it is dragged, the neighbour on the side being revealed.
    /// CLOSE sits where the research button was; it unpauses the game and stops the highlights.
    /// </summary>
    private void DrawResearchWindow() {
        GUI.DrawTexture(researchWindowRect, researchBGText);
        DrawResearchPage(researchPageIndex, researchInnerCurrentRect);
        if (researchInnerCurrentRect.x - researchInnerFinalRect.x > 5 && researchPageIndex > 0) {
            DrawResearchPage(researchPageIndex - 1, researchInnerCurrentLeftRect);
        }
        if (researchInnerCurrentRect.x - researchInnerFinalRect.x < 5 && researchPageIndex < totalResearchPage - 1) {
            DrawResearchPage(researchPageIndex + 1, researchInnerCurrentRightRect);
        }

        GUI.Label(researchTitleRect, "RESEARCH (Points " + GameModel.ResearchPoint + ")", researchWindowTitleStyle);

        if (GUI.Button(researchButtonRect, "CLOSE", buttonStyle)) {
            GameManager.IsHideDialog = false;
            isShowingTechTreeWindow = false;
            if (!isShowingTechTreeWindow) {
                UnpauseGame();
            }
            UpdateLearnableVisual();
        }
    }

    /// <summary>
    /// Button rects are relative to the window.
    /// </summary>
    private void DrawOptionWindow(int windowID) {
        string muteString = "MUTE";
        if (SoundManager.IsMuted) {
            muteString = "UNMUTE";
        }
        if (GUI.Button(muteButtonRect, muteString, GameManager.Skin.button)) {
            SoundManager.IsMuted = !SoundManager.IsMuted;
        }

        if (GUI.Button(continueButtonRect, "CONTINUE", GameManager.Skin.button)) {
            TurnOffAllPauseWindow();
            UnpauseGame();
        }
        if (GUI.Button(quitButtonRect, "QUIT GAME", GameManager.Skin.button)) {
            LogManager.LogEvent("Quit Game");
            BackToMainMenu();
        }
    }

    /// <summary>
    /// Builds the header from the minion's tech prefix and name, then the avatar, a scrolling
    /// description and one label per supported tech.
    /// </summary>
    private void DrawNewEnemyWindow(int windowID) {
        string prefixNewMinion = "<color=cyan>" + GameManager.GetMinionPrefixByTech(showingMinion.supportedTechs.ToArray()) + " " +
            Common.characterNames[showingMinion.unitNumber] + "</color>";

        GUILayout.BeginArea(newEnemyHeaderRect);
        GUILayout.Label("new enemy spotted\n" + prefixNewMinion.ToUpperInvariant(), newEnemyHeaderStyle);
        GUILayout.EndArea();

        GUI.DrawTextureWithTexCoords(newEnemyAvatarRect, GameManager.CharacterAvatarAtlas, newEnemyAvatarRectTexCoords);

        Rect shouldBeRect = newEnemyDescriptionRect;
        shouldBeRect.x = 0;
        shouldBeRect.y = 0;
        shouldBeRect.width *= 0.9f;
        // The scroll content is 90% of the view width and as tall as the wrapped text, so long
        // descriptions scroll.
        shouldBeRect.height = labelStyle.CalcHeight(new GUIContent(unitInfos[showingMinion.unitNumber].description), shouldBeRect.width);
        newEnemyDescriptionScrollPos = GUI.BeginScrollView(newEnemyDescriptionRect, newEnemyDescriptionScrollPos, shouldBeRect);
        GUI.Label(shouldBeRect, unitInfos[showingMinion.unitNumber].description, labelStyle);
        GUI.EndScrollView();

        // Fills the attribute grid row by row, three to a row.
        for (int i = 0; i < showingMinion.supportedTechs.Count; i ++) {
            GUI.Label(newEnemyAttributeRects[i], showingMinion.supportedTechs[i].ToString(), attributeLabelStyle);
        }
    }

    /// <summary>
    /// Hides the full windows and shows dialogs again without touching the pause state; callers
    /// pause or unpause separately.
    /// </summary>
    private void TurnOffAllPauseWindow() {
        GameManager.IsHideDialog = false;
        isShowingPauseMenu = false;
        isShowingTechTreeWindow = false;
        isShowingNewEnemy = false;
    }

    /// <summary>
    /// Draws up to five techs inside pageRect, so the same code serves the current page and a
    /// sliding neighbour. Lost or restricted techs draw their icon grey, learned techs get a mark,
    /// and a tech is clickable only when none of these apply and enough points are held.
    /// </summary>
    private void DrawResearchPage(int pageIndex, Rect pageRect) {
        GUI.DrawTexture(pageRect, researchInnerText);
        GUI.BeginGroup(pageRect);

        for (int i = pageIndex * researchLineRects.Length; i < Mathf.Min(pageIndex * researchLineRects.Length + researchLineRects.Length, 9); i++) {
            TechEnum tech = (TechEnum)(i + 1);

            bool hasLost = GameModel.HasTechLearned(tech, 1);
            bool hasLearned = GameModel.HasTechLearned(tech, 0);
            bool isRestricted = GameModel.IsTechRestricted(tech, CurrentUnit.characterNumber);

            GUI.BeginGroup(researchLineRects[i - pageIndex * researchLineRects.Length]);
            if (hasLost || isRestricted) {
                GUI.color = Color.gray;
            }

            GUI.DrawTexture(researchIconRect, techIcons[i + 1]);

            GUI.color = Color.white;

            if (hasLearned) {
                GUI.DrawTexture(researchIconRect, learnedMarkTex);
            }

            if (!hasLost && !hasLearned && !isRestricted && GameModel.ResearchPoint >= GameModel.RequireResearchPoint) {
                if (GUI.Button(researchIconRect, string.Empty, GameManager.Skin.GetStyle("no_bg_button"))) {
                    // Highlights are refreshed after learning.
                    GameModel.LearnNewTech(tech, 0);
                    UpdateLearnableVisual();
                }
            }
            GUI.Label(researchTextRect, detailedTechDescriptions[i + 1], labelStyle);
            GUI.EndGroup();
        }

        // highlite switch page button
        if (isTechPageStatic) {
            // The arrow fade repeats every second: alpha is (tenths of the current second - 3) /
            // 3, which is zero at 300 ms and 1 at 600 ms.
            float finalX = (DateTime.Now.Millisecond / 100f) % 10f;
            GUI.color = new Color(1, 1, 1, (finalX-3)/3);
            if (researchPageIndex > 0) {
                for (int i = 0; i < researchPrevPageRects.Length; i++) {
                    GUI.DrawTexture(researchPrevPageRects[i], researchNextArrowTex);
                }
                // The back touch area is one larger invisible button at the left edge, while each
                // forward arrow is its own button.
                if (GUI.Button(new Rect(0, researchPrevPageRects[0].y,
                                                   Screen.width * 0.1f, Screen.height * 0.2f), string.Empty, GameManager.Skin.GetStyle("no_bg_button"))) {
                    SwitchResearchPage(true);
                }
            }

            if (researchPageIndex < totalResearchPage - 1) {
                for (int i = 0; i < researchNextPageRects.Length; i++) {
                    GUI.DrawTexture(researchNextPageRects[i], researchNextArrowTex);
                    if (GUI.Button(researchNextPageRects[i], string.Empty, GameManager.Skin.GetStyle("no_bg_button"))) {
                        SwitchResearchPage(false);
                    }
                }
            }
            GUI.color = Color.white;

        }
        
        GUI.EndGroup();
    }

    /// <summary>
    /// The caps and middle are drawn over the frame, and UpdateEXPInnerRects sets their sizes.
    /// </summary>
    private void DrawEXPBar() {
        GUI.DrawTexture(expLabelRect, expLabelText);
        GUI.DrawTexture(expBarRect, expBarText);
        GUI.DrawTexture(expInnerLeftRect, expInnerLeftText);
        GUI.DrawTexture(expInnerRightRect, expInnerRightText);
        GUI.DrawTexture(expInnerMiddleRect, expInnerMiddleText);
    }

    private void DrawSimpleInfoCorner() {
        GUI.DrawTexture(simpleInfoRects[0], simpleInfoBGText);
        GUI.DrawTexture(simpleInfoRects[1], simpleInfoBGText);
        GUI.DrawTexture(simpleInfoRects[2], simpleInfoBGText);
        GUI.DrawTexture(simpleInfoRects[3], simpleInfoBGText);
        if (GameModel.CurrentUnit != null) { // after turn 1
            GUI.Label(simpleInfoRects[0], " Level " + GameModel.CurrentUnit.Level, simpleInfoStyle);
            GUI.Label(simpleInfoRects[1], " Score " + GameModel.Score, simpleInfoStyle);
            GUI.Label(simpleInfoRects[2], " Research Point " + GameModel.ResearchPoint, simpleInfoStyle);
            GUI.Label(simpleInfoRects[3], " Enemy New Tech Countdown " + Mathf.FloorToInt(aiTempTechCountdown), simpleInfoStyle);
        }
    }

    /// <summary>
    /// The heal button spends the whole stored amount at once and empties it. With nothing stored
    /// it does nothing.
    /// </summary>
    private void DrawHealthPickUp() {
        GUI.DrawTexture(healthPickUpLabelRect, simpleInfoBGText);
        GUI.Label(healthPickUpLabelRect, " Picked Up HP: " + GameModel.HealthPickUpAmount, simpleInfoStyle);
        if (GUI.Button(healthUseButtonRect, "HEAL " + GameModel.HealthPickUpAmount, GameManager.Skin.button)) {
            if (GameModel.HealthPickUpAmount > 0) {
                GameModel.CurrentUnit.Heal(GameModel.HealthPickUpAmount);
                GameModel.HealthPickUpAmount = 0;
            }
        }
    }

    /// <summary>
    /// Draws only skills whose level is above zero. A click toggles the description popup above the
    /// icon, which is 0.4 screen heights tall and 1.618034 times as wide.
    /// </summary>
    private void DrawSkillBar() {
        for (int i = 0; i < 3; i++) {
            if (CurrentUnit.LearnedSkills[i].Level > 0) {
                if (GUI.Button(skillImageRects[i], string.Empty)) {
                    PlayClickSound();
                    float imageSize = Screen.height * 0.4f;
                    popupSkillRect = new Rect(skillImageRects[i].x, skillImageRects[i].y - imageSize,
                                              imageSize * 1.618034f, imageSize);
                    if (PopUpManager.IsShowingPopup()) {
                        PopUpManager.StopPopUp();
                    } else {
                        switch (i) {
                            case 0:
                                PopUpManager.PopUp(popupSkillRect, unitInfos[CurrentUnit.characterNumber].skill1Description, 24);
                                break;
                            case 1:
                                PopUpManager.PopUp(popupSkillRect, unitInfos[CurrentUnit.characterNumber].skill2Description, 24);
                                break;
                            case 2:
                                PopUpManager.PopUp(popupSkillRect, unitInfos[CurrentUnit.characterNumber].skill3Description, 24);
                                break;
                        }
                    }
                }

                // The icon is drawn after the button, so it covers the button's background.
                GUI.DrawTexture(skillImageRects[i], CurrentUnit.LearnableSkillImage[i]);

                Rect levelRect = skillLevelRects[i];
                GUI.Box(levelRect, CurrentUnit.LearnedSkills[i].Level.ToString(), ingameSkin.box);

                if (CurrentUnit.LearnedSkills[i].IsCoolingDown()) {
                    // The cooldown is cut to one decimal, not rounded: 3.47 becomes 34 tenths,
                    // shown as 3.4.
                    GUI.Label(skillImageRects[i], ((int)(CurrentUnit.LearnedSkills[i].CurrentCoolDown * 10) / 10f).ToString(), GameManager.Skin.GetStyle("cooldown"));
                }
            }
        }
    }

    /// <summary>
    /// The panel follows endGameStep. Before step 2 it shows the old high score. Step 3 adds SHARE
    /// and NEXT. Step 4 shows only the loot reveal. Every other step from 2 on shows the counting
    /// high score and the score.
    /// </summary>
    private void DrawResultWindow() {
        GUI.color = new Color(1f, 1f, 1f, 0.5f);
        GUI.Box(researchWindowRect, string.Empty, ingameSkin.box);
        GUI.color = Color.white;

        if (endGameStep < 2) {
            GUI.Label(highScoreValueRect, GameModel.LastHighScore.ToString(), highScoreValueStyle);
        } else {
            if (endGameStep == 3) { // show share and continue button
                if (GUI.Button(shareButtonRect, "SHARE", GameManager.Skin.button)) {
                    // Sharing logs in first when needed, and LoginCallback continues to the post
                    // once login succeeds.
                    if (!FB.IsLoggedIn) {
                        if (GameManager.IsFBInited) {
                            GameManager.LoginFacebook();
                        } else {
                            GameManager.ShowDialog("Can't Connect to Facebook", 2f, DialogPosEnum.CENTER);
                        }
                    } else {
                        OnFBLoggedIn();
                    }
                }

                // NEXT goes to the loot reveal when loot is waiting, stopping the end-game
                // highlights first; otherwise it returns to the menu. Auto-play presses it at
                // once.
                if (GUI.Button(backButtonRect, "NEXT", GameManager.Skin.button) || GameManager.IsAutoPlay) {
                    if (GameModel.CurrentGameLoot.HasLoot()) {
                        nextEndGameStepCountdown = 0.1f;
                        // stop all highlights
                        for (int i = 0; i < playingGiftListAtEndGame.Count; i++) {
                            AnimatedAtlasManager.StopPlaying(playingGiftListAtEndGame[i]);
                        }
                        ShowNextLoot();
                    } else {
                        BackToMainMenu();
                    }
                }
            } else if (endGameStep == 4) { // show looting
                if (currentLootingType != LootType.None) {
                    DrawLootProcess();
                }
            }

            if (endGameStep != 4) {
                // draw High Score Labels
                GUI.Label(highScoreLabelRect, "High Score: ", highScoreLabelStyle);
                GUI.Label(highScoreValueRect, increasingHighScore.ToString(), highScoreValueStyle);

                // draw score label
                GUI.Label(scoreValueRect, GameModel.Score.ToString(), scoreStyle);
                GUI.DrawTexture(scoreLabelRect, scoreLabelText);
            }
        }
    }

    /// <summary>
    /// When the stored level is higher than the session's, raises the session's unlocked difficulty
    /// by one and announces it, returning to the menu when the dialog closes. Otherwise it returns
    /// at once.
    /// </summary>
    private void ShowDifficultyUnlock() {
        if (GameManager.UnlockedDifficultLevel < PlayerData.GetUnlockedDifficultLevel()) {
            GameManager.UnlockedDifficultLevel++;
            GameManager.ShowClosableDialog("You have unlocked " + Common.difficultyName[GameManager.UnlockedDifficultLevel].ToUpper() + " difficulty by passing " + GameModel.Score + " Score",
                                           9999, "BRING IT ON", DialogPosEnum.CENTER, BackToMainMenu);
        } else {
            BackToMainMenu();
        }
    }

    /// <summary>
    /// Asks for the next loot to show. A real one restarts the reveal at phase 0 with 0.5 s to
    /// grow; none moves past step 4 to the difficulty check.
    /// </summary>
    private void ShowNextLoot() {
        currentLootingType = GameModel.CurrentGameLoot.GetCurrentLootToShow();
        if (currentLootingType != LootType.None) {
            startShowingLootCountdown = 0.5f;
            currentShowingLoopStep = 0;
            SoundManager.PlayClipEnum(SoundClipEnum.gain_chip);
        } else {
            endGameStep++;
            ShowDifficultyUnlock();
        }
    }

    /// <summary>
    /// ScaleAroundPivot multiplies GUI.matrix around the image centre, and the inverse scale undoes
    /// it after the draw. Phase 0 grows from 0.05 at 0.5 s left to 1 at zero. Phase 2 grows from 1
    /// to 10 while alpha falls from 1 to 0.
    /// </summary>
    private void DrawLootProcess() {
        switch (currentShowingLoopStep) {
            case 0: // expand the image
                float scaleFactor = 1 - 1.9f * startShowingLootCountdown;
                GUIUtility.ScaleAroundPivot(Vector2.one * scaleFactor, lootImageRect.center);
                GUI.DrawTexture(lootImageRect, GetLootImage(currentLootingType), ScaleMode.ScaleToFit);
                GUIUtility.ScaleAroundPivot(Vector2.one / scaleFactor, lootImageRect.center);
                break;
            case 1: // stands still untill player press 'OK'
                GUI.DrawTexture(lootImageRect, GetLootImage(currentLootingType), ScaleMode.ScaleToFit);
                if (GUI.Button(lootContinueButtonRect, "GREAT", GameManager.Skin.button)) {
                    currentShowingLoopStep++;
                    stopShowingLootCountDown = 0.5f;
                }
                break;
            case 2: // Shrink the image
                scaleFactor = 1 + 9 * (1 - 2 * stopShowingLootCountDown);
                GUIUtility.ScaleAroundPivot(Vector2.one * scaleFactor, lootImageRect.center);
                GUI.color = new Color(1, 1, 1, 2 * stopShowingLootCountDown);
                GUI.DrawTexture(lootImageRect, GetLootImage(currentLootingType), ScaleMode.ScaleToFit);
                GUI.color = Color.white;
                GUIUtility.ScaleAroundPivot(Vector2.one / scaleFactor, lootImageRect.center);
                break;
        }
    }

    private void TryToShowTapForTap() {
        int tapForTapCount = PlayerPrefs.GetInt("tryToShowTapForTapCount");
        if (tapForTapCount >= 1 || tapForTapCount < 0) {
            TapForTap.ShowInterstitial();
            tapForTapCount = 0;
        } else {
            tapForTapCount = Mathf.Max(tapForTapCount + 1, 0);
        }

        PlayerPrefs.SetInt("tryToShowTapForTapCount", tapForTapCount);
    }

    /// <summary>
    /// Restores the time scale and stops the end-game animations before loading the menu scene, so
    /// none of them carries over.
    /// </summary>
    private void BackToMainMenu() {
        Debug.Log("BackToMainMenu");
        if (GameManager.CurrentSceneIndex != 1) { // prevent double-calling on back via back button
            UnpauseGame();
            for (int i = 0; i < playingGiftListAtEndGame.Count; i++) {
                AnimatedAtlasManager.StopPlaying(playingGiftListAtEndGame[i]);
            }
            playingGiftListAtEndGame.Clear();

            LogManager.EndSession();

            GameManager.LoadScene(1); // per set in build setting
            SoundManager.PlayClipLoop(SoundClipEnum.AdvancingtheTroops, 1f, SoundClipEnum.AdvancingtheTroops.ToString(), true);
        }
    }

    private static void PlayClickSound() {
        SoundManager.PlayClipEnum(SoundClipEnum.button_click);
    }

    /// <summary>
    /// Saves the current time scale, freezes scaled time and restarts the since-unpause counter.
    /// </summary>
    public static void PauseGame() {
        PlayClickSound();
        staticScript.isPaused = true;
        timeScaleBeforePause = Time.timeScale;
        Time.timeScale = 0;
        timeSinceLastUnpause = 0;
    }

    /// <summary>
    /// Writes back the scale saved by PauseGame.
    /// </summary>
    public static void UnpauseGame() {
        Time.timeScale = timeScaleBeforePause;
        PlayClickSound();
        staticScript.isPaused = false;
        timeSinceLastUnpause = 0;
    }

    /// <summary>
    /// Starts the level-up display on the shared instance. stats and statsChange are kept and
    /// reordered in place, and statsChange must be at least as long as stats.
    /// </summary>
    public static void ActivateLevelUpEffectProcess(string[] stats, string[] statsChange) {
        staticScript.StartCoroutine(staticScript.IEActivateLevelUpEffectProcess(stats, statsChange));
    }

    /// <summary>
    /// Waits 0.5 s, then moves non-blank rows up over blank ones so the list starts at its first
    /// real line. Example: "", "", "HP" becomes "HP", "", "".
    /// </summary>
    private IEnumerator IEActivateLevelUpEffectProcess(string[] stats, string[] statsChange) {
        yield return new WaitForSeconds(0.5f);
        staticScript.isShowingLevelUpProcess = true;
        timeSinceLastChangeIndex = 0;
        stopLevelUpProcessCountdown = 0;
        changedStats = statsChange;
        listStats = stats;

        //ignore blank first row
        for (int i = 0; i < listStats.Length - 1; i++) {
            while (i >= 0 && string.IsNullOrEmpty(listStats[i]) && !string.IsNullOrEmpty(listStats[i + 1])) {
                listStats[i] = listStats[i + 1];
                listStats[i + 1] = string.Empty;
                changedStats[i] = changedStats[i + 1];
                changedStats[i + 1] = string.Empty;
                // Steps back two. The while test checks that slot again at once, the loop's
                // increment then revisits the slot after it, and i >= 0 ends the backtrack at the
                // start.
                i -= 2;
            }
        }

        changingStatIndex = 0;
        // Plays the sound for the first change, if there is one.
        if (!string.IsNullOrEmpty(changedStats[0]))
            SoundManager.PlayClipEnum(SoundClipEnum.win_smooth_09);
    }

    /// <summary>
    /// Only hides the window; the stat arrays stay as they are.
    /// </summary>
    private static void StopLevelUpProcess() {
        staticScript.isShowingLevelUpProcess = false;
    }

    /// <summary>
    /// Moves the highlight at most one stat per frame, once per changeIndexInterval, skipping blank
    /// changes but never past the last entry. Reaching the last entry starts the 3 s close
    /// countdown. It also shrinks the current change value from a rect twice the line's height,
    /// centred on the line, down to the line's own rect.
    /// </summary>
    private static void OnLevelUpEffectProcesssing() {
        // retract unit in wave panel
        staticScript.unitInWaveShowTarget = 0;

        // Subtracting one interval keeps the leftover time for the next step.
        if (timeSinceLastChangeIndex >= changeIndexInterval && changingStatIndex < changedStats.Length - 1) {
            timeSinceLastChangeIndex -= changeIndexInterval;
            // go to next changing stat
            changingStatIndex++;
            // skip any non-changing stats
            while (changingStatIndex < changedStats.Length - 1 && string.IsNullOrEmpty(changedStats[changingStatIndex])) {
                changingStatIndex ++;
            }
            if (!string.IsNullOrEmpty(changedStats[changingStatIndex])) {
                SoundManager.PlayClipEnum(SoundClipEnum.win_smooth_09);
            }
        }

        if (changingStatIndex == changedStats.Length - 1 && stopLevelUpProcessCountdown <= 0) {
            stopLevelUpProcessCountdown = 3f;
        }

        // Keeps the index inside the eight line rects.
        if (changingStatIndex < staticScript.statChangeLineRects.Length) {
            Rect bigPopRect = new Rect(staticScript.statChangePlusesRects[changingStatIndex]);
            bigPopRect.y -= bigPopRect.height / 2;
            bigPopRect.height += bigPopRect.height;
            // Mathf.Lerp clamps its parameter, so after one interval the rect stays at the line's
            // size.
            staticScript.statChangeCurrentPlusesRects[changingStatIndex] = PopingRect(bigPopRect, staticScript.statChangePlusesRects[changingStatIndex],
                                                                                          timeSinceLastChangeIndex * 100 / changeIndexInterval);
            // The style index counts down from the largest font to the smallest across one
            // interval. Example: 17 styles at t = 0.15 s gives 16 - floor(0.15 * 16 / 0.3) = 8. At
            // t = 0 it is 16; just before 0.3 s it nears 0. A frame longer than the interval (one step
            // a frame) leaves t past 0.3 s, where it stays at 0.
            int plusStyleIndex = Mathf.Max(0, (staticScript.statChangePlusStyles.Length - 1) - Mathf.FloorToInt(timeSinceLastChangeIndex * (staticScript.statChangePlusStyles.Length - 1) / changeIndexInterval));
            staticScript.statChangePlusStyle = staticScript.statChangePlusStyles[plusStyleIndex];
        }
    }

    /// <summary>
    /// Interpolates every edge by percent out of 100. Mathf.Lerp clamps outside 0 to 100.
    /// </summary>
    private static Rect PopingRect(Rect startRect, Rect endRect, float percent) {
        return new Rect(Mathf.Lerp(startRect.x, endRect.x, percent / 100),
                        Mathf.Lerp(startRect.y, endRect.y, percent / 100),
                        Mathf.Lerp(startRect.width, endRect.width, percent / 100),
                        Mathf.Lerp(startRect.height, endRect.height, percent / 100));
    }

    /// <summary>
    /// Reads each Tech node under TechDescription, with Name and Description children, and maps the
    /// name to slot 1 to 9. That slot must match the TechEnum number the drawing code uses. A node
    /// missing either child throws, because the indexer returns null. Setting XmlResolver to null
    /// stops the parser fetching external resources.
    /// </summary>
    private void LoadTechDescriptionFromXML() {
        XmlDocument techsDoc = new XmlDocument();
        techsDoc.XmlResolver = null;
        techsDoc.LoadXml(techDescriptionFile.text);
        XmlNodeList techsNodes = techsDoc.SelectNodes("/TechDescription/Tech");

        foreach (XmlNode techNode in techsNodes) {
            string name = techNode["Name"].InnerText;
            string description = techNode["Description"].InnerText;
            int techIndex = 0;
            switch (name) {
                case "RANGE":
                    techIndex = 1;
                    break;
                case "ATTACKSPEED":
                    techIndex = 2;
                    break;
                case "KNOCKBACK":
                    techIndex = 3;
                    break;
                case "HIGHTJUMP":
                    techIndex = 4;
                    break;
                case "REGEN":
                    techIndex = 5;
                    break;
                case "LIFESTEAL":
                    techIndex = 6;
                    break;
                case "PARALYZE":
                    techIndex = 7;
                    break;
                case "ARMOR":
                    techIndex = 8;
                    break;
                case "MOVEMENT":
                    techIndex = 9;
                    break;
                default:
                    // An unknown name is logged and its text lands in slot 0, which no display
                    // reads.
                    Debug.LogError("Wrong tech name");
                    break;
            }

            techDescriptions[techIndex] = description;
            detailedTechDescriptions[techIndex] = "<b>" + GameModel.RequireResearchPoint + " points required.</b> " + description;
        }
    }

    /// <summary>
    /// Shows the notice until OnLearnedNewTech clears it, and flashes it three times.
    /// </summary>
    public static void OnCanResearchNewTech() {
        // show some effect here
        staticScript.isShowingResearchNotice = true;
        staticScript.StartCoroutine(staticScript.IEOnCanResearchNewTech());
    }

    /// <summary>
    /// Each of the three cycles is 0.1 s plain, 0.1 s medium and 0.1 s large, about 0.9 s in all.
    /// </summary>
    private IEnumerator IEOnCanResearchNewTech() {
        for (int i = 0; i < 3; i++) {
            yield return new WaitForSeconds(0.1f);
            isShowingResearchNoticeMedium = true;
            yield return new WaitForSeconds(0.1f);
            isShowingResearchNoticeMedium = false;

            isShowingResearchNoticeLarge = true;
            yield return new WaitForSeconds(0.1f);
            isShowingResearchNoticeLarge = false;
        }
    }

    /// <summary>
    /// Sets the unit before rebuilding the descriptions, because they check restrictions for it.
    /// </summary>
    public static void OnCurrentUnitDeployed(CharacterScript _currentUnit) {
        CurrentUnit = _currentUnit;
        UpdateTechWindowDescriptions();
    }

    /// <summary>
    /// Continues to sharing when login worked, and otherwise shows an error dialog.
    /// </summary>
    private void LoginCallback(FBResult result) {
        Debug.Log("LoginCallback: " + result.Text);
        var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
        if (FB.IsLoggedIn) {
            OnFBLoggedIn();
        } else {
            GameManager.ShowDialog("Can't Login to Facebook", 2f, DialogPosEnum.CENTER);
        }
    }

    /// <summary>
    /// Posts a feed story with the stored high score and sends the current match score. Both
    /// results are only logged.
    /// </summary>
    private void OnFBLoggedIn() {
        // share link
        Facebook.FacebookDelegate fbd = ShareCallBack;
        FB.Feed(string.Empty, "game.example/survival",
                                   "Try to beat my Ground Breakers Survival Score " + PlayerData.LoadHighScore(),
                                    string.Empty, string.Empty, "http://www.game.example/wp-content/uploads/2014/03/cha010.png",
                                    string.Empty, string.Empty, string.Empty, string.Empty, null, fbd);

        // share score
        var scoreData = new Dictionary<string, string>();
        // The score sent is this match's, not the stored high score used in the story text.
        scoreData["score"] = GameModel.Score.ToString();
        FB.API("/me/scores", Facebook.HttpMethod.POST, delegate (FBResult r) {
            Debug.Log("Score result: " + r.Text);
        }, scoreData);
    }

    private void OnGotFacebookID() {
    }

    private void ShareCallBack(FBResult response) {
        Debug.Log(response.Text);
    }

    /// <summary>
    /// Pauses the game, shows the new enemy with a fresh 15 s timeout and slides the wave panel in.
    /// </summary>
    private void OnNewMinionAddedToList(MinionInfo newMinion) {
        PauseGame();
        TurnOffAllPauseWindow();
        isShowingNewEnemy = true;
        stopShowingNewEnemy = 15;
        showingMinion = newMinion;
        newEnemyAvatarRectTexCoords = GameManager.GetAvatarRectAtlasByNumber(showingMinion.unitNumber);
        unitInWaveShowTarget = 1f;
    }

    /// <summary>
    /// Builds one atlas rect per listed unit and keeps the caller's list itself. DrawUnitsInWave
    /// pairs the two by index.
    /// </summary>
    private void OnNewWave(List<int> unitNumbersInWave) {
        unitInWaveTexCoords = new Rect[unitNumbersInWave.Count];
        for (int i = 0; i < unitNumbersInWave.Count; i++) {
            unitInWaveTexCoords[i] = GameManager.GetAvatarRectAtlasByNumber(unitNumbersInWave[i]);
        }

        allMinionsNumberInWave = unitNumbersInWave;
        unitInWaveShowTarget = 1f;
    }

    /// <summary>
    /// Indexed by the LootType value, so lootImages must follow the enum's order.
    /// </summary>
    private Texture GetLootImage(LootType _lootType) {
        return lootImages[(int)_lootType];
    }

    /// <summary>
    /// The first time grouped spawning happens, unlocks the ammo switch, saves it to player data
    /// and flags the tutorial for Update.
    /// </summary>
    private void OnSpawnModeSwitched(EnemySpawnManager.SpawnModeEnum newMode) {
        switch (newMode) {
            case EnemySpawnManager.SpawnModeEnum.GROUP_KEEP_ANGLE:
                // occurs first time when the player has at least 2 enemies and these enemies have at least the same range and <= hightJump and
                //     these enemies don't have Ranged/Anti-air/Boss tag
                if (!isWeaponSwitchUnlocked) {
                    PlayerData.SetUnlockWeaponSwitch();
                    isWeaponSwitchUnlocked = true;
                    //don't show directly because the game will be paused and player won't know why.
                    isTryingToShowWeaponSwitchTut = true;
                }
                break;
        }
    }

    /// <summary>
    /// Passed as the ammo dialog's close action.
    /// </summary>
    private void ShowWeaponSwitchTutorial() {
        TutorialManager.ShowTutorial(TutorialStep.SwitchWeapon, ClickedSwitchWeaponTutorial);
    }

    private void ClickedSwitchWeaponTutorial() {
        // Closing the tutorial switches to splash ammo, and the button reads SPLASH.
        attackModeString = "SPLASH";
        GameModel.CurrentUnit.ActiveSplashAttack(true);
        UnPauseLogically();
    }

    /// <summary>
    /// Clears only the logical pause; Time.timeScale is left alone.
    /// </summary>
    private void UnPauseLogically() {
        isPausedLogically = false;
    }
}
