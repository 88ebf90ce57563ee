/*
 * Runs scene changes behind a fade-to-black overlay, and keeps an in-memory catalogue of level
 * bundles with each level's score, stars and unlock flag. init builds the catalogue once from the
 * bundle names and per-bundle level counts, then reads each level's stored record through
 * SaveSystem. Each public load call sets a State, starts the overlay fading in and enables the
 * component. Update waits until the overlay is opaque, calls loadLevel(string), holds for
 * m_delayLoad real seconds, fades back out, then disables itself. levelComplete writes results
 * back and unlocks the following level, which may sit in the next bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelSystem : MonoBehaviour
{
	[HideInInspector]
	public List<BundleInfo>	m_bundleLevels = new List<BundleInfo>();
	
	public  string		m_guiElementName;
	public	string		m_textAreaLevelName;
	public	string		m_textAreaLoadingName;
	public	string		m_textAreaHSLevelName;
    public string m_textAreaRHSLevelName;
    public	string		m_menuLevelName;
	public	string		m_locationLevelName;
	public	string		m_finishLevelName;
	public	string		m_finishLevelNameFree;
	public string	m_pathBundleFolder;
	public string	m_pathBundleFolderForFree;
	public	bool		m_isAutoDetermineLevel;
	public	string[]		m_bundleLevelNames;
	public float	m_delayLoadNoLevel;
	public float	m_delayLoadLevel;
	public string	m_firstBundleName;
    public bool     m_isFreeVersion = false;
    public string		m_getFullLink;
    public string		m_androidGetFullLink;
    /// <summary>
    /// Level counts indexed by bundle position, one entry per name in m_bundleLevelNames; the free
    /// or full array is picked by m_isFreeVersion.
    /// </summary>
    public int[] freeLevelCount;
    public int[] fullLevelCount;
    public GameObject[] createPrafabs;

    /// <summary>
    /// Scene name that was active just before the most recent loadLevel(string) call.
    /// </summary>
    public string m_prevLevelName;

	public class LevelInfo
	{
		public string m_name;
		/// <summary>
		/// 1-based running number across all bundles, assigned in init; it is the number shown
		/// after the level caption.
		/// </summary>
		public int	m_count;
		public int	m_starCount;
        public int	m_highScore;
		/// <summary>
		/// The value 1 is set both when a level is finished and, by levelComplete, on the level
		/// after it, so it acts as the unlocked flag; 0 means locked.
		/// </summary>
		public int	m_levelComplete;
		public string m_bundleName;
    }
	// Values of LevelInfo.m_levelComplete.
	public enum LevelType { COMPLETE = 1 }
	
	public class BundleInfo
	{
		public string m_name;
		public int m_index;
		/// <summary>
		/// Set in init when the bundle's first level is unlocked, and by levelComplete when a level
		/// in this bundle becomes next.
		/// </summary>
		public bool m_isOpened;
		public List<LevelInfo> 	m_levels;
	}
	
	private BundleInfo	m_currentBundleInfo;
	private LevelInfo	m_currLevelInfo;
	/// <summary>
	/// Zero-based position of m_currLevelInfo inside m_currentBundleInfo.m_levels.
	/// </summary>
	private int			m_currentLevelIndex;
	private AlphaController 	m_alphaController;
	private GuiElement		m_guiElementFadeOut;
	private static LevelSystem		m_Instance;
	
	public enum State
	{
		INACTION = 0,
		LOAD_MAIN_MENU,
		LOAD_LOCATION_MENU,
		LOAD_NEXT_LEVEL,
		LOAD_SELECTED_LEVEL,
		LOADING_LEVEL,
		RESTART_LEVEL,
		PRE_INACTION
	}
	
	private State 	m_state;
	private bool	m_initialized = false;
	private GuiElement m_textAreaLevel;
	private GuiElement m_textAreaLoading;
	private GuiElement m_textAreaHSLevel;
    private GuiElement m_textAreaRHSLevel;
    private int	m_levelCount;
	private float	m_timeBeforeLoad;
	/// <summary>
	/// Seconds to hold the opaque screen after the scene load; the load calls overwrite it, so
	/// setDelayAfterLoadLevel must run after them.
	/// </summary>
	private float	m_delayLoad;
	
	// Singleton
	public static LevelSystem getInstance()
	{
		return m_Instance;	
	}
	
	private void initSingleton ()
	{
		// The first instance becomes the shared one; a later duplicate only logs and stays alive.
		if(!m_Instance)
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	// Use this for initialization
	void Awake ()
	{
		initSingleton();

        DontDestroyOnLoad(gameObject);

        // The free build spawns the extra prefabs, while the full build drops both post-load
        // delays to zero, so the fade-out starts on the next frame.
        if (m_isFreeVersion)
        {
            foreach(GameObject go in createPrafabs)
            {
                Instantiate(go);
            }
        }
        else
        {
            m_delayLoadNoLevel = 0;
            m_delayLoadLevel = 0;
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
		// Each load state waits until the overlay reports VISIBLE (screen fully covered) before
		// switching scenes, so the switch happens out of view.
		switch(m_state)
		{
		    case State.LOAD_MAIN_MENU:
				if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				{
                    AdController.Instance.Hide(0.5f);
					loadLevel(m_menuLevelName);					
				}
				break;
            case State.LOAD_NEXT_LEVEL:
                // SetShowAd runs on every frame while the fade-in is still in progress, not only
                // once.
                AdController.Instance.SetShowAd(true);
				if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				{
					loadLevel(nextLevel());					
				}			
				break;
            case State.LOAD_SELECTED_LEVEL:
                AdController.Instance.SetShowAd(true);
                if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				{
					loadLevel(m_currLevelInfo.m_name);					
				}
				break;
		    case State.LOADING_LEVEL:
				// Real time is used, so a zero or paused Time.timeScale does not stall the loading
				// screen.
				if (Time.realtimeSinceStartup - m_timeBeforeLoad > m_delayLoad)
                {
                    m_alphaController.setState(AlphaController.State.TO_INVISIBLE);
                    m_state=State.PRE_INACTION;
                }				
                break;			
		    case State.LOAD_LOCATION_MENU:
                    AdController.Instance.SetShowAd(true);
                if (m_alphaController.getState()==AlphaController.State.VISIBLE)
				{
					loadLevel(m_locationLevelName);
				}
				break;
            case State.RESTART_LEVEL:
                if (m_alphaController.getState()==AlphaController.State.VISIBLE)
                {
                    loadLevel(Application.loadedLevelName);
                }
                break;
            // The component disables itself only once the overlay is fully transparent again; a
            // later load call re-enables it.
            case State.PRE_INACTION:
                if(m_alphaController.getState()==AlphaController.State.INVISIBLE)
                {
                    m_state   = State.INACTION;
                    enabled = false;
                }
                break;
		}
    }

    /// <summary>
    /// The GUI lookups below run on every call, because loadLevel(string) shuts the GuiManager down
    /// before each scene change; only the level catalogue is built once.
    /// </summary>
    public void init ()
	{
        if (m_isFreeVersion)
        {
            m_pathBundleFolder = m_pathBundleFolderForFree;
        }
        m_guiElementFadeOut = GuiManager.getInstance().getElement(m_guiElementName);
		m_alphaController = m_guiElementFadeOut.GetComponent<AlphaController>();

		// When the fade-out finishes, the overlay's callback deactivates the overlay element.
		m_alphaController.notifyReachedInvisible = notifyReachedInvisibleBlackScreen;
		
		// DontDestroyOnLoad applies to root objects, so this object is moved to the scene root.
		transform.parent = null;

        m_textAreaLevel = GuiManager.getInstance().getElement(m_textAreaLevelName);
		m_textAreaLoading = GuiManager.getInstance().getElement(m_textAreaLoadingName);
		m_textAreaHSLevel = GuiManager.getInstance().getElement(m_textAreaHSLevelName);
         m_textAreaRHSLevel = GuiManager.getInstance().getElement(m_textAreaRHSLevelName);

        if (!m_initialized)
		{
			m_initialized = true;
	
			if (m_bundleLevelNames!=null)
			{
				int levelCount = 0;
				int bundleCount = 0;
				
				foreach (string bundleName in m_bundleLevelNames)
				{
					BundleInfo bundleInfo;
					List<LevelInfo> levelList = new List<LevelInfo>();
					
	                List<string> names = new List<string>();
					
	                int levelBundleCount = 0;
	                if (m_isFreeVersion)
	                {
	                    levelBundleCount = freeLevelCount[bundleCount];
	                }
	                else
	                {
	                    levelBundleCount = fullLevelCount[bundleCount];
	                }

	                // Builds names such as "<bundle>_level_01" up to the bundle's count, padding
	                // numbers below 10 with a zero, so count 12 gives _01 … _12.
	                for (int j = 1; j <= levelBundleCount; j++)
	                {
	                   
	                    string str = j.ToString();
	                    if (j < 10)
	                    {
	                        str = "0" + j.ToString();
	                    }

	                    names.Add(bundleName + "_level_" + str);
	                }
					
					bundleInfo = new BundleInfo();
					
					bundleInfo.m_index = bundleCount++;
					bundleInfo.m_name = bundleName;
					bundleInfo.m_levels = new List<LevelInfo>();
	                // Levels are added in ascending number from 1, matching the number that
	                // Utils.getLeftToChar extracts from each name; the scan stops at the first
	                // number with no match, so a gap ends the bundle.
	                for (int j = 1; j < 100; j ++)
					{
	                    bool find = false;
	                    foreach (string levelName in names)
						{
	                        string levelNameNum = Utils.getLeftToChar(levelName,"_");
	                        int levelIndex = System.Convert.ToInt32(levelNameNum);
							LevelInfo levelInfo;
							levelInfo = null;
	                        if (j == levelIndex)
	                        {
	                            find = true;
	                            levelInfo = new LevelInfo();
	                            levelInfo.m_name = levelName;
	                            levelInfo.m_count = ++levelCount;
	                            levelInfo.m_bundleName = bundleInfo.m_name;
	                            LevelInfo defaultLevelInfo = new LevelInfo();
	                            defaultLevelInfo.m_highScore = 0;
	                            defaultLevelInfo.m_starCount = 0;
	                            // Only the very first level of the whole game defaults to
	                            // unlocked; every other level gets 0 unless a stored record says
	                            // otherwise.
	                            if (levelCount == 1)
	                            {
	                                defaultLevelInfo.m_levelComplete = 1;
	                            }
	                            else
	                            {
	                                defaultLevelInfo.m_levelComplete = 0;
	                            }
	                            SaveSystem.getInstance().restoreLevel(levelInfo.m_name, ref levelInfo, defaultLevelInfo);
	                            bundleInfo.m_levels.Add(levelInfo);
	                            // A bundle counts as opened when its first level is unlocked.
	                            if (levelIndex == 1 && levelInfo.m_levelComplete == 1)
	                            {
	                                bundleInfo.m_isOpened = true;
	                            }
	                            break;
	                        }
						}

	                    if (!find)
	                    {
	                        break;
	                    }
					}
					
					m_bundleLevels.Add(bundleInfo);
				}
			}
	
			// If the next bundle is already opened, the last level of this bundle is marked
			// finished and saved, keeping the stored flags consistent with the opened bundles.
			for (int l=0;l<m_bundleLevels.Count;l++)
			{
				BundleInfo bundleInfo = m_bundleLevels[l];
				if (l<m_bundleLevels.Count-1)
				{
					BundleInfo bundleInfoNext = m_bundleLevels[l+1];
					if (bundleInfoNext.m_isOpened)
					{
						
								LevelInfo levelInfo = bundleInfo.m_levels[bundleInfo.m_levels.Count-1];
								levelInfo.m_levelComplete = 1;
								SaveSystem.getInstance().saveLevel(levelInfo.m_name, levelInfo);
							
					}
				}
			}
			
			// With auto-detect on, the current pointers are set from the scene already running,
			// for example when play starts directly inside a level scene.
			if (m_isAutoDetermineLevel)
			{
				findLevelInfo(Application.loadedLevelName);
			}
			
			// Update stays idle until one of the load calls re-enables the component.
			enabled = false;
		}	
	}

    public void findLevelInfo (string loadedLevelName)
	{
		// The break leaves only the inner loop, so when a name occurs in several bundles the last
		// match wins; if no level matches, the current pointers keep their old values.
		foreach (BundleInfo bundleInfo in m_bundleLevels)
		{
			int i = 0;
			foreach (LevelInfo levelInfo in bundleInfo.m_levels)
			{
				if (loadedLevelName==levelInfo.m_name)
				{
					m_currLevelInfo = levelInfo;
					m_currentLevelIndex = i;
					m_currentBundleInfo = bundleInfo;
					break;
				}
				i++;
			}
		}
	}
	
	/// <summary>
	/// Starts a fade to a scene that is not a level (menu or location screen), with the state
	/// passed in; the level, high-score and score captions are hidden, and the loading caption is
	/// hidden too when isNotText is true.
	/// </summary>
	public void loadNotLevel(State state, float speedAlpha = 6.0f, bool isNotText = false)
	{
		enabled = true;
		m_state = state;
		m_alphaController.setState(AlphaController.State.TO_VISIBLE);
		m_alphaController.m_speed = speedAlpha;
		m_guiElementFadeOut.activate(true, true, true);
        m_textAreaLevel.GetComponent<Renderer>().enabled = (false);
        m_textAreaHSLevel.GetComponent<Renderer>().enabled = (false);
        m_textAreaRHSLevel.GetComponent<Renderer>().enabled = (false);
        if (isNotText)
		{
            m_textAreaLoading.GetComponent<Renderer>().enabled = (false);
        }
		m_delayLoad = m_delayLoadNoLevel;
	}
	
	public void setDelayAfterLoadLevel (float delay) {
		m_delayLoad = delay;
	}
	
	/// <summary>
	/// Starts a fade into the level after the current one, showing its number and, when it has one,
	/// its high score during the fade.
	/// </summary>
	public void loadNextLevel()
	{
		enabled = true;
		m_state = State.LOAD_NEXT_LEVEL;		
		m_alphaController.setState(AlphaController.State.TO_VISIBLE);
		m_alphaController.m_speed = 6.0f;
		m_guiElementFadeOut.activate(true, true, true);

        // The caption's current text is used as a prefix: with "Level " and m_count 7 the screen
        // shows "Level 7"; restoring m_text to the prefix keeps later calls building from the same
        // base.
        string baseLevel = m_textAreaLevel.m_textAreaComponent.m_text;
		LevelInfo levelInfo = getNextLevelInfo();

		// At the end of the last bundle there is no next level, and all level captions are hidden.
		if (levelInfo!=null)
		{
			string str = baseLevel+getNextLevelInfo().m_count.ToString();
			m_textAreaLevel.m_textAreaComponent.setText(str);
			m_textAreaLevel.m_textAreaComponent.m_text = baseLevel;
		
			if (levelInfo.m_highScore>0)
			{
                m_textAreaHSLevel.GetComponent<Renderer>().enabled = true;
                m_textAreaRHSLevel.GetComponent<Renderer>().enabled = true;
                m_textAreaRHSLevel.m_textAreaComponent.setText(levelInfo.m_highScore.ToString());
			}
			else
			{
                m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
                m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;
            }
		}
		else
		{
            m_textAreaLevel.GetComponent<Renderer>().enabled = false;
            m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
            m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;
        }
		m_delayLoad = m_delayLoadLevel;
	}
	
	/// <summary>
	/// levelIndex is zero-based within the named bundle; the current pointers are set right away so
	/// Update can load m_currLevelInfo.m_name.
	/// </summary>
	public void loadLevel (string bundleName, int levelIndex)
	{
		m_currentLevelIndex = levelIndex;
		m_currentBundleInfo = getBundle(bundleName);
		m_currLevelInfo = m_currentBundleInfo.m_levels[m_currentLevelIndex];

		enabled = true;
		m_state = State.LOAD_SELECTED_LEVEL;		
		m_alphaController.setState(AlphaController.State.TO_VISIBLE);
		m_alphaController.m_speed = 6.0f;
		m_guiElementFadeOut.activate(true, true, true);

        string baseLevel = m_textAreaLevel.m_textAreaComponent.m_text;
		string str = baseLevel+m_currLevelInfo.m_count.ToString();
		m_textAreaLevel.m_textAreaComponent.setText(str);
		m_textAreaLevel.m_textAreaComponent.m_text = baseLevel;

		if (m_currLevelInfo.m_highScore>0)
		{
            m_textAreaHSLevel.GetComponent<Renderer>().enabled = true;
            m_textAreaRHSLevel.GetComponent<Renderer>().enabled = true;
            m_textAreaRHSLevel.m_textAreaComponent.setText(m_currLevelInfo.m_highScore.ToString());
		}
		else
		{
            m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
            m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;
        }
		m_delayLoad = m_delayLoadLevel;
	}
	
	/// <summary>
	/// Reloads the running scene with a faster fade and no hold, with all captions hidden.
	/// </summary>
	public void restartLevel()
	{
		enabled = true;
		m_state = State.RESTART_LEVEL;		
		m_alphaController.setState(AlphaController.State.TO_VISIBLE);
		m_alphaController.m_speed = 8.0f;
		m_guiElementFadeOut.activate(true, true, true);

        m_textAreaLevel.GetComponent<Renderer>().enabled = false;
        m_textAreaLoading.GetComponent<Renderer>().enabled = false;
        m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
        m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;
		m_delayLoad = 0;
	}
	
	/// <summary>
	/// Unlike getNextLevelInfo, this moves the current pointers forward. For example, at index 4 of
	/// 5 levels in bundle 0 of 3, it moves to bundle 1, index 0. After the last level of the last
	/// bundle, it returns the finish scene for the free or full build.
	/// </summary>
	public string nextLevel()
	{
		List<LevelInfo> levels = m_currentBundleInfo.m_levels;
			
		string levelName = string.Empty;

		if (m_currentLevelIndex>=levels.Count-1)
		{
			int index = m_currentBundleInfo.m_index+1;
			
			if (index<m_bundleLevels.Count)
			{
				m_currentLevelIndex = 0;
				m_currentBundleInfo = m_bundleLevels[index];
				m_currLevelInfo = m_currentBundleInfo.m_levels[m_currentLevelIndex];
				levelName = m_currLevelInfo.m_name;
			}
		}
		else
		{
			m_currentLevelIndex ++;
			m_currLevelInfo = m_currentBundleInfo.m_levels[m_currentLevelIndex];
			levelName = m_currLevelInfo.m_name;
		}
		
		if (string.Empty==levelName)
		{
            if (m_isFreeVersion)
            {
                levelName = m_finishLevelNameFree;

            }
            else
            {
                levelName = m_finishLevelName;
            }
		}
		
		return levelName;
	}

	/// <summary>
	/// Read-only version of the stepping in nextLevel: returns the following level, the first level
	/// of the next bundle, or null after the last bundle.
	/// </summary>
	public LevelInfo getNextLevelInfo()
	{
		List<LevelInfo> levels = m_currentBundleInfo.m_levels;
	
        LevelInfo levelInfo = null;
		if (m_currentLevelIndex>=levels.Count-1)
		{
			int index = m_currentBundleInfo.m_index+1;
			if (index<m_bundleLevels.Count)
			{
            	levelInfo = m_bundleLevels[index].m_levels[0];
			}
        }
		else
		{
            levelInfo = m_currentBundleInfo.m_levels[m_currentLevelIndex+1];
		}


        return levelInfo;
    }

    /// <summary>
    /// Keeps the best score and star count, marks the level finished, and unlocks the level after
    /// it. It returns true only when the score beats the stored high score.
    /// </summary>
    public bool levelComplete(int score, int starCount)
	{
		bool saveLevel = false;
		
		bool newHighScore = false;
		

		
		if (m_currLevelInfo.m_highScore < score)
		{
			m_currLevelInfo.m_highScore = score;
			saveLevel = true;
			newHighScore = true;

        }
		
		if (m_currLevelInfo.m_starCount < starCount)
		{
			m_currLevelInfo.m_starCount = starCount;
			saveLevel = true;

         }

        m_currLevelInfo.m_levelComplete = 1;

        // The record is written only when score or stars improved; the finished flag set just
        // above is stored along with that write.
        if (saveLevel)
		{
			SaveSystem.getInstance().saveLevel(m_currLevelInfo.m_name, m_currLevelInfo);
			
		}
		
		LevelInfo levelInfo = getNextLevelInfo();
		
		if (levelInfo!=null)
		{
			// The bundle's opened flag changes only in memory; only the level's unlock is written,
			// through openLevel.
			BundleInfo bundleInfo = getBundle(levelInfo.m_bundleName);
			bundleInfo.m_isOpened = true;

            if (levelInfo.m_levelComplete == 0)
            {
                levelInfo.m_levelComplete = 1;
                SaveSystem.getInstance().openLevel(levelInfo.m_name);
            }
		}
	
		return newHighScore;
	}

	/// <summary>
	/// Does the actual switch: shuts down the GUI, frees unused assets, loads the scene, then
	/// points the current level at it. For menu scenes findLevelInfo matches nothing, so the
	/// previous level stays current.
	/// </summary>
	public void loadLevel(string name)
	{
		GuiManager.getInstance().shutdown();
		
		// Start of the post-load hold that Update measures in LOADING_LEVEL.
		m_timeBeforeLoad = Time.realtimeSinceStartup;
		
		Resources.UnloadUnusedAssets();
		GC.Collect();

        m_prevLevelName = Application.loadedLevelName;

        Application.LoadLevel(name);

        // Finding the level after the switch is what sets the current pointers when the scene came
        // from nextLevel or a restart.
        findLevelInfo(name);
		
		switch(m_state)
		{
			case State.LOAD_NEXT_LEVEL:
			case State.LOAD_SELECTED_LEVEL:
                AdController.Instance.Hide(3.5f);
                break;
		}

        m_state   = State.LOADING_LEVEL;
		enabled = true;	
	}
	
	public string getCurrentBundleName ()
	{
		if (m_currentBundleInfo!=null)
		{
			return m_currentBundleInfo.m_name;
		}
		
		return string.Empty;
	}

	public BundleInfo getCurrentBundle()
	{
        return m_currentBundleInfo;
    }

    public LevelInfo getCurrentLevelInfo()
    {
        return m_currLevelInfo;
    }

    public State getState ()
	{
		return m_state;
	}

    public void notifyReachedInvisibleBlackScreen()
	{	
		m_guiElementFadeOut.activate(false, true, true);

    }
	
	/// <summary>
	/// Searches only the current bundle, and returns null when the name is not there.
	/// </summary>
	public LevelInfo getLevelInfo (string name)
	{
        List<LevelInfo> list = m_currentBundleInfo.m_levels;
        return list.Find(levelInfo => levelInfo.m_name == name);
	}
	
	
	/// <summary>
	/// Returns every level to its default state: scores and stars cleared, only the level with
	/// m_count 1 unlocked, and every bundle except m_firstBundleName closed. Each level record is
	/// saved again.
	/// </summary>
	public void resetLevels()
	{
		foreach(BundleInfo bundleInfo in m_bundleLevels)
		{
			if (bundleInfo.m_name != m_firstBundleName )
			{
				bundleInfo.m_isOpened = false;
			}
			
			int countList = bundleInfo.m_levels.Count;
			
			for (int j=0;j<countList;j++)
			{
				LevelInfo levelInfo = bundleInfo.m_levels[j];
				
				levelInfo.m_highScore = 0;
				levelInfo.m_starCount = 0;

                if (levelInfo.m_count==1)
				{
					levelInfo.m_levelComplete = 1;
				}
				else
				{
					levelInfo.m_levelComplete = 0;
				}
				
				SaveSystem.getInstance().saveLevel(levelInfo.m_name, levelInfo);
			}
		}
	}
	
	public bool isMainMenu()
	{
        if ((m_menuLevelName==Application.loadedLevelName) ||
		    (m_locationLevelName==Application.loadedLevelName))
		{
			return true;
		}
		
		return false;
	}
	
	public BundleInfo getBundle (string name)
	{
		foreach(BundleInfo bundleInfo in m_bundleLevels)
		{
			if (bundleInfo.m_name==name)
			{
				return bundleInfo;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Changes the value in memory only; nothing is written to storage.
	/// </summary>
	public void clearHighScoreCurrentLevel()
	{
		m_currLevelInfo.m_highScore = 0;
	}

}
