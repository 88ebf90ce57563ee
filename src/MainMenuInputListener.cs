/*
 * Runs the main menu. Each frame it updates the GUI manager and turns mouse or touch input into
 * one click position with down and up flags, which it passes to the GUI manager. It also advances
 * a state machine that waits on move and alpha animations before it switches screens. Button
 * releases arrive through the delegate that init registers; the handler starts the animations and
 * sets a transitional state, and Update finishes the switch once the awaited animation reports
 * complete or invisible. Nothing runs until init is called, because Update does nothing while
 * m_guiManager is null.
 */
using UnityEngine;
using System.Collections.Generic;


public class MainMenuInputListener : MonoBehaviour
{	
	/// <summary>
	/// init resolves these names in order into m_guiMoveElements. The first entry's move controller
	/// is the one Update polls to tell when the main menu buttons have finished moving, so the
	/// order matters.
	/// </summary>
	public string[] m_moveGuiElementNames;
	public string m_menuOptiosName;
	public string m_backButtonName;
	
	private List<GuiElement> m_guiMoveElements = new List<GuiElement>();
	
	/// <summary>
	/// The option controls (text_option, reset button, both volume controls) and the reset question
	/// (yes, no, two text lines) fade as two groups. Update watches element 0 of each list,
	/// text_option and but_yes, as the sign that the whole group has faded out.
	/// </summary>
	private List< AlphaController> m_alphaCntOptions = new List<AlphaController>();
	private List< AlphaController> m_alphaCntQuestion = new List<AlphaController>();
	
	bool 	m_isGameFree;
	
	GuiManager m_guiManager;
	StateListener m_stateListener;
	LevelSystem m_levelSystem;
	
	GuiElement m_guiMenuOptions;
	
	GuiElement m_guiButResetGame;
	GuiElement m_guiButResetYes;
	GuiElement m_guiButResetNo;
	GuiElement m_guiButMusic;
	GuiElement m_guiButSound;
	
	GuiElement m_guiBackButton;
	
	State m_state;
	
	GuiElement m_guiElmCreditsInfo;
	AlphaController m_AlphaCtrCreditsInfo;
	
	GuiElement m_guiElmScreenLogo;
	
	
	// for gme center
	private bool m_reportToGC;
	
	/// <summary>
	/// Starts true in Awake and becomes false in init only when a "menu_enter_name" element exists.
	/// </summary>
	bool m_isMobile;
	GuiElement m_guiEnterYourName;
	
	bool isFirst;
	
	#region singleton
	public static MainMenuInputListener m_Instance;
	
	public static MainMenuInputListener getInstance()
	{
		return m_Instance;
	}
	
	/// <summary>
	/// The first instance registers itself. A later instance only logs, and m_Instance keeps
	/// pointing at the first one.
	/// </summary>
	void initSingleton()
	{
		if (!m_Instance)
		{
			m_Instance = this;
		}
		else
		{
		    Debug.Log("Error! Create duplicate singleton");
		}
	}
	#endregion
	
	/// <summary>
	/// States with TO or _TO_ in the name are transitions that Update leaves once the awaited
	/// animation ends. RESET_GAME_QUESTION_SHOW and RESET_GAME_QUESTION_HIDE swap the two alpha
	/// groups inside the options page.
	/// </summary>
	public enum State
	{
		SCREEN_LOGO = 0,
		MAIN_MENU,
		TO_OPTION_MENU,
		OPTION_MENU,
		TO_CREDITS_INFO,
		CREDITS_INFO,
		CREDITS_INFO_TO_MAIN_MENU,
		RESET_GAME_QUESTION_SHOW,
		RESET_GAME_QUESTION_HIDE,
		ENTER_NAME
	}
	
	void Awake()
	{
		initSingleton();
		// Starts at MAIN_MENU; init switches to SCREEN_LOGO when the logo has not been shown yet.
		m_state = State.MAIN_MENU;
		m_reportToGC = false;
		m_isMobile = true;
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		if (m_guiManager != null)
		{
			m_guiManager.update();
			m_guiManager.updateFocus();
			
			// The outputs start at zero or false. A frame with no mouse or touch event, or a
			// platform not listed below, therefore passes both click flags as false.
			Vector3 moveCamera = Vector3.zero;
			Vector3 positionClick = Vector3.zero;
			bool clickDown = false;
			bool clickUp = false;
			float sizeCamera = 0.0f;
			switch(Application.platform)
			{
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
					inputPC(ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera);
					break;
				
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
					inputIOS(ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera);
					break;
			}
			
			
			// Clicks are swallowed during the logo and the credits fade-out, and whenever the
			// level system is loading a scene.
			if (m_state != State.CREDITS_INFO_TO_MAIN_MENU && 
				m_state != State.SCREEN_LOGO && 
				m_levelSystem.getState() == LevelSystem.State.INACTION)
				m_guiManager.injectClick(positionClick, clickDown, clickUp);
			
			
			// Reports once per instance: the flag reset in Awake is set after the first report,
			// which happens as soon as Game Center reports authentication.
			if (!m_reportToGC && UnityGameCenter.getInstance().isAuthenticated())
			{
				ScoreSystem.getInstance().reportAchievementsToGC();
                UnityGameCenter.getInstance().ReportScore((long)ScoreSystem.getInstance().getOverallScore());
				m_reportToGC = true;
			}
			
			switch(m_state)
			{
				case State.MAIN_MENU:
					break;
					
				case State.TO_OPTION_MENU:
					// Reached from MENU_OPTION and again after each reset-question fade. Once the
					// options panel's move completes, the back button is brought back.
					if (m_guiMenuOptions.m_moveController.isComplete())
					{
						m_state = State.OPTION_MENU;
						m_guiBackButton.m_moveController.startReturn();
					}
					break;
				
				
				case State.TO_CREDITS_INFO:
					// Element 0 stands for all the main menu buttons, which were started together
					// in the CREDITS_INFO handler.
					if (m_guiMoveElements[0].m_moveController.isComplete())
					{
						m_state = State.CREDITS_INFO;
						m_guiElmCreditsInfo.activate(true, true, true);
						m_AlphaCtrCreditsInfo.setState(AlphaController.State.TO_VISIBLE);
					}
					break;
					
				case State.CREDITS_INFO:
					// Brings the back button back only after the credits text has fully faded in.
					// The isReturn check stops the return from restarting on every frame.
					if (!m_guiBackButton.m_moveController.isReturn()
						&& m_AlphaCtrCreditsInfo.getState() == AlphaController.State.VISIBLE)
						m_guiBackButton.m_moveController.startReturn();
					break;
					
				case State.CREDITS_INFO_TO_MAIN_MENU:
					// Waits for the fade-out that BACK started, then returns the main buttons and
					// deactivates the credits element.
					if (m_AlphaCtrCreditsInfo.getState() == AlphaController.State.INVISIBLE)
					{
						foreach(GuiElement guiElm in m_guiMoveElements)
						{
							guiElm.m_moveController.startReturn();
						}
						m_guiElmCreditsInfo.activate(false, true, true);
						m_state = State.MAIN_MENU;
					}
					break;
					
				case State.SCREEN_LOGO:
					// The logo stays for at least 1.5 s after the scene loads. Sound setup waits
					// until this point because init set m_isDelayInit when it showed the logo.
					if ( Time.timeSinceLevelLoad > 1.5f)
					{
						m_guiElmScreenLogo.GetComponent<AlphaController>().setState( AlphaController.State.TO_INVISIBLE );
						m_state = State.MAIN_MENU;
						SoundManager.getInstance().m_isDelayInit = false;
						SoundManager.getInstance().init();
						m_guiElmScreenLogo.activate(false, true, true);
					}
					break;
					
				case State.RESET_GAME_QUESTION_SHOW:
					
					// Once RESET_GAME's fade-out of the option group ends, the question group
					// fades in with renderers re-enabled on each element and its children. m_state
					// is the reset state here, so it moves to TO_OPTION_MENU, and that branch
					// moves on to OPTION_MENU once the panel's move is complete.
					if (m_alphaCntOptions[0].getState() == AlphaController.State.INVISIBLE)
					{
						foreach(AlphaController alphaCnt in m_alphaCntQuestion)
						{
							alphaCnt.setState(AlphaController.State.TO_VISIBLE);
							alphaCnt.renderer.enabled = true;
							Utils.getInstance().setChildRenderer(alphaCnt.gameObject, true);
						}
							
						if (m_state != State.OPTION_MENU)
							m_state = State.TO_OPTION_MENU;
						else
							m_state = State.OPTION_MENU;	
					}
						
					break;
					
				case State.RESET_GAME_QUESTION_HIDE:	
					
					// Mirror of the show case: it waits for the question group to vanish, fades
					// the option group back in, and returns through TO_OPTION_MENU.
					if (m_alphaCntQuestion[0].getState() == AlphaController.State.INVISIBLE) 
					{
						foreach( AlphaController alphaCnt in m_alphaCntOptions)
						{
							alphaCnt.setState(AlphaController.State.TO_VISIBLE);
							alphaCnt.renderer.enabled = true;
							Utils.getInstance().setChildRenderer(alphaCnt.gameObject, true);
						}
						
						if (m_state != State.OPTION_MENU)
							m_state = State.TO_OPTION_MENU;
						else
							m_state = State.OPTION_MENU;	
					}					
					break;

			}			
		}
	}
	
	/// <summary>
	/// Must be called once by other code before the menu reacts to anything. It caches the
	/// singletons, resolves elements by fixed names, builds the alpha groups, registers the button
	/// delegates and decides whether the logo is shown.
	/// </summary>
	public void init()
	{
		if (LevelSystem.getInstance().m_isFreeVersion)
			AdController.Instance.Hide();
		
		m_guiManager = GuiManager.getInstance();
		m_stateListener = StateListener.getInstance();
		m_levelSystem = LevelSystem.getInstance();
		
		m_isGameFree = m_levelSystem.m_isFreeVersion;
		
		// Each call appends, so calling init a second time would hold every element twice.
		foreach(string guiElmName in m_moveGuiElementNames)
		{
			GuiElement guiElm = m_guiManager.getElement(guiElmName);
			m_guiMoveElements.Add( guiElm );
		}
		
		m_guiMenuOptions = m_guiManager.getElement( m_menuOptiosName );
		// Panels start with start(true) here. Opening them later uses startReturn, as the
		// MENU_OPTION handler and Update do.
		m_guiMenuOptions.m_moveController.start(true);
		
		//	text_reset1	text_reset2		
		//but_yes
		//but_no
		//text_option	
		//but_reset_game			
		//volume_music
		//volume_sound
		
		GuiElement guiElement = m_guiMenuOptions.getChild("but_yes");
		AlphaController alphaCnt = guiElement.GetComponent<AlphaController>();
		m_alphaCntQuestion.Add(alphaCnt);
		
		guiElement = m_guiMenuOptions.getChild("but_no");
		alphaCnt = guiElement.GetComponent<AlphaController>();
		m_alphaCntQuestion.Add(alphaCnt);
		
		guiElement = m_guiMenuOptions.getChild("text_reset1");
		alphaCnt = guiElement.GetComponent<AlphaController>();
		m_alphaCntQuestion.Add(alphaCnt);
		
		guiElement = m_guiMenuOptions.getChild("text_reset2");
		alphaCnt = guiElement.GetComponent<AlphaController>();
		m_alphaCntQuestion.Add(alphaCnt);
		
		guiElement = m_guiMenuOptions.getChild("text_option");
		alphaCnt = guiElement.GetComponent<AlphaController>();
		m_alphaCntOptions.Add(alphaCnt);
		
		guiElement = m_guiMenuOptions.getChild("but_reset_game");
		alphaCnt = guiElement.GetComponent<AlphaController>();
		m_alphaCntOptions.Add(alphaCnt);
		
		guiElement = m_guiMenuOptions.getChild("volume_music");
		alphaCnt = guiElement.GetComponent<AlphaController>();
		m_alphaCntOptions.Add(alphaCnt);
		
		guiElement = m_guiMenuOptions.getChild("volume_sound");
		alphaCnt = guiElement.GetComponent<AlphaController>();
		m_alphaCntOptions.Add(alphaCnt);
		
	
		// These three also sit in the alpha lists. They are kept here so their colliders and
		// layers can be swapped.
		m_guiButResetGame = m_guiMenuOptions.getChild("but_reset_game");
		m_guiButResetYes = m_guiMenuOptions.getChild("but_yes");
		m_guiButResetNo = m_guiMenuOptions.getChild("but_no");
		
		m_guiButMusic = m_guiManager.getElement("sbut_music");
		m_guiButSound = m_guiManager.getElement("sbut_sound");
		
		
		m_guiEnterYourName = m_guiManager.getElement("menu_enter_name");
		// Unity's object-to-bool test is true only when the element was found.
		if (m_guiEnterYourName) 
		{
			m_guiEnterYourName.m_moveController.start(true);
			m_isMobile = false;
		}
		
		if (!m_isGameFree)
		{
			m_guiManager.getElement("but_appstore").activate(false, true, true);
		}
		
		m_guiBackButton = m_guiManager.getElement( m_backButtonName );
		m_guiBackButton.m_moveController.start(true);
		
		
		m_guiManager.notifyGuiElementDown = new GuiManager.delegateGuiElementDown(onGuiElementDown);
		m_guiManager.notifyGuiElementUp = new GuiManager.delegateGuiElementUp(onGuiElementUp);
		
		m_guiElmCreditsInfo = m_guiManager.getElement("credits_info");
		m_AlphaCtrCreditsInfo = m_guiElmCreditsInfo.GetComponent<AlphaController>();
		
		m_guiElmScreenLogo = m_guiManager.getElement("screen_logo");
		// The save flag is set right away, so the logo shows once per saved session. Sound setup
		// is delayed until the SCREEN_LOGO branch of Update ends the logo.
		if ( !SaveSystem.getInstance().m_isShowedScreenLogo )
		{
			SoundManager.getInstance().m_isDelayInit = true;
			
			m_guiElmScreenLogo.activate(true, true, true);
			m_guiElmScreenLogo.GetComponent<AlphaController>().setState( AlphaController.State.VISIBLE );
			m_state = State.SCREEN_LOGO;
			SaveSystem.getInstance().m_isShowedScreenLogo = true;
		}
		
		if (!m_isGameFree)
		{
			GuiElement pGuiElm = m_guiManager.getElement("game_title");
			
			// In the full version, the child named "pic_free" under game_title is hidden by
			// turning off its renderer; the match is on the GameObject name.
			foreach(GuiElement guiElm in pGuiElm.m_children)
			{
				 if (guiElm.name == "pic_free")
				 {
				 	guiElm.renderer.enabled = false;
				 }
			}
		}
		else
		{
			m_guiManager.getElement("but_jalnolia_menu").activate(false, true, true);
		}
	}
	
	void onGuiElementDown (GuiElement element) 
	{
	}
	
	void onGuiElementUp (GuiElement element) 
	{
		// Only BUTTON elements are handled. The state checks in several cases mean that presses
		// during a transition do nothing; for example, MENU_OPTION acts only from MAIN_MENU.
		if (element.m_type == GuiElement.ElementType.BUTTON)
		{
			switch(element.m_buttonComponent.m_type) 
			{
				case ButtonType.SELECT_SEASON:
					
					LevelSystem.getInstance().loadNotLevel(LevelSystem.State.LOAD_LOCATION_MENU, 8.0f, false);
					LevelSystem.getInstance().setDelayAfterLoadLevel(1.0f);
					
					break;
				
				case ButtonType.MENU_OPTION:
					if (m_state == State.MAIN_MENU)
					{
						m_state = State.TO_OPTION_MENU;
						m_guiMenuOptions.activate(true, true, true);
						m_guiMenuOptions.m_moveController.startReturn();
						
						
						foreach (AlphaController alphaCnt in m_alphaCntQuestion)
						{
							alphaCnt.setState(AlphaController.State.INVISIBLE);
						}
						
						foreach (AlphaController alphaCnt in m_alphaCntOptions)
						{
							alphaCnt.setState(AlphaController.State.VISIBLE);
						}
									
						
						// Colliders and layers 4 and 8 are swapped between the option buttons and
						// the yes/no buttons, so only one group has enabled colliders at a time.
						// RESET_GAME and YES/NO perform the same swap in each direction.
						m_guiButResetYes.collider.enabled = false;
						m_guiButResetNo.collider.enabled = false;
						
						m_guiButResetGame.collider.enabled = true;
						m_guiButMusic.collider.enabled = true;
						m_guiButSound.collider.enabled = true;
						
						m_guiButResetYes.gameObject.layer = 4;
						m_guiButResetNo.gameObject.layer = 4;
						
						m_guiButResetGame.gameObject.layer = 8;
						m_guiButMusic.gameObject.layer = 8;
						m_guiButSound.gameObject.layer = 8;
						
						foreach(GuiElement guiElm in m_guiMoveElements)
						{
							guiElm.m_moveController.start();
						}
						
					}
					break;
				
				case ButtonType.BACK:
					// BACK while the options page or the reset question is open goes straight to
					// MAIN_MENU. From credits it first fades the text, and Update's
					// CREDITS_INFO_TO_MAIN_MENU branch finishes the switch.
					if (m_state == State.OPTION_MENU || 
						m_state == State.RESET_GAME_QUESTION_SHOW)
					{
						m_state = State.MAIN_MENU;
						m_guiBackButton.m_moveController.start();
						m_guiMenuOptions.m_moveController.start();
						
						foreach(GuiElement guiElm in m_guiMoveElements)
						{
							guiElm.m_moveController.startReturn();
						}
					}
					else 
					if (m_state == State.CREDITS_INFO)
					{
						m_state = State.CREDITS_INFO_TO_MAIN_MENU;
						
						m_guiBackButton.m_moveController.start();
						
						m_AlphaCtrCreditsInfo.setState(AlphaController.State.TO_INVISIBLE);
					}
					break;
					
				case ButtonType.CREDITS_INFO:
					if (m_state == State.MAIN_MENU)
					{
						m_state = State.TO_CREDITS_INFO;
						
						foreach(GuiElement guiElm in m_guiMoveElements)
						{
							guiElm.m_moveController.start();
						}
					}
					break;
					
				case ButtonType.ACHIEVEMENTS:
					UnityGameCenter.getInstance().ShowAchievements();
					break;
					
				case ButtonType.LEADERBOARDS:
					Debug.Log("Show LEADERBOARDS");
					UnityGameCenter.getInstance().ShowLeaderboard();
					break;
				
				case ButtonType.RESET_GAME:
				
					// RESET_GAME has no state check. It starts the option-group fade and hands
					// over to Update's RESET_GAME_QUESTION_SHOW branch.
					foreach(AlphaController alphaCnt in m_alphaCntOptions)
					{
						alphaCnt.setState(AlphaController.State.TO_INVISIBLE);
					}
						
					m_guiButResetYes.collider.enabled = true;
					m_guiButResetNo.collider.enabled = true;
					
					m_guiButResetGame.collider.enabled = false;
					m_guiButMusic.collider.enabled = false;
					m_guiButSound.collider.enabled = false;
					
					m_guiButResetYes.gameObject.layer = 8;
					m_guiButResetNo.gameObject.layer = 8;
					
					m_guiButResetGame.gameObject.layer = 4;
					m_guiButMusic.gameObject.layer = 4;
					m_guiButSound.gameObject.layer = 4;
					
					m_state = State.RESET_GAME_QUESTION_SHOW;
					break;
					
				// YES and NO share the hide path; only YES also clears the saved levels,
				// achievements and briefing.
				case ButtonType.YES:
				case ButtonType.NO:
					m_state = State.RESET_GAME_QUESTION_HIDE;
					
					m_guiButResetYes.collider.enabled = false;
					m_guiButResetNo.collider.enabled = false;
					
					m_guiButResetGame.collider.enabled = true;
					m_guiButMusic.collider.enabled = true;
					m_guiButSound.collider.enabled = true;
					
					m_guiButResetYes.gameObject.layer = 4;
					m_guiButResetNo.gameObject.layer = 4;
					
					m_guiButResetGame.gameObject.layer = 8;
					m_guiButMusic.gameObject.layer = 8;
					m_guiButSound.gameObject.layer = 8;
					
					foreach (AlphaController alphaCnt in m_alphaCntQuestion)
					{
						alphaCnt.setState(AlphaController.State.TO_INVISIBLE);
					}
					
					if (element.m_buttonComponent.m_type == ButtonType.YES)
					{
						SaveSystem.getInstance().resetLevels();
						SaveSystem.getInstance().resetAchievements();
						SaveSystem.getInstance().resetBiefing();
					}
					break;
					
				case ButtonType.JALNOLIA_LINK:
					break;
					
				case ButtonType.AD:
					break;
				case ButtonType.GET_FULL:
					// The target comes from LevelSystem's m_androidGetFullLink field.
					UnityEngine.Application.OpenURL(m_levelSystem.m_androidGetFullLink);
					break;
				
				case ButtonType.SHARE_FACEBOOK:
				case ButtonType.SHARE_TWITTER:
				case ButtonType.SHARE_VK:
					
					// Builds share query parameters. For example, SHARE_TWITTER in the full
					// version on Android gives platform=android, version=full and
					// socialtype=twitter.
					string version = "free";
					if (!m_levelSystem.m_isFreeVersion)
					{
						version = "full";
					}
					
					string socialType = string.Empty;
					if (element.m_buttonComponent.m_type == ButtonType.SHARE_FACEBOOK)
					{
						socialType = "facebook";
					}
					else
					if (element.m_buttonComponent.m_type == ButtonType.SHARE_TWITTER)
					{
						socialType = "twitter";
					}
					else
					if (element.m_buttonComponent.m_type == ButtonType.SHARE_VK)
					{
						socialType = "vk";
					}
					
					string platform = string.Empty;
					switch (Application.platform)
					{
						case RuntimePlatform.Android:
							platform = "android";
							break;
					
						case RuntimePlatform.IPhonePlayer:
							platform = "ios";
							break;
					
						default:
							platform = "other";
							break;
					}
					
					string link = "http://share.example/core/boomland_share.php?platform=" + platform + "&version=" + version + "&socialtype=" + socialType;
					UnityEngine.Application.OpenURL(link);
					
					break;
			}
		}
	}
	
	void inputPC(
								ref Vector3 moveCamera, 
								ref Vector3 positionClick,
								ref bool clickDown,
								ref bool clickUp,
								ref float sizeCamera)
	{
		// Reads the left mouse button only. The scroll axis is scaled by 1.4, so a reading of 0.1
		// becomes 0.14.
		positionClick = Input.mousePosition;
		clickDown = Input.GetMouseButtonDown(0);
		clickUp = Input.GetMouseButtonUp(0);
		sizeCamera = Input.GetAxis("Mouse ScrollWheel") * 1.4f;
	}
	
	void inputIOS(
								ref Vector3 moveCamera, 
								ref Vector3 positionClick,
								ref bool clickDown,
								ref bool clickUp,
								ref float sizeCamera)
	{
		
		// Only the first touch is read. Began sets down and Ended sets up; any other phase still
		// updates the position but leaves both flags false.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
				positionClick = new Vector3(touch.position.x, touch.position.y, 0.0f);
					
			if (touch.phase == TouchPhase.Began)
			{
				clickDown = true;
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				clickUp = true;
			}
			
			
		}
		
	}
	
	/// <summary>
	/// Needs the "menu_enter_name" element that init looked up; without it m_guiEnterYourName is
	/// null. In ENTER_NAME, the button cases that check m_state do nothing.
	/// </summary>
	public void enableEnterName()
	{
		m_state = State.ENTER_NAME;
	
		m_guiEnterYourName.m_moveController.startReturn();
		foreach(GuiElement guiElm in m_guiMoveElements)
		{
			guiElm.m_moveController.start();
		}
	}
	
}
