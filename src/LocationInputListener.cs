/*
 * Runs the season and level selection menu: each frame it reads mouse or first-touch input, passes
 * clicks to the GUI manager and reacts to released buttons by moving between the seasons panel and
 * one of three level panels. init must run before Update, because it fetches the GuiManager,
 * StateListener and LevelSystem instances, registers the button callbacks, numbers and fills the
 * level buttons from bundle data, and scales panels by screen aspect. setState sets the state and
 * starts panel moves; updateMenu later waits for the seasons panel's move controller to switch
 * off, then turns a MOVE_TO_ state into its SELECT_ state.
 */
using UnityEngine;

public class LocationInputListener : MonoBehaviour {
	GuiManager 		m_guiManager;
	StateListener	m_stateListener;
	LevelSystem 	m_levelSystem;
	
	public enum	State 
	{
		MUNU,
		MOVE_TO_SEASON,
		SELECT_SEASONS,
		MOVE_TO_LEVELS,
		SELECT_LEVELS
	}
	/// <summary>
	/// Current menu state, written by setState and updateMenu and read by the BACK button case to
	/// choose between returning to seasons and leaving the menu.
	/// </summary>
	State			m_state;
	
	[HideInInspector]
	public string 	m_changedBundleLevels = "city";
	
	/// <summary>
	/// Set by the first instance to run Awake; any later instance only logs and leaves this
	/// pointing at the first.
	/// </summary>
	public static LocationInputListener 	m_Instance;
	GuiElement								m_guiEmtSelectSeasons;
	GuiElement								m_guiEmtButBack;
	GuiElement								m_guiEmtSelectVillageLevels;
	GuiElement								m_guiEmtSelectCityLevels;
	GuiElement								m_guiEmtSelectForestLevels;
	
	/// <returns>The instance.</returns>
	public static LocationInputListener getInstance()
	{
		return m_Instance;
	}
	
	void initSingleton()
    {
        // When used as singleton
        if( m_Instance == null )
            m_Instance = this;
        else {
            Debug.Log("Error! Create duplicate singleton");
        }
    }	
	
	
	void Awake()
	{	
		initSingleton();
		UnityGameCenter.getInstance().isUnlockedAchievementInLevel = false;
	}
	
	void ShowAd()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The GUI is updated every frame, even while LevelSystem is busy and clicks are being
		// ignored.
		m_guiManager.update();
		m_guiManager.updateFocus();
		
		Vector3 	moveCamera = Vector3.zero;	
		Vector3 	positionClick = new Vector3( 0.0f, 0.0f, 0.0f );
		
		bool	clickDown = false;
		bool	clickUp = false;
		float	sizeCamera = 0.0f;
		
		// On platforms not listed here, positionClick stays at zero and both click flags stay
		// false, so injectClick never sees a press.
		switch ( Application.platform ) 
		{			
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				inputPC( ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera );
				break;
			
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
				inputIOS( ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera );
				break;
		}		
		
		// Clicks and state updates run only while LevelSystem is in INACTION, so input is
		// ignored during loads.
		if(m_levelSystem.getState() == LevelSystem.State.INACTION)
		{
			m_guiManager.injectClick( positionClick, clickDown, clickUp );
			updateMenu();		
		}
	}
	
	public void init()
	{	
		m_guiManager 	= GuiManager.getInstance();
		m_stateListener = StateListener.getInstance();
		m_levelSystem	= LevelSystem.getInstance();
		
		// Plain assignment replaces any delegates already held by the manager, so this listener
		// becomes the only receiver.
		m_guiManager.notifyGuiElementDown = new GuiManager.delegateGuiElementDown( onGuiElementDown );
		m_guiManager.notifyGuiElementUp = new GuiManager.delegateGuiElementUp( onGuiElementUp );
		
		m_guiEmtSelectSeasons = m_guiManager.getElement("select_seasons");
		m_guiEmtSelectVillageLevels = m_guiManager.getElement("village_levels");
		m_guiEmtSelectCityLevels = m_guiManager.getElement("city_levels");
		m_guiEmtSelectForestLevels = m_guiManager.getElement("forest_levels");

		// Level numbers run across bundles: if village has 10 levels and city 12, village buttons
		// read 1 to 10, city 11 to 22 and forest starts at 23.
		int startNum = 1;
		setTextSelectLevels(m_guiEmtSelectVillageLevels, startNum);
		startNum += m_levelSystem.getBundle("village").m_levels.Count;
		setTextSelectLevels(m_guiEmtSelectCityLevels, startNum);
		startNum += m_levelSystem.getBundle("city").m_levels.Count;
		setTextSelectLevels(m_guiEmtSelectForestLevels, startNum);
		
		// This must follow setTextSelectLevels, because initSelectLevels parses each button's
		// m_name, which that call rewrites to a zero-based index.
		initSelectLevels( m_guiEmtSelectVillageLevels, "village" );
		initSelectLevels( m_guiEmtSelectCityLevels, "city" );
		initSelectLevels( m_guiEmtSelectForestLevels, "forest" );
		
		m_guiEmtButBack = m_guiManager.getElement("but_back");
		
		// Every panel starts disabled; setState below then enables the seasons panel.
		m_guiEmtSelectSeasons.setEnable( false );
		m_guiEmtSelectVillageLevels.setEnable( false );
		m_guiEmtSelectCityLevels.setEnable( false );
		m_guiEmtSelectForestLevels.setEnable( false );
		
		// Each season button keeps its "lock" child in m_userObject; initSelectSeasons shows or
		// hides it and the SELECT_SEASON case reads it.
		foreach(GuiElement element in m_guiEmtSelectSeasons.m_children)
		{			
			element.m_userObject = Utils.getChildByName( element.gameObject, "lock" );
		}		
		
		initSelectSeasons();
		setState( State.SELECT_SEASONS );
		
		// A ratio of 1.78 takes the first branch (seasons 1.8, level panels 1.0); 1.25 takes the
		// second (1.54 and 0.82); a value from 1.3 to 1.4 leaves the seasons scale and the level
		// panels' x and y as they were.
		float ratio = Camera.mainCamera.GetScreenWidth()/  Camera.mainCamera.GetScreenHeight();
		Vector3 scaleLevelSystemSelectElement = m_guiEmtSelectVillageLevels.transform.localScale;
		if(ratio > 1.4f)
		{			
			m_guiEmtSelectSeasons.transform.localScale = new Vector3( 1.8f, 1.8f, 1.0f );
			scaleLevelSystemSelectElement.x = 1.0f;
			scaleLevelSystemSelectElement.y = 1.0f;
		}
		else if(ratio < 1.3f)
		{			
			m_guiEmtSelectSeasons.transform.localScale = new Vector3( 1.54f, 1.54f, 1.0f );		
			scaleLevelSystemSelectElement.x = 0.82f;
			scaleLevelSystemSelectElement.y = 0.82f;
		}
		m_guiEmtSelectVillageLevels.transform.localScale = scaleLevelSystemSelectElement;
		m_guiEmtSelectCityLevels.transform.localScale = scaleLevelSystemSelectElement;
		m_guiEmtSelectForestLevels.transform.localScale = scaleLevelSystemSelectElement;
	}
	
	public void setScaleTextBut(GuiElement element, float scale)
	{
		// For each child, only the first grandchild whose name contains "text_but" is scaled; the
		// break skips any later ones.
		foreach(GuiElement child in element.m_children)
		{	
			foreach(GuiElement childChild in child.m_children)
			{
				if(childChild.name.Contains("text_but"))
				{
					childChild.transform.localScale = new Vector3( scale, scale, 1.0f );
					break;
				}
			}
		}
	}
	
	void onGuiElementDown( GuiElement element )
	{
	}
	
	void onGuiElementUp( GuiElement element )
	{			
		if(element.m_type != GuiElement.ElementType.BUTTON)
			return;
	
		switch(element.m_buttonComponent.m_type)
		{
		case ButtonType.BACK:
			// BACK while a level panel is showing, or moving in, returns to seasons; from the
			// seasons view it loads the main menu instead.
			if(m_state == State.SELECT_LEVELS || m_state == State.MOVE_TO_LEVELS)
			{
				setState( State.MOVE_TO_SEASON);
			}
			else
			{
				m_guiEmtButBack.m_moveController.start(false);
				LevelSystem.getInstance().loadNotLevel(LevelSystem.State.LOAD_MAIN_MENU, 8.0f, false);
				LevelSystem.getInstance().setDelayAfterLoadLevel(0.0f);
			}			
			break;
		case ButtonType.SELECT_SEASON:
			m_changedBundleLevels = element.m_name;
			// A hidden lock means initSelectSeasons found the bundle opened, so the level panel
			// moves in; otherwise the lock plays its scale effect. m_changedBundleLevels is set in
			// both cases.
			if(element.m_userObject.renderer.enabled == false)
			{
				setState( State.MOVE_TO_LEVELS );
			}
			else
			{
				ScaleController scaleController = element.m_userObject.GetComponent<ScaleController>();
				scaleController.enableScale();
			}
			break;
		case ButtonType.SELECT_LEVEL:			
			// The collider flag comes from initSelectLevels; m_name is the zero-based index that
			// setTextSelectLevels wrote, which loadLevel receives with the bundle name.
			if(element.collider.enabled == true)
			{
				int levelNum = System.Convert.ToInt32(element.m_name);				
				m_levelSystem.loadLevel(m_changedBundleLevels, levelNum);
			}			
			break;
		case ButtonType.GET_FULL:
			Application.OpenURL(LevelSystem.getInstance().m_androidGetFullLink);	
			break;
		}
	}
	
	void inputPC(ref Vector3 moveCamera, ref Vector3 positionClick, 
		ref bool clickDown, ref bool clickUp, ref float sizeCamera )
	{
		// Only the left mouse button counts; the position is in screen pixels.
		positionClick = Input.mousePosition;		
		clickDown = Input.GetMouseButtonDown(0);
		clickUp = Input.GetMouseButtonUp(0);		
		sizeCamera = Input.GetAxis("Mouse ScrollWheel") * 1.4f;
	}
	
	void inputIOS(ref Vector3 moveCamera, ref Vector3 positionClick, 
		ref bool clickDown, ref bool clickUp, ref float sizeCamera )
	{
		// Only the first touch is read; Moved or Stationary phases update the position but set
		// neither flag.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
		
			positionClick = touch.position;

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
	
	public void initSelectSeasons()
	{
		// Each season button's m_name must match a bundle name for getBundle; opened bundles hide
		// their lock and all others show it.
		foreach(GuiElement element in m_guiEmtSelectSeasons.m_children)
		{			
			if(m_levelSystem.getBundle(element.m_name).m_isOpened == true)
				element.m_userObject.renderer.enabled = false;
			else
				element.m_userObject.renderer.enabled = true;
		}
	}

	public void initSelectLevels(GuiElement selectLevelsElement, string bundleName)
	{
		foreach(GuiElement element in selectLevelsElement.m_children)
		{
			// Children with "pic" in the name are not level buttons; they are shown only when
			// m_isFreeVersion is true.
			if(!element.name.Contains("pic"))
			{
				LevelSystem.BundleInfo  bundleInfo 	= LevelSystem.getInstance().getBundle(bundleName);
				int		countLevels		= bundleInfo.m_levels.Count;
				int 	numLevel 		= System.Convert.ToInt32(element.m_name);
				// numLevel is a zero-based index, so with 10 levels and 12 buttons, indices 10 and
				// 11 are deactivated.
				if(numLevel < countLevels)
				{
					element.activate(true, true, true);
					LevelSystem.LevelInfo info = bundleInfo.m_levels[numLevel];
					
					bool isOpen = true;
					bool isComplete = false;
					if(info.m_levelComplete == (int)LevelSystem.LevelType.COMPLETE)
					{
						isOpen = false;
						isComplete = true;
					}
					element.renderer.enabled = isComplete;
					element.collider.enabled = isComplete;
					
					int countChildren = element.transform.childCount;
					for(int i=0; i<countChildren; i++)
					{			
						GameObject child = element.transform.GetChild(i).gameObject;
						switch(child.name)
						{
						// Each star slot shows exactly one of its active or inactive pair: with
						// m_starCount 2, star01_active, star02_active and star03_inactive are
						// shown and the other three are hidden.
						case "star01_active":
							if(info.m_starCount >= 1)
								child.renderer.enabled = true;
							else
								child.renderer.enabled = false;
							break;
						case "star02_active":
							if(info.m_starCount >= 2)
								child.renderer.enabled = true;
							else
								child.renderer.enabled = false;
							break;
						case "star03_active":
							if(info.m_starCount >= 3)
								child.renderer.enabled = true;
							else
								child.renderer.enabled = false;
							break;
							
						case "star01_inactive":
							if(info.m_starCount <= 0)
								child.renderer.enabled = true;
							else
								child.renderer.enabled = false;
							break;
						case "star02_inactive":
							if(info.m_starCount <= 1)
								child.renderer.enabled = true;
							else
								child.renderer.enabled = false;
							break;
						case "star03_inactive":
							if(info.m_starCount <= 2)
								child.renderer.enabled = true;
							else
								child.renderer.enabled = false;
							break;					
						default:
							// The number text stays visible, at alpha 1.0 for a completed level
							// and 0.3 otherwise; any other child follows isOpen.
							if(child.name == "text_but_numLevel")
							{
								TextArea text = child.GetComponent<TextArea>();
								if(text)
								{
									Color color = text.renderer.material.color;
									if(info.m_levelComplete == (int)LevelSystem.LevelType.COMPLETE)
										color.a = 1.0f;
									else
										color.a = 0.3f;
									text.renderer.material.color = color;
								}
							}
							else
								child.renderer.enabled = isOpen;
							break;
						}
					}
				}
				else
				{
					element.activate(false, true, true);
				}
			}
			else
			{
				if(m_levelSystem.m_isFreeVersion == true)
					element.activate(true, true, true);
				else
					element.activate(false, true, true);
			}
			
		}
	}
	
	/// <summary>
	/// MOVE_TO_ states are finished later by updateMenu, which sets m_state directly and does not
	/// call this method again.
	/// </summary>
	public void setState( State state )
	{
		m_state = state;
		switch(m_state)
		{
		case State.SELECT_SEASONS:			
			m_guiEmtSelectSeasons.m_moveController.startReturn(true);			
			
			m_guiEmtSelectSeasons.setEnable(true);
			// Only the panel named by m_changedBundleLevels is moved; the other two level panels
			// are left as they are.
			showSelectLevels( m_changedBundleLevels, false );
			
			m_guiEmtButBack.m_moveController.start( true );
			m_guiEmtButBack.m_moveController.startReturn( false );
			m_guiEmtButBack.setEnable( true );
			break;
		case State.SELECT_LEVELS:
			m_guiEmtSelectSeasons.m_moveController.start( true );			
			m_guiEmtSelectSeasons.setEnable(false);
			showSelectLevels( m_changedBundleLevels, true );
			
			m_guiEmtButBack.m_moveController.startReturn( true );
			m_guiEmtButBack.setEnable( true );
			break;
		case State.MOVE_TO_LEVELS:
			m_guiEmtSelectSeasons.m_moveController.start(false);			
			m_guiEmtSelectSeasons.setEnable(false);
			showSelectLevels( m_changedBundleLevels, true, false );
			
			m_guiEmtButBack.setEnable( true );
			m_guiEmtButBack.m_moveController.start( false );
			break;
			
		case State.MOVE_TO_SEASON:
			m_guiEmtSelectSeasons.m_moveController.startReturn(false);			
			
			m_guiEmtSelectSeasons.setEnable(true);
			showSelectLevels( m_changedBundleLevels, false, false );
			
			m_guiEmtButBack.setEnable( true );
			m_guiEmtButBack.m_moveController.start( false );
			break;
		}
	}

	public void updateMenu()
	{
		// Update calls this only while LevelSystem is in INACTION, so a pending move is not
		// finished during a load.
		switch(m_state)
		{
		case State.SELECT_SEASONS:			
			break;
		case State.SELECT_LEVELS:			
			break;
		case State.MOVE_TO_LEVELS:
			// The back button's return starts only after the seasons panel's move controller is
			// disabled.
			if(m_guiEmtSelectSeasons.m_moveController.enabled == false)
			{
				m_guiEmtButBack.m_moveController.startReturn( false );				
				m_state = State.SELECT_LEVELS;
			}			
			break;
		case State.MOVE_TO_SEASON:
			if(m_guiEmtSelectSeasons.m_moveController.enabled == false)
			{
				m_guiEmtButBack.m_moveController.startReturn( false );				
				m_state = State.SELECT_SEASONS;
			}			
			break;
		}
	}
	
	/// <summary>
	/// Only children whose name contains "select" are counted, in child order: with startNum 11 the
	/// first becomes object "11" with m_name "0", and its first child's text shows "11".
	/// </summary>
	public void setTextSelectLevels(GuiElement element, int startNum)
	{
		int level = startNum;
		int levelElement = 0;
		foreach(GuiElement child in element.m_children)
		{
			if(child.name.Contains("select"))
			{
				child.name = level.ToString();
				child.m_name = levelElement.ToString();
				GuiElement textElement = child.m_children[0];
				textElement.m_textAreaComponent.setText(level.ToString());
				
				level++;
				levelElement++;
			}
		}
	}
	
	public void showSelectLevels( string bundleName, bool _enable, bool isImmediately = true )
	{
		// A bundle name outside these three changes nothing.
		switch(bundleName)
		{
		case "village":
			if(_enable == true)
				m_guiEmtSelectVillageLevels.m_moveController.start( isImmediately );
			else
				m_guiEmtSelectVillageLevels.m_moveController.startReturn( isImmediately );
			
			m_guiEmtSelectVillageLevels.setEnable( _enable );			
			break;
		case "city":
			if(_enable == true)
				m_guiEmtSelectCityLevels.m_moveController.start( isImmediately );
			else
				m_guiEmtSelectCityLevels.m_moveController.startReturn( isImmediately );
			
			m_guiEmtSelectCityLevels.setEnable( _enable );			
			break;
		case "forest":
			if(_enable == true)
				m_guiEmtSelectForestLevels.m_moveController.start( isImmediately );
			else
				m_guiEmtSelectForestLevels.m_moveController.startReturn( isImmediately );
			
			m_guiEmtSelectForestLevels.setEnable( _enable );			
			break;
		}
	}
}
