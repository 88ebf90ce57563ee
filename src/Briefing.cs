/*
 * Drives the tutorial briefing overlays and the first bomb-description popups for the early
 * levels. init() uses the current level number and saved progress to pick either a bomb
 * description popup or a briefing step. createBriefing() must run before setBriefing(), which
 * shows one numbered step, locks camera input and stops bomb creation. unactive() closes the step,
 * saves its index as completed, restores input and bomb creation, and disables the component. A
 * single instance is kept in a static field for global access.
 */
using UnityEngine;

public class Briefing : MonoBehaviour 
{
	// numbers 
	public	GameObject			m_briefingPrefab;
	public	int					m_numBriefing;
	
	// positions
	public	Vector3[]			m_positionBriefingGO;
	public	Vector3[]			m_positionBriefingText;
	public	Vector3[]			m_rotationBriefingGO;
	
	// texts tags
	public	string[]			m_briefingTextTag;
	
	// mins & maxs
	public	Vector3[]			m_positionBriefingClickMin;
	public	Vector3[]			m_positionBriefingClickMax;
	
	// control
	private	MoveController		m_moveControllerBombButtons;
	private MoveController		m_moveControllerBoom;
	
	// current briefing
	private GameObject			m_briefingGO;
	private GuiElement			m_briefingGuiElement;
	
	// current number briefing
	private	int					m_numBriefingComplete;
	
	// bomb desc show
	private	bool				m_brifBombDescShowed = false;
	private GuiElement			m_bombDesc;
	
	// instance
	public  static  Briefing	m_Instance;

    public bool isEnabled = true;
	
	public	static Briefing		getInstance()
	{
		return m_Instance;
	}
	
	void		initSingleton()
	{
		// Only the first instance registers. A later one is logged and left out of the singleton.
		if( !m_Instance ) 
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log( "Error! Create duplicate singleton" );
		}
	}
	
	void	Awake()
	{
		m_brifBombDescShowed = false;
		initSingleton();
		
        isEnabled = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	
	public	void			init( bool meet_out = false )
	{
        if (isEnabled)
        {
            int levelIndex = LevelSystem.getInstance().getCurrentLevelInfo().m_count;
            // Levels 1 to 3 each map to a bomb description. The saved flag keeps it from appearing
            // again in later sessions, and it is set even when no element was found.
            if (levelIndex < 4 && !m_brifBombDescShowed && !SaveSystem.getInstance().m_meetBombShowed)
            {
                switch (levelIndex)
                {
                    case 1: m_bombDesc = GuiManager.getInstance().getElement("info_dynamite"); break;
                    case 2: m_bombDesc = GuiManager.getInstance().getElement("info_powder"); break;
                    case 3: m_bombDesc = GuiManager.getInstance().getElement("info_bomb"); break;
                }

                if (m_bombDesc)
                {
                    m_bombDesc.activate(true, true, true);
                    m_bombDesc.startAnimScale(true, 12f, 0.1f, 0.65f);

                    StateListener.getInstance().hideGUIinGame(true);
                    StateListener.getInstance().setState(StateListener.State.MEET_BOMB);

                    m_brifBombDescShowed = true;
                }

                SaveSystem.getInstance().m_meetBombShowed = true;
            }
            else
            {
                // meet_out closes the description popup shown by an earlier call and returns to
                // PLAY before the briefing check. It relies on m_bombDesc having been set by that
                // earlier call.
                if (meet_out)
                {
                    m_bombDesc.startAnimScale(false, 12f, 0.1f, 0.65f);

                    StateListener.getInstance().showGUIinGame();
                    StateListener.getInstance().setState(StateListener.State.PLAY);
                }

                m_numBriefingComplete = SaveSystem.getInstance().getNumBriefingComplete();

                // Briefing step 0 starts on level 1 with no briefings completed, and step 2 starts
                // on level 2 after one was completed. Any other combination leaves the component
                // disabled.
                if (m_numBriefingComplete == 0 && LevelSystem.getInstance().getCurrentLevelInfo().m_count == 1)
                {
                    enabled = true;
                    createBriefing();
                    setBriefing(0);
                }
                else
                if (LevelSystem.getInstance().getCurrentLevelInfo().m_count == 2 && m_numBriefingComplete == 1)
                {
                    enabled = true;
                    createBriefing();
                    setBriefing(2);
                }
                else
                {
                    enabled = false;
                }
            }
        }
    }
	
	public	void			setBriefing( int index )
	{
        if (isEnabled)
        {

            // The shown index is stored as the current step, so unactive() later saves it and
            // picks its follow-up action.
            m_numBriefingComplete = index;

            // The root overlay is deactivated, and only its first child (positioned and rotated
            // per index) and the matching text element are shown. Text elements are named
            // text_brief_ plus the 1-based index, so index 2 shows text_brief_3.
            m_briefingGuiElement.activate(false, true, true);
            m_briefingGuiElement.m_children[0].activate(true, true, false);

            ((GuiElement)m_briefingGuiElement.m_children[0]).transform.localPosition = m_positionBriefingGO[index];
            ((GuiElement)m_briefingGuiElement.m_children[0]).transform.eulerAngles = m_rotationBriefingGO[index];

            string briefingGuiElementName = "text_brief_" + (index + 1).ToString();

            GuiElement briefingGuiElement = m_briefingGuiElement.getChild(briefingGuiElementName);
            briefingGuiElement.activate(true, true, true);

            // Camera pan and zoom stay locked until unactive() restores them.
            InputListener.getInstance().m_cameraMoveEnabled = false;
            InputListener.getInstance().m_cameraSizeEnabled = false;

            switch (index)
            {
                case 0:
                    BombManager.getInstance().m_isCreateBomb = false;
                    ((GuiElement)m_briefingGuiElement.getChild("text_brief_1")).transform.localPosition = m_positionBriefingText[0];
                    break;

                case 1:
                    BombManager.getInstance().m_isCreateBomb = false;
                    ((GuiElement)m_briefingGuiElement.getChild("text_brief_2")).transform.localPosition = m_positionBriefingText[1];
                    break;

                // Step 2 removes the bomb buttons' move controller and turns off the dynamite
                // button's feedback. It pins the first child to the screen's right edge at
                // mid-height, keeping its own z and adding the configured offset.
                case 2:
                    BombManager.getInstance().m_isCreateBomb = false;
                    StateListener.getInstance().removeMoveController(m_moveControllerBombButtons);
                    GuiManager.getInstance().getElement("button_dynamite").m_buttonComponent.m_isEnableFeedback = false;
                    ((GuiElement)m_briefingGuiElement.getChild("text_brief_3")).transform.localPosition = m_positionBriefingText[2];
                    Vector3 res = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.GetScreenWidth(), (Camera.main.GetScreenHeight() / 2f), 0f));
                    res.z = ((GuiElement)m_briefingGuiElement.m_children[0]).transform.position.z;
                    ((GuiElement)m_briefingGuiElement.m_children[0]).transform.position = res + m_positionBriefingGO[index];
                    break;

                case 3:
                    BombManager.getInstance().m_isCreateBomb = false;
                    // Step 3 puts back the move controller that step 2 removed.
                    StateListener.getInstance().addMoveController(m_moveControllerBombButtons);
                    ((GuiElement)m_briefingGuiElement.getChild("text_brief_4")).transform.localPosition = m_positionBriefingText[3];
                    break;
            }
        }
    }
	
	public	int				getBriefingIndex()
	{
		return m_numBriefingComplete;
	}
	
	public			void	unactive()
	{
        if (isEnabled)
        {

            InputListener.getInstance().m_cameraMoveEnabled = true;
            InputListener.getInstance().m_cameraSizeEnabled = true;

            // Closing step 1 adds the boom button's move controller. Closing step 3 turns the
            // dynamite button's feedback back on after step 2 turned it off.
            switch (m_numBriefingComplete)
            {
                case 1: StateListener.getInstance().addMoveController(m_moveControllerBoom); break;
                case 3: GuiManager.getInstance().getElement("button_dynamite").m_buttonComponent.m_isEnableFeedback = true; break;
            }

            // save
            SaveSystem.getInstance().setNumBriefing(m_numBriefingComplete);

            m_briefingGuiElement.activate(false, true, true);
            m_briefingGuiElement.m_children[0].activate(false, true, true);

            // create bombs
            BombManager.getInstance().m_isCreateBomb = true;

            // disable
            enabled = false;
        }
	}
	
	public	void			createBriefing()
	{
        if (isEnabled)
        {
            // Instantiates the briefing prefab, registers it and each of its children with
            // GuiManager, and caches the move controllers used by setBriefing() and unactive().
            // Each call creates a new instance.
            m_moveControllerBoom = GuiManager.getInstance().getElement("but_boom").m_moveController;

            m_briefingGO = (GameObject)Instantiate(m_briefingPrefab);
            m_briefingGuiElement = m_briefingGO.GetComponent<GuiElement>();

            GuiManager.getInstance().addElement(m_briefingGuiElement, true);
            m_briefingGuiElement.activate(false, true, true);

            m_moveControllerBombButtons = GuiManager.getInstance().getElement("bomb_buttons").m_moveController;

            foreach (GuiElement ge in m_briefingGuiElement.m_children)
            {
                GuiManager.getInstance().addElement(ge, false);
            }
        }
	}
}
