/*
 * Turns each frame's platform input into game actions. Update has inputPC (desktop) or inputIOS
 * (iPhone and Android) fill a move vector, a click position, press and release flags, a
 * bomb-release flag and a zoom amount. It then passes the click to the GUI and, during play,
 * places a bomb on a bare release and pans and zooms through CameraController. GUI button releases
 * arrive through the onGuiElementUp delegate registered in Start; the load buttons only set
 * m_loadType, and Update starts the load once SoundManager reports the music mute state as
 * DISABLED. FixedUpdate re-enables the boom button after its bombs explode or its delay ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Only the first instance to run Awake becomes m_Instance; a later one logs a message, leaves
/// m_Instance unchanged and still runs its own Update and FixedUpdate.
/// </summary>
public class InputListener : MonoBehaviour 
{
    // Is particles disabled.
    [HideInInspector]
    public bool m_disabledParticles = false;

    // Is camera movement and resizing enabled.
    [HideInInspector]
    public bool m_cameraMoveEnabled = true;
    /// <summary>
    /// Both flags are set back to true in Awake and are read in Update to gate the zoom and pan
    /// calls on every platform.
    /// </summary>
    [HideInInspector]
    public bool m_cameraSizeEnabled = true;

    // Gui manager.
    private GuiManager m_guiManager = null;

    // Bomb manager.
    private BombManager m_bombManager = null;
    
    // CameraController
    private CameraController m_cameraController = null;

    // State listener
    private StateListener m_stateListener = null;

    // Level system
    public LevelSystem m_levelSystem = null;

    // DestructionSystem
    private DestructionSystem m_destructionSystem = null;

    private float m_distanceTouches = 0.0f;
    /// <summary>
    /// Set when a second finger lands in a two-finger touch, and cleared on a release that goes
    /// through the tap check or when no finger is down; while set, a one-finger release is not
    /// taken as a bomb tap.
    /// </summary>
    private bool m_isSizeCameraTouche = false;
    /// <summary>
    /// True while a one-finger drag pans the camera. It is set once the finger moves past
    /// m_minDistantionBetweenBeginCurr from where it went down, and cleared while two fingers touch
    /// or when no finger is down.
    /// </summary>
    private bool m_isCameraMove = false;

    // Size camera.
    private float m_sizeCamera = 0.0f;
    private Vector3 m_moveCamera = Vector3.zero;
    /// <summary>
    /// Screen position where a single touch began outside drag mode; a release within 150 pixels of
    /// it counts as a tap that places a bomb.
    /// </summary>
    private Vector3 m_cameraBeginPosition;

    // Speed of increasing the volume of the final sound.
    public float m_speedIncreaseVolumeFinalSound = 3.0f;

    /// <summary>
    /// Boom button disabled after a release that armed explosions; while it is null, FixedUpdate
    /// does nothing.
    /// </summary>
    private Button m_buttonBoom = null;

    /// <summary>
    /// Time.time when the boom button was disabled; FixedUpdate adds m_durationDeactivateButtonBoom
    /// to it to find when to re-enable the button.
    /// </summary>
    private float m_timeDeactivateButtonBoom = 0f;
    /// <summary>
    /// 3.25 seconds when regular bombs were armed and 0.4 when only dynamite was; cut to 0.4 once
    /// every tracked bomb has exploded.
    /// </summary>
    private float m_durationDeactivateButtonBoom = 0f;

    // Type of load level.
    public enum LoadType
    {
        /// <summary>
        /// Set by the season-select button; Update then loads the location menu.
        /// </summary>
        SELECT_SEASONS,
        /// <summary>
        /// Set by a restart button. Update does not reset it to NONE after the restart starts, so
        /// getLoadState keeps reporting RESTART.
        /// </summary>
        RESTART,
        /// <summary>
        /// Set by the next-level button; Update then loads the next level.
        /// </summary>
        NEXT_LEVEL,

        // Last load type. 
        NONE
    }

    // Type of load level.
    private LoadType m_loadType = LoadType.NONE;

    // Main manu level.
    public string m_mainMenuLevelName = string.Empty;

    /// <summary>
    /// Regular bombs, not dynamite, that were in PRE_EXPLODE when the boom button was released;
    /// FixedUpdate counts how many of them have exploded or been destroyed.
    /// </summary>
    private List<Bomb> m_bombExplodeList = new List<Bomb>();

    /// <summary>
    /// True when the restart came from the "but_restart" element; Update then waits for PLAY state
    /// before restarting.
    /// </summary>
    private bool m_restartInGame = false;

    private float minTouchDeltaToMoveCamera = 5.0f;
    private float camDeltaSpeed = 0.0024f;
    private float camDeltaSize = 0.25f;

    private float m_test;
    private Touch m_firstTouch;
    private Touch m_secondTouch;
    private Vector2 m_viewportPoint;
    
    /// <summary>
    /// Set by the first instance's Awake; getInstance returns null to any caller that runs before
    /// then.
    /// </summary>
    public static InputListener m_Instance; 

    public static InputListener getInstance()
    {
        return m_Instance;
    }

    private void initSingleton()
    {
        // Unity's object truth test is used, so a destroyed earlier instance counts as absent and
        // is replaced.
        if (!m_Instance)
        {
            m_Instance = this;
        }
        else
        {
            Debug.Log("Error! Create duplicate singleton");
        }
    } 

    /// <summary>
    /// Awake runs before any Start, so m_Instance is in place by the time other components' Start
    /// methods call getInstance.
    /// </summary>
    private void Awake()
    {
        initSingleton();
        m_loadType = LoadType.NONE;
        m_cameraMoveEnabled = true;
        m_cameraSizeEnabled = true;
        m_restartInGame = false;
    }

    private float m_touchTime;
    /// <summary>
    /// Set when two fingers land or move, and cleared only when no finger is down. While it is set,
    /// Update places no bomb, so lifting one finger after a pinch doesn't drop one. It stays false
    /// on desktop.
    /// </summary>
    private bool m_isResized = false;
    private float m_deltaMagnitudeDiff;

    /// <summary>
    /// Where a single touch began; drag mode starts once the finger has moved far enough from this
    /// point.
    /// </summary>
    private Vector2 m_beginZeroTouchPosition;
    private float m_distantionBetweenBeginCurr;
    /// <summary>
    /// Set to 0.015 in Start and compared with the result of Utils.CalculateMoveFinger to decide
    /// when a one-finger touch becomes a drag.
    /// </summary>
    private float m_minDistantionBetweenBeginCurr;

    private float m_distOnX;
    private float m_distOnY;

    private float m_resolutionDiff;
    private float m_moveCoeff;

    private Vector2 m_fingerCurrPosition;
    private Vector2 m_fingerPrevPosition;
    /// <summary>
    /// First touch's position from the previous frame, refreshed at the end of each inputIOS call
    /// with a touch down; drag and pinch amounts are measured from it.
    /// </summary>
    private Vector2 m_fingerOnePrevPosition;
    /// <summary>
    /// Second touch's position from the previous frame, refreshed only while two or more touches
    /// are down.
    /// </summary>
    private Vector2 m_fingerTwoPrevPosition;

    private int m_fingerOneIndex = 0;
    private int m_fingerTwoIndex = 0;

    private void Start()
    {
        // Overrides the field initializers. Of these, inputIOS reads camDeltaSpeed to scale drag
        // panning, camDeltaSize to scale pinch zoom, and m_minDistantionBetweenBeginCurr as the
        // drag threshold.
        minTouchDeltaToMoveCamera = 1.0f;
        camDeltaSpeed = 3.8f;
        camDeltaSize = 4;
        m_minDistantionBetweenBeginCurr = 0.015f;

        Vector2 touchViewPoint = Vector2.zero;
        
        // The point is the camera's full pixel width and height, so ScreenToViewportPoint maps the
        // top-right corner of its view.
        touchViewPoint.x = Camera.main.pixelWidth;
        touchViewPoint.y = Camera.main.pixelHeight;

        m_viewportPoint = Camera.main.ScreenToViewportPoint(touchViewPoint);
        Debug.Log("viewportPoint: " + m_viewportPoint);  
        // Create gui manager.
        m_guiManager = GuiManager.getInstance();
        // Each getInstance result is used here and in Update without a null check, so those
        // objects must be set up before this Start runs.
        m_bombManager = BombManager.getInstance();
        m_cameraController = CameraController.getInstance();
        m_stateListener = StateListener.getInstance();
        m_levelSystem = LevelSystem.getInstance();
        m_destructionSystem = DestructionSystem.getInstance();

        // Plain assignment replaces any handler already held by these delegates, which leaves this
        // component as their only listener.
        m_guiManager.notifyGuiElementDown 
            = new GuiManager.delegateGuiElementDown(onGuiElementDown);
        
        m_guiManager.notifyGuiElementUp
            = new GuiManager.delegateGuiElementUp(onGuiElementUp);   

        m_isSizeCameraTouche = false;
        m_isCameraMove = false;

        // Only the listed platforms get camera tuning; on any other platform the controller keeps
        // its own values, and Update reads no input there either.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                // Pc version.
                m_cameraController.m_upperLimitDefference = 2.0f;
                m_cameraController.m_lowerLimitDefference = 1.5f;
                m_cameraController.m_srcCameraDeltaSpeed = 5.0f;
                m_cameraController.m_cameraDeltaSpeed = 5.0f;
                m_cameraController.m_cameraDeltaSpeedStop = 1.0f;
                m_cameraController.m_cameraMoveSpeedBack = 0.07f;
                m_cameraController.m_smoothCameraMoveDelta = 5.0f; // 300 a second: smoothMove applies it each frame, at 60 a second
                break;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                // Mobile version.
                m_cameraController.m_upperLimitDefference = 1.4f;
                m_cameraController.m_lowerLimitDefference = 0.9f;
                // m_cameraDeltaSpeed starts equal to its base m_srcCameraDeltaSpeed; inputIOS
                // lowers it after a fast flick and then raises it 0.035 per frame until it is back
                // at this base.
                m_cameraController.m_srcCameraDeltaSpeed = 1.0f;
                m_cameraController.m_cameraDeltaSpeed = 1.0f;
                m_cameraController.m_cameraDeltaSpeedStop = 0.15f;
                m_cameraController.m_cameraMoveSpeedBack = 0.03f;
                m_cameraController.m_smoothCameraMoveDelta = 9.0f;
                break; 
        }
    }

    private void Update()
    {        
        // Update gui manager.
        m_guiManager.update();
        m_guiManager.updateFocus();

        // Locals start at zero each frame, so a frame or platform with no input yields no move,
        // zoom or click.
        Vector3 moveCamera = Vector3.zero;

        Vector3 positionClick = Vector3.zero;
        bool clickDown = false;
        bool clickUp = false;
        float sizeCamera = 0;
        bool clickUpForBomb = false;

        // Get input from diffirent platform.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                inputPC(
                    ref moveCamera,
                    ref positionClick,
                    ref clickDown,
                    ref clickUp,
                    ref clickUpForBomb,
                    ref sizeCamera);
                break;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                inputIOS(
                    ref moveCamera,
					ref positionClick,
					ref clickDown,
					ref clickUp,
					ref clickUpForBomb,
                    ref sizeCamera);

                break;
        }

        // The Delete key clears achievements and the current level's high score on any platform
        // and in any state.
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            SaveSystem.getInstance().resetAchievements();
            LevelSystem.getInstance().clearHighScoreCurrentLevel();
        }

        // Clicks go to the GUI only while no scene load is in progress (INACTION).
        if (m_levelSystem.getState() == LevelSystem.State.INACTION)
        {
            m_guiManager.injectClick(
                positionClick,
                clickDown,
                clickUp);
                
            // Bomb placement and camera control run only while the state listener reports play.
            if (m_stateListener.isPlay())
            {
                // A bomb is placed only on a bare release (any mouse release on desktop, a short
                // tap on touch devices) while no pinch is active and the GUI holds neither focus
                // nor down-focus, so releases on buttons don't drop bombs.
                if (!m_isResized && clickUpForBomb)
                {
                    if (!m_guiManager.isFucus() && !m_guiManager.isFucusDown())
                    {
                        BombManager.getInstance().createBomb(positionClick);
                    }
                }

                // Update camere controller.
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        if (m_cameraSizeEnabled)
                        {
                            // Scroll input adds up in m_sizeCamera, and smoothSize receives it by
                            // ref, so it can change what carries over to the next frame.
                            m_sizeCamera = m_sizeCamera + sizeCamera;
							m_cameraController.smoothSize(ref m_sizeCamera, Time.deltaTime);
                        }
                        
                        if( m_cameraMoveEnabled )
                        {
                            m_cameraController.smoothMove(moveCamera, Time.deltaTime);
                        }
                        break;
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                        // On touch devices zoom is not accumulated. Each frame's pinch amount is
                        // scaled by 6.5, and size is called only when the result is non-zero; a
                        // pinch value of 0.01 times camDeltaSize 4 gives 0.04, and 0.04 × 6.5 =
                        // 0.26.
                        if (m_cameraSizeEnabled)
                        {
                            // First look to zero in m_sizeCamera
                            m_sizeCamera = sizeCamera * 6.5f;
                            
                            if (m_sizeCamera != 0)
                            {
                                m_cameraController.size(
                                    m_sizeCamera,
                                    true,
                                    true,
                                    Time.deltaTime);
                            }
                        }

                        if(m_cameraMoveEnabled)
                        {
                            m_cameraController.smoothMove(moveCamera, Time.deltaTime);
                        }
                        break;
                }
            }
        }

        // Check on finish load.
        switch (m_loadType)
        {
        // Each pending load is checked every frame until SoundManager reports the music mute state
        // as DISABLED; only then does it start.
        case LoadType.SELECT_SEASONS:
            if (SoundManager.getInstance().getStateMuteMusic() == SoundManager.StateMuteMusic.DISABLED)
            {
                m_loadType = LoadType.NONE;
                m_levelSystem.loadNotLevel(LevelSystem.State.LOAD_LOCATION_MENU, 6.0f, false);
            }
            break;
        case LoadType.RESTART:
            if (SoundManager.getInstance().getStateMuteMusic() == SoundManager.StateMuteMusic.DISABLED)
            {
                bool enableRestart = true;

                // A restart from the in-game button only proceeds once the state listener is back
                // to PLAY; the menu restart goes ahead in any state.
                if (m_restartInGame && m_stateListener.getState() != StateListener.State.PLAY)
                {
                    enableRestart = false;
                }

                if (enableRestart)
                {
                    m_stateListener.resume(
                        false,
                        true);
                    m_levelSystem.restartLevel();
                    // Disabling the component stops its Update, so the restart or next-level load
                    // is started only once.
                    enabled = false;
                }
            }
            break;
        case LoadType.NEXT_LEVEL:
            if (SoundManager.getInstance().getStateMuteMusic() == SoundManager.StateMuteMusic.DISABLED)
            {
                m_loadType = LoadType.NONE;
                m_stateListener.resume(
                        false,
                        true);
                m_levelSystem.loadNextLevel();
                enabled = false;
            }
            break;
        }
    }

    private void FixedUpdate()
    {
        // Works only while a boom button is stored and its GUI element is still disabled.
        if (m_buttonBoom && !m_buttonBoom.m_guiElement.m_enabled)
        {
            int counter = 0;
            bool isTimeOut = false;

            // A destroyed bomb counts as exploded, because Unity's == null is true for destroyed
            // objects.
            foreach (Bomb item in m_bombExplodeList)
            {
                if (item == null) { counter += 1; continue; }

                if (item.getState() == Bomb.BombState.EXPLODED) counter += 1;
            }

            // The delay is measured from the disable time. With the button disabled at 10.0 s and
            // a duration of 3.25, the button comes back once Time.time passes 13.25.
            if (m_timeDeactivateButtonBoom < Time.time - m_durationDeactivateButtonBoom)
            {
                isTimeOut = true;
            }
            else if (m_bombExplodeList.Count > 0 && counter == m_bombExplodeList.Count)
            {
                m_durationDeactivateButtonBoom = 0.4f;
                m_bombExplodeList.Clear();
            }

            if (isTimeOut)
            {
                m_buttonBoom.enable(true, true);
                // Clearing the reference ends these checks until the next boom release stores a
                // button.
                m_buttonBoom = null;

                m_bombExplodeList.Clear();
            }
        }
    }

    /// <summary>
    /// REturn restart load.
    /// </summary>
    /// <returns></returns>
    public LoadType getLoadState()
    {
        return m_loadType;
    }

    /// <summary>
    /// On gui element down.
    /// </summary>
    /// <param name="element"></param>
    private void onGuiElementDown(GuiElement element)
    {
        // Presses trigger no action; all button handling happens on release in onGuiElementUp.
        switch (element.m_type)
        {
            case GuiElement.ElementType.BUTTON:
                break;
        }
    }

    /// <summary>
    /// On gui element up.
    /// </summary>
    /// <param name="element"></param>
    private void onGuiElementUp(GuiElement element)
    {
        switch (element.m_type)
        {
            case GuiElement.ElementType.BUTTON:
                Button button = element.m_buttonComponent;

                switch (button.m_type)
                {
                    case ButtonType.BOOM:
                    {
                        // Releasing boom dismisses the briefing while it shows index 1.
                        Briefing _briefing = Briefing.getInstance();

                        if (_briefing.enabled && _briefing.getBriefingIndex() == 1)
                        {
                            _briefing.unactive();
                        }

                        // The loop below runs after startExplodeBombs and picks out the bombs that
                        // are now in PRE_EXPLODE.
                        m_bombManager.startExplodeBombs();

                        bool isEnableBombsExplode = false;

                        for (int i = 0; i < m_bombManager.getBombCount(); i++)
                        {
                            Bomb localBomb = m_bombManager.getBomb(i);

                            // Regular bombs are tracked for FixedUpdate. Dynamite only marks that
                            // something will explode, so with dynamite alone the button returns
                            // after 0.4 s.
                            if (localBomb.getState() == Bomb.BombState.PRE_EXPLODE)
                            {
                                if (localBomb.m_type == BombType.BOMB)
                                {
                                    isEnableBombsExplode = true;
                                    m_bombExplodeList.Add(localBomb);
                                }
                                else if (localBomb.m_type == BombType.DYNAMITE)
                                {
                                    isEnableBombsExplode = true;
                                }
                            }
                        }

                        // With nothing armed, the button stays enabled and no timer starts.
                        if (isEnableBombsExplode)
                        {
                            // Stored so that FixedUpdate can re-enable this same button.
                            m_buttonBoom = button;

                            button.enable(false, true);
                            m_timeDeactivateButtonBoom = Time.time;

                            if (m_bombExplodeList.Count > 0)
                                m_durationDeactivateButtonBoom = 3.25f;
                            else
                                m_durationDeactivateButtonBoom = 0.4f;

                        }

                    }
                        break;
                    case ButtonType.PAUSE:
                        m_stateListener.pause();
                        break;
                    case ButtonType.PLAY:
                        m_stateListener.resume(true, true);
                        break;
                    case ButtonType.RESTART:
                        // The restart is accepted from the "restart_menu" element in any state,
                        // and from other restart buttons only in PLAY state. "but_restart" marks
                        // a restart made during play, which later waits for PLAY before
                        // reloading.
                        if (element.m_name == "restart_menu" || m_stateListener.getState() == StateListener.State.PLAY)
                        {
                            SaveSystem.getInstance().m_levelRestarted = true;
                            if (element.m_name == "but_restart")
                            {
                                m_restartInGame = true;
                            }
                            else
                            {
                                m_restartInGame = false;
                            }
                            // The load itself waits in Update. Setting RESTART here makes Update
                            // restart on the first frame the music mute state is DISABLED, and
                            // also resets the levels-in-a-row achievement counter.
                            m_loadType = LoadType.RESTART;
                            m_stateListener.resume(false, false);
                            // Set remove achievement
                            AchievementData.getInstance().setData(
                                AchievementData.getInstance().m_levelsInRowIndex,
                                0);
                            // On the level-complete screen the high-score table is hidden, and the
                            // final sound is handed to SoundManager to fade using
                            // m_speedIncreaseVolumeFinalSound.
                            if (m_stateListener.getState() == StateListener.State.LEVEL_FINISH)
                            {
                                UpdateWindowComplete tmpWindowComplete = (UpdateWindowComplete)GameObject.FindObjectOfType(
                                    typeof(UpdateWindowComplete));
                                SoundSource tmpFinalSource = tmpWindowComplete.getFinalSource();
                                tmpWindowComplete.hideHighScoreTable();

                                // Unity's truth test also treats a destroyed sound source as
                                // absent, so the fade is skipped when there is none.
                                if (tmpFinalSource)
                                {
                                    SoundManager.getInstance().addReductionSound(tmpFinalSource.m_audioSource);
                                    SoundManager.getInstance().quietMusic(false, m_speedIncreaseVolumeFinalSound);
                                }
                            }
                        }
                        break;
                    case ButtonType.SELECT_SEASON:
                        // Guarded so that a press while any load is already pending changes
                        // nothing. It also clears both SaveSystem flags and the levels-in-a-row
                        // counter.
                        if (m_loadType == LoadType.NONE)
                        {
                            SaveSystem.getInstance().m_levelRestarted = false;
                            SaveSystem.getInstance().m_meetBombShowed = false;
                            
                            m_loadType = LoadType.SELECT_SEASONS;

                            m_stateListener.resume(false, false);

                            // Set remove achievement
                            AchievementData.getInstance().setData(
                                AchievementData.getInstance().m_levelsInRowIndex,
                                0);

                            if (m_stateListener.getState() == StateListener.State.LEVEL_FINISH)
                            {
                                UpdateWindowComplete tmpWindowComplete =
                                    (UpdateWindowComplete)GameObject.FindObjectOfType(typeof(UpdateWindowComplete));
                                SoundSource tmpFinalSource = tmpWindowComplete.getFinalSource();
                                tmpWindowComplete.hideHighScoreTable();

                                if (tmpFinalSource)
                                {
                                    SoundManager.getInstance().addReductionSound(tmpFinalSource.m_audioSource);
                                    SoundManager.getInstance().quietMusic(false, m_speedIncreaseVolumeFinalSound);
                                }
                            }
                        }
                        break;
                    case ButtonType.NEXT_LEVEL:
                        // No guard here: a later press overwrites any pending load type, and
                        // Update acts on the latest one.
                        m_loadType = LoadType.NEXT_LEVEL;

                        m_stateListener.resume(false, false);
                        // Next level clears both SaveSystem flags but leaves the levels-in-a-row
                        // counter as it is.
                        SaveSystem.getInstance().m_levelRestarted = false;
                        SaveSystem.getInstance().m_meetBombShowed = false;
                        if (m_stateListener.getState() == StateListener.State.LEVEL_FINISH)
                        {
                            UpdateWindowComplete tmpWindowComplete =
                                (UpdateWindowComplete)GameObject.FindObjectOfType(typeof(UpdateWindowComplete));
                            SoundSource tmpFinalSource = tmpWindowComplete.getFinalSource();
                            tmpWindowComplete.hideHighScoreTable();

                            if (tmpFinalSource)
                            {
                                SoundManager.getInstance().addReductionSound(tmpFinalSource.m_audioSource);
                                SoundManager.getInstance().quietMusic(false, m_speedIncreaseVolumeFinalSound);
                            }
                        }
                        break;
                    case ButtonType.PAUSE_OPTION:
                        // Stores the button's current sign state in PlayerPrefs under
                        // "pause_option_enabled" as 1 or 0.
                        if (button.m_isEnabledSign)
                        {
                            PlayerPrefs.SetInt("pause_option_enabled", 1); 
                        }
                        else
                        {
                            PlayerPrefs.SetInt("pause_option_enabled", 0);
                        }
                        break;
                    case ButtonType.POWDER:
                        Briefing _briefingpowder = Briefing.getInstance();

                        // Pressing powder while the briefing shows index 2 moves the briefing on
                        // to step 3.
                        if (_briefingpowder.enabled && _briefingpowder.getBriefingIndex() == 2)
                        {
                            _briefingpowder.setBriefing(3);
                        }

                        break;
                    case ButtonType.MEET_OUT:
                        Briefing _briefingMeetOut = Briefing.getInstance();
                        // init(true) runs only when a live Briefing instance exists.
                        if(_briefingMeetOut)
                            _briefingMeetOut.init(true);

                        break;
                }
            break;
        }
    }

    /// <summary>
    /// Input key on PC platform
    /// </summary>
    /// <param name="moveCamera"></param>
    /// <param name="positionClick"></param>
    /// <param name="clickDown"></param>
    /// <param name="clickUp"></param>
    /// <param name="clickUpForBomb"></param>
    /// <param name="sizeCamera"></param>
    private void inputPC(
        ref Vector3 moveCamera,
        ref Vector3 positionClick,
        ref bool clickDown,
        ref bool clickUp,
        ref bool clickUpForBomb,
        ref float sizeCamera)
    {
        // Position and press flags come straight from the left mouse button each frame. On desktop
        // every release counts as a bomb release, and Update then filters it by GUI focus.
        positionClick = Input.mousePosition;
        clickDown = Input.GetMouseButtonDown(0);
        clickUp = Input.GetMouseButtonUp(0);

        // The scroll wheel is scaled by 1.5 here, and Update adds it to the running zoom.
        sizeCamera = Input.GetAxis("Mouse ScrollWheel") * 1.5f;
        clickUpForBomb = clickUp;
        // Edge scrolling: within kWidth (34) pixels of a screen edge the camera moves toward that
        // edge, faster nearer the edge. At x = 10 the move is (34 − 10) × −0.0015 = −0.036, and at
        // x = 0 it reaches −0.051.
        const float kWidth = 34.0f;
        const float kDelta = 0.0015f;
        
        // Left.
        if (Input.mousePosition.y >= 0 &&
            Input.mousePosition.y <= Camera.main.GetScreenHeight())
        {
            // The horizontal check runs only while the cursor's y is inside the screen, and the
            // left strip is tested before the right one.
            if (Input.mousePosition.x < kWidth && Input.mousePosition.x >= 0)
            {
                moveCamera.x = (kWidth - (Input.mousePosition.x)) * -kDelta;
            }
            else
            {
                // Right.
                float widthScreen = Camera.mainCamera.GetScreenWidth();
                // mouseRight is how far the cursor is into the right strip. On a 1024-wide screen,
                // x = 1010 gives 1010 − 990 = 20 and a move of 20 × 0.0015 = 0.03.
                float mouseRight = Input.mousePosition.x - (widthScreen - kWidth);
        
                if (mouseRight > 0 &&
                    mouseRight < kWidth)
                {
                    moveCamera.x = mouseRight * kDelta;
                }
            }
        }

        // Down.
        if (Input.mousePosition.x >= 0 &&
            Input.mousePosition.x <= Camera.main.GetScreenWidth())
        {
            // Mouse y grows upward, so the bottom strip gives a negative move and the top strip a
            // positive one, using the same 34-pixel scale.
            if (Input.mousePosition.y < kWidth && Input.mousePosition.y >= 0)
            { 
                moveCamera.y = (kWidth - (Input.mousePosition.y)) * -kDelta;
            }
            else
            {
                
                // Top
                float heightScreen = Camera.mainCamera.GetScreenHeight();
                float mouseTop = Input.mousePosition.y - (heightScreen - kWidth);
                
                if (mouseTop > 0 &&
                    mouseTop < kWidth)
                {
                    moveCamera.y = mouseTop * kDelta;
                }
            }
        }
        
        // GUI focus cancels edge scrolling, but the keys below still move the camera because they
        // are applied afterwards.
        if (m_guiManager.isFucus())
        {
            moveCamera = Vector3.zero;
        }

        // A held key overrides that axis with a fixed 0.1 step; left wins over right, and down
        // wins over up, when both are held.
        if (Input.GetKey(KeyCode.LeftArrow) ||
            Input.GetKey(KeyCode.A))
        {
            moveCamera.x = -0.1f;
        }
        else if (Input.GetKey(KeyCode.RightArrow) ||
            Input.GetKey(KeyCode.D))
        {
            moveCamera.x = 0.1f;
        }

        if (Input.GetKey(KeyCode.DownArrow) ||
            Input.GetKey(KeyCode.S))
        {
            moveCamera.y = -0.1f;
        }
        else if (Input.GetKey(KeyCode.UpArrow) ||
            Input.GetKey(KeyCode.W))
        {
            moveCamera.y = 0.1f;
        }
    }

    /// <summary>
    /// Iput on IOS platform.
    /// </summary>
    /// <param name="moveCamera"></param>
    /// <param name="positionClick"></param>
    /// <param name="clickDown"></param>
    /// <param name="clickUp"></param>
    /// <param name="clickUpForBomb"></param>
    /// <param name="sizeCamera"></param>
    /// <param name="isNotMoveAndResize"></param>
    private void inputIOS(
        ref Vector3 moveCamera,
        ref Vector3 positionClick,
        ref bool clickDown,
        ref bool clickUp,
        ref bool clickUpForBomb,
        ref float sizeCamera,
        bool isNotMoveAndResize = false)
    {
        // Touch 0 drives the click, drag, flick and tap, and touch 1 is read only when exactly two
        // touches are down. With three or more touches, neither the pinch check nor the drag-start
        // check runs.
        if (Input.touchCount > 0) 
        {
            Touch fingerOneTouch = Input.GetTouch(0);
            // Replaced with touch 1 below when exactly two touches are down.
            Touch fingerTwoTouch = Input.GetTouch(0);

            // How far touch 0 moved since the last frame; on release it sets the flick strength.
            Vector2 fingerTouch = fingerOneTouch.deltaPosition;
            positionClick = fingerOneTouch.position;

            if (fingerOneTouch.phase == TouchPhase.Began) 
            {
                clickDown = true;
            }
            if (fingerOneTouch.phase == TouchPhase.Ended)
            {
                clickUp = true;
            }

            bool isTwoFingerTouch = false;

            if (Input.touchCount == 2)
            {
                fingerTwoTouch = Input.GetTouch(1);
                isTwoFingerTouch = true;

                // A finger landing in a two-finger touch marks the gesture as a zoom and as
                // resized, which blocks a bomb on the later release.
                if (fingerOneTouch.phase == TouchPhase.Began ||
                    fingerTwoTouch.phase == TouchPhase.Began)
                {
                    m_distanceTouches = Vector2.Distance(fingerOneTouch.position,
                                                         fingerTwoTouch.position);

                    m_isSizeCameraTouche = true;
                    m_isResized = true;
                }
                else if (fingerOneTouch.phase == TouchPhase.Moved ||
                         fingerTwoTouch.phase == TouchPhase.Moved)
                {
                    m_isResized = true;
                }
            }
            else if (Input.touchCount == 1)
            {
                // A fresh single touch resets the previous position, so the first pan is measured
                // from where the finger landed.
                if (fingerOneTouch.phase == TouchPhase.Began)
                    m_fingerOnePrevPosition = fingerOneTouch.position;

                // If isn't drag camera mode.
                if (!m_isCameraMove) 
                {
                    // If begin touch, remember position.
                    if (fingerOneTouch.phase == TouchPhase.Began)
                    {
                        m_beginZeroTouchPosition = fingerOneTouch.position;
                    }
                    else if (fingerOneTouch.phase == TouchPhase.Moved)
                    {
                        // Check on size camera distance.
                        // Calculate distance between begin and current positions.
                        float distantionBetweenBeginCurr =
                            Utils.CalculateMoveFinger(m_beginZeroTouchPosition, fingerOneTouch.position);
                        
                        if (distantionBetweenBeginCurr > m_minDistantionBetweenBeginCurr 
                            && !m_guiManager.isFucusDown())
                        {
                            // The drag starts once the finger is past the threshold from its
                            // starting point and no GUI element holds down-focus. Setting the
                            // previous position to the current one makes this first drag frame's
                            // pan distance zero.
                            m_isCameraMove = true; 
                            
                            // Offset positions.
                            m_fingerOnePrevPosition = fingerOneTouch.position;
                        }
                    }
                }
            }

            if (Input.touchCount == 2) 
            {
                // Both previous positions are reset when either finger lands, so the pinch is
                // measured from this frame onward.
                if (fingerTwoTouch.phase == TouchPhase.Began || 
                    fingerOneTouch.phase == TouchPhase.Began )
                {
                    m_fingerOnePrevPosition = fingerOneTouch.position;
                    m_fingerTwoPrevPosition = fingerTwoTouch.position;
                }

                if (fingerOneTouch.phase == TouchPhase.Moved || 
                    fingerTwoTouch.phase == TouchPhase.Moved )
                {
                    {
                        // The pinch amount from Utils.CalculateMoveTwoFinger is scaled by
                        // camDeltaSize (4 after Start), and Update multiplies it by 6.5 more.
                        sizeCamera = Utils.CalculateMoveTwoFinger(
                            m_fingerOnePrevPosition,
                            fingerOneTouch.position,
                            m_fingerTwoPrevPosition,
                            fingerTwoTouch.position) * camDeltaSize;
                    }
                }
                    
                // Two fingers end drag mode, so the pan below doesn't run while pinching.
                m_isCameraMove = false;
            }
            else if (m_isCameraMove) 
            {
                // Calculate distance between current and previous position finger.
                float distance = Utils.CalculateMoveFinger(
                    m_fingerOnePrevPosition,
                    fingerOneTouch.position);

                // Panning goes against the finger: the direction comes from deltaPosition, the
                // length from the distance since the previous frame, and the whole is scaled by
                // −camDeltaSpeed (−3.8 after Start).
                moveCamera = fingerOneTouch.deltaPosition.normalized * distance * -camDeltaSpeed;
            }
            // Set begin touch time.
            else if (fingerOneTouch.phase == TouchPhase.Began) 
            {
                m_touchTime = Time.time;
                // Start point for the tap test when this finger is released.
                m_cameraBeginPosition = fingerOneTouch.position;
            }
            else if (fingerOneTouch.phase == TouchPhase.Ended) 
            {
                {
                    // Flick strength is the deltaPosition length × 0.1. Above 0.95 it is capped
                    // and the pan speed drops: with the mobile base of 1.0 it becomes (1.0 − 0.95)
                    // × 2.5 = 0.125, and the +0.035 per frame at the end of this method brings it
                    // back to 1.0 after 25 frames.
                    float magnitude = fingerTouch.magnitude * 0.1f;
                 
                    if(magnitude > 0)
                    {
                        if (magnitude > 0.95f)
                        {
                            magnitude = 0.95f;
                            m_cameraController.m_cameraDeltaSpeed =
                                (m_cameraController.m_srcCameraDeltaSpeed - magnitude) * 2.5f;
                        }
                    }
                }

                // A tap needs no pinch or drag flag set and a release within 150 screen pixels of
                // the start point. After a pinch, the release clears both gesture flags instead.
                if (!m_isSizeCameraTouche && 
                    !m_isCameraMove)
                {
                    // Check on one touch time.
                    float distance = Vector3.Distance(
                        fingerOneTouch.position,
                        new Vector2(m_cameraBeginPosition.x, m_cameraBeginPosition.y));

                    if (distance < 150.0f)
                    {
                        clickUpForBomb = true;
                    }
                }
                else
                {
                    m_isSizeCameraTouche = false;
                    m_isCameraMove = false;
                }
            }
            
            // Stored after all checks so that next frame's drag and pinch amounts are measured
            // from this frame's positions.
            if (Input.touchCount >= 1)
            {
                m_fingerOnePrevPosition = fingerOneTouch.position;
            }
            
            if (Input.touchCount >= 2)
            {
                m_fingerTwoPrevPosition = fingerTwoTouch.position;
            }
        }
        else
        {
            // With no touch down, every gesture flag is cleared, which also lifts the block on
            // bomb placement left by a pinch.
            m_isResized = false;
            m_isCameraMove = false;
            m_isSizeCameraTouche = false;
        }

        // Runs every frame, touched or not, so a pan speed lowered by a flick recovers toward its
        // base.
        if (m_cameraController.m_cameraDeltaSpeed < m_cameraController.m_srcCameraDeltaSpeed)
        {
            m_cameraController.m_cameraDeltaSpeed += 0.035f;

            if (m_cameraController.m_cameraDeltaSpeed >= m_cameraController.m_srcCameraDeltaSpeed)
            {
                m_cameraController.m_cameraDeltaSpeed =
                    m_cameraController.m_srcCameraDeltaSpeed;
            }
        }

    }
}
