/*
 * Drives a GUI screen that shows the overall score and offers PLAY and GET_FULL buttons. Each
 * frame Update ticks the GUI, reads one pointer from the mouse or the first touch, and passes the
 * click to GuiManager. init must run before the first Update, because Update uses the GuiManager
 * and LevelSystem it caches. init also hooks the element callbacks and writes the overall score
 * into the named text element. Releasing PLAY requests the main menu; GET_FULL opens the
 * configured link.
 */
using UnityEngine;

public class FinalInputListener : MonoBehaviour
{
    public string m_overallScoreElementName;

    private GuiManager m_guiManager;
    private LevelSystem m_levelSystem;


    #region SIGLETONE
    public static FinalInputListener m_Instance;

    public static FinalInputListener getInstance() { return m_Instance; }
    private void initSingleton() {
        // Keeps the first instance and only logs for a duplicate. m_Instance is public, so other
        // code can also overwrite it.
        if (!m_Instance) {
            m_Instance = this;
        }
        else {
            Debug.Log("Error! Create duplicate singleton");
        }
    }
    #endregion


    private void Awake()
    {
        initSingleton();
    }

	private void Update ()
    {
        m_guiManager.update();
        m_guiManager.updateFocus();

        Vector3 moveCamera = Vector3.zero;
        Vector3 positionClick = Vector3.zero;
        bool clickDown = false;
        bool clickUp = false;
        float sizeCamera = 0.0f;

        // On platforms not listed no input is read, so the GUI gets position zero with no press or
        // release.
        switch(Application.platform) {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer: 
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer: {
                inputPC(ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera);
                break;
            }
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android: {
                inputIOS(ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera);
                break;
            }
            default: {
                break;
            }
        }

        // Clicks go to the GUI only while no scene load is in progress (INACTION).
        if(m_levelSystem.getState() == LevelSystem.State.INACTION)
        {
            m_guiManager.injectClick(positionClick, clickDown, clickUp);
        }
	}

    public void init()
    {
        m_guiManager = GuiManager.getInstance();
        m_levelSystem = LevelSystem.getInstance();
        // The delegates are assigned, not added, so they replace any handlers set before.
        m_guiManager.notifyGuiElementDown = new GuiManager.delegateGuiElementDown(onGuiElementDown);
        m_guiManager.notifyGuiElementUp = new GuiManager.delegateGuiElementUp(onGuiElementUp);

        // The score is read and written once per init call and is not refreshed by Update.
        string overallScore = ScoreSystem.getInstance().getOverallScore().ToString();
        GuiElement overallScoreElement = m_guiManager.getElement(m_overallScoreElementName);
        overallScoreElement.m_textAreaComponent.setText(overallScore);
    }

    private void onGuiElementDown(GuiElement element)
    {
    }

    private void onGuiElementUp(GuiElement element)
    {
        switch(element.m_type) {
            case GuiElement.ElementType.BUTTON: {
                switch(element.m_buttonComponent.m_type) {
                    case ButtonType.PLAY: {
                        // Requests the main-menu load and then sets the delay after loading to
                        // zero.
                        LevelSystem.getInstance().loadNotLevel(LevelSystem.State.LOAD_MAIN_MENU, 8.0f, true);
                        LevelSystem.getInstance().setDelayAfterLoadLevel(0);
                        break;
                    }
                    case ButtonType.GET_FULL: {
                        Application.OpenURL(LevelSystem.getInstance().m_androidGetFullLink);
                        break;
                    }
                    default: {
                        break;
                    }
                }
                break;
            }
            default: {
                break;
            }
        }
    }

    private void inputPC(ref Vector3 moveCamera, ref Vector3 positionClick, ref bool clickDown, ref bool clickUp, ref float sizeCamera)
    {
        positionClick = Input.mousePosition;
        // Mouse button 0 only. Down and up are true only in the frame the button changes.
        clickDown = Input.GetMouseButtonDown(0);
        clickUp = Input.GetMouseButtonUp(0);
        sizeCamera = Input.GetAxis("Mouse ScrollWheel") * 1.4f;
    }

    private void inputIOS(ref Vector3 moveCamera, ref Vector3 positionClick, ref bool clickDown, ref bool clickUp, ref float sizeCamera)
    {
        // Only the first touch counts. Began sets down and Ended sets up; other phases set
        // neither. With no touch the position stays zero.
        if (Input.touchCount > 0) {
            Touch tmpTouch = Input.GetTouch(0);
	        positionClick = tmpTouch.position;
	        if(tmpTouch.phase == TouchPhase.Began) {
	            clickDown = true;
	        }
	        else if(tmpTouch.phase == TouchPhase.Ended) {
	            clickUp = true;
	        }
        }
    }
}
