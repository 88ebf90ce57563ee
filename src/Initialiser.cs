/*
 * Awake spawns a prefab when no object carries its tag. Start then initialises the scene's manager
 * singletons in a fixed order and skips any manager without an instance. The order carries
 * dependencies: GUI comes before fonts and before the score system's GUI lookups, and the camera
 * comes before the block deactivation height.
 */
using UnityEngine;

public class Initialiser : MonoBehaviour {
    public GameObject m_singleLoadScriptPrefab;
    public static Initialiser m_Instance;
	
    public Initialiser() {
    }

    public static Initialiser getInstance(){
        return m_Instance;
    }

	void Awake () {
        if(m_singleLoadScriptPrefab != null){
            GameObject gameObject;
            // Because the lookup uses the prefab's tag, a later Initialiser does not spawn a
            // second copy.
            gameObject = GameObject.FindGameObjectWithTag(m_singleLoadScriptPrefab.tag);
            if(!gameObject){
                Instantiate(m_singleLoadScriptPrefab);
            }
        }
	}
	
	void Start () {
        if(BombManager.getInstance()){
            BombManager.getInstance().init();
        }
        if(BlockManager.getInstance()){
            BlockManager.getInstance().init();
        }
        if(LanguageManager.getInstance()){
            LanguageManager.getInstance().init();
        }        
        if(GuiManager.getInstance()){
            GuiManager.getInstance().init();
        }
        if(CameraController.getInstance()){
            CameraController.getInstance().init();
        }
        if(FontManager.getInstance()){
            // GuiManager must already be initialised above, because its core pivot is passed in.
            FontManager.getInstance().init(GuiManager.getInstance().m_guiCorePivot);
        }
        if(LevelSystem.getInstance()){
            LevelSystem.getInstance().init();
        }
        if(BlockManager.getInstance()){
            BlockManager.getInstance().initBonusBox();
        }
        if(GuiManager.getInstance()){
            GuiManager.getInstance().postInit();;
        }
        if(ScoreSystem.getInstance()){
            ScoreSystem.getInstance().init();
        }
        if(StateListener.getInstance()){
            StateListener.getInstance().init();
        }
        if(BlockManager.getInstance()) {
            // This reads the camera's minimum constraint, so CameraController must be initialised
            // first; it is not null-checked here.
            BlockManager.getInstance().setDeactivationBodyPos(CameraController.getInstance().getMinConstraint().y);
        }
        if(LocationInputListener.getInstance()){
            LocationInputListener.getInstance().init();
        }
        if(MainMenuInputListener.getInstance()){
            MainMenuInputListener.getInstance().init();
        }
        if(SoundManager.getInstance()){
            SoundManager.getInstance().init();
        }
        if(BombListener.getInstance()){
            BombListener.getInstance().init();
        }
        // These two calls have no null check, so both instances must exist.
        GuiListener.getInstance().init();
        SaveSystem.getInstance().restoreConfig();

        if(Briefing.getInstance()){
            Briefing.getInstance().init(false);
        }
        if(FinalInputListener.getInstance()){
            FinalInputListener.getInstance().init();
        }

        Time.timeScale = 1.0f;
	}

    void Update(){
        // Forces a garbage collection on frames whose count divides by 30, for example frames 30,
        // 60 and 90.
        if(Time.frameCount % 30 == 0){
            System.GC.Collect();
        }
    }
}
