/*
 * Persists player progress in PlayerPrefs: level records, audio volumes, achievement flags and a
 * briefing counter. It is a scene-surviving singleton whose save() runs on quit and whenever the
 * app is paused. Level records are stored under the level name as Base64 text of
 * "highScore;stars;complete;0". LevelSystem reads and writes these records through restoreLevel,
 * saveLevel and openLevel. Achievement flags are cached in m_achievementSaves and written to
 * PlayerPrefs only by saveAchievements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveSystem : MonoBehaviour
{
	[HideInInspector]
	public bool m_meetBombShowed = false;
	[HideInInspector]
	public bool m_levelRestarted = false;
	
	//camera state:
	[HideInInspector]
	public Vector3 m_cameraPosition;
	[HideInInspector]
	public float m_cameraSize;
	[HideInInspector]
	public Vector3 m_centerBlocks;
	[HideInInspector]
	public Vector3[] m_borderBlocks = new Vector3[4];
	[HideInInspector]
	public float m_backgroundPositionY;
	[HideInInspector]
	public bool m_isPositionBack;
	
	private List<string> m_proportionKey = new List<string>();

    private bool	m_initialized = false;
	private static SaveSystem		m_Instance;
	private int m_numBriefingComplete;

	public SaveSystem()
	{
        m_isShowedScreenLogo = false;


    }
		
	// Singleton
	public static SaveSystem getInstance()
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
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
    void OnApplicationQuit()
    {
		save();
    }
     
	void OnApplicationPause(bool pauseState) 
	{
		// Saves only when the app goes into the background, not when it resumes.
		if (pauseState) 
		{		
			save();
		}
	}
	
	/// <summary>
	/// restoreSound runs before m_initialized is set, so volumes are read from storage on the first
	/// call only; later calls just sync the sliders.
	/// </summary>
	public void restoreConfig ()
	{
        restoreSound ();
		restoreAchievements();
		
		if(!m_initialized)
		{
			m_initialized = true;
			
			m_numBriefingComplete = PlayerPrefs.GetInt("numBriefingComplete", 0);
		}
	}
	
	public void restoreSound()
	{
		if (!m_initialized)
		{
			float volume = PlayerPrefs.GetFloat("music_volume",1);
		
			SoundManager.getInstance().setMusicVolume(volume);
		
			volume = PlayerPrefs.GetFloat("sound_volume",1);
		
			SoundManager.getInstance().setSoundVolume(volume);
		}
		
		GuiElement guiElement = GuiManager.getInstance().getElement("sbut_music");
		
		if (guiElement)
		{
			guiElement.m_buttonComponent.setSliderValue(SoundManager.getInstance().getMusicVolume());
		}

		guiElement = GuiManager.getInstance().getElement("sbut_sound");
		
		if (guiElement)
		{
			guiElement.m_buttonComponent.setSliderValue(SoundManager.getInstance().getSoundVolume());
		}
	}
	
	public void restoreLevel (string levelName, ref LevelSystem.LevelInfo levelInfo, LevelSystem.LevelInfo defaultLevelInfo = null)
	{
		// The default record is encoded the same way as a stored one, so a missing key decodes to
		// the defaults. For example, defaults of 0 score, 0 stars and unlocked give "0;0;1;0". The
		// fourth field is never read.
		string highScore = "0;0;0;0";
        if (defaultLevelInfo != null)
        {
            highScore = defaultLevelInfo.m_highScore.ToString()+";";
            highScore = highScore + defaultLevelInfo.m_starCount.ToString() + ";";
            highScore = highScore + defaultLevelInfo.m_levelComplete.ToString() + ";0";
        }
        
        
        string base64 = Utils.ToBase64String (highScore);		
		
		string str = PlayerPrefs.GetString (levelName, base64);
		
		string decode = Utils.FromBase64String(str);	

		string[] words = decode.Split(';');

		levelInfo.m_highScore = System.Convert.ToInt32(words[0]);
		levelInfo.m_starCount = System.Convert.ToInt32(words[1]);
		levelInfo.m_levelComplete = System.Convert.ToInt32(words[2]);
    }
    public void restoreAchievements()
	{
		if (ScoreSystem.getInstance())
		{
			foreach(IAchievement achiev in ScoreSystem.getInstance().m_achievementBehaviorList)
			{
				// Once a name is cached, only a true flag is pushed to the achievement;
				// PlayerPrefs is read only the first time a name is seen, with any value above 0
				// counting as earned.
				if (m_achievementSaves.ContainsKey(achiev.getName()))
				{
					if (m_achievementSaves[achiev.getName()]==true)
					{
						achiev.setEarned (true, false);
					}
				}
				else
				{
					bool saveAchievement = false;
					
					int val = PlayerPrefs.GetInt("achiev_"+achiev.getName(), 0);

					if (val>0)
					{
						saveAchievement = true;
					}
					
					achiev.setEarned(saveAchievement, false);
				
					m_achievementSaves.Add(achiev.getName(),saveAchievement);
				}
			}
			
			ScoreSystem.getInstance().restoreAchievements();
		}
	}
	
	/// <summary>
	/// Example: score 1200, 3 stars, finished gives "1200;3;1;0" before Base64 encoding.
	/// </summary>
	public void saveLevel (string levelName, LevelSystem.LevelInfo levelInfo)
	{
		string save = levelInfo.m_highScore.ToString()+";";
		
		save = save + levelInfo.m_starCount.ToString()+";"+ levelInfo.m_levelComplete.ToString() + ";0";
		
		string base64 = Utils.ToBase64String (save);
		
		PlayerPrefs.SetString(levelName, base64);
	}
	
	public void resetLevels ()
	{
		LevelSystem.getInstance().resetLevels();
	}
	
	/// <summary>
	/// Reads the stored record with no defaults (so "0;0;0;0" when absent), sets the unlock flag
	/// and writes it back, keeping the score and stars.
	/// </summary>
	public void openLevel (string levelName)
	{
        LevelSystem.LevelInfo levelInfo = new LevelSystem.LevelInfo();

        restoreLevel(levelName, ref levelInfo);
		
		levelInfo.m_levelComplete = 1;
		
		saveLevel(levelName, levelInfo);
	}
	
	public void saveMusic()
	{
		PlayerPrefs.SetFloat("music_volume", SoundManager.getInstance().getMusicVolume());
	}

	public void saveSound()
	{
		PlayerPrefs.SetFloat("sound_volume", SoundManager.getInstance().getSoundVolume());
	}
	
	/// <summary>
	/// Updates the cache only; the value reaches PlayerPrefs on the next saveAchievements.
	/// </summary>
	public void saveAchievementEarned (string name, bool earned = true)
	{	
		m_achievementSaves[name] = earned;
	}

	public void resetAchievements()
	{
		foreach(IAchievement achiev in ScoreSystem.getInstance().m_achievementBehaviorList)
		{
			achiev.setEarned(false, false);
			saveAchievementEarned(achiev.getName(), false);
		}
		
		AchievementData.getInstance().resetData();
		
		ScoreSystem.getInstance().restoreAchievements();

        UnityGameCenter.getInstance().ResetAllAchievements();
	}

	public int getNumBriefingComplete()
	{
		return m_numBriefingComplete;
	}
	
	/// <summary>
	/// Changes the counter in memory only; save() or resetBiefing writes it.
	/// </summary>
	public void setNumBriefing(int numBrief)
	{
		m_numBriefingComplete = numBrief;
	}
	
	public void resetBiefing()
	{

		m_numBriefingComplete = 0;
		PlayerPrefs.SetInt("numBriefingComplete", m_numBriefingComplete);
	}

	public class AchievSave
	{
		public string m_name;
		public bool m_isEarned;
	}
	
	public void saveAchievements()
	{
		// Sets the AchievementData entry at m_levelsInRowIndex to 0 and saves AchievementData,
		// before writing every cached flag as 1 or 0 under "achiev_" plus its name.
		AchievementData.getInstance().setData(AchievementData.getInstance().m_levelsInRowIndex, 0);
		AchievementData.getInstance().saveData();
		
		foreach(KeyValuePair<string,bool> keyValue in m_achievementSaves)
		{
			int save = 0;
			
			if (keyValue.Value)
			{
				save = 1;
			}
			
		    PlayerPrefs.SetInt("achiev_"+keyValue.Key, save);
		}
	}
	
    public void save()
	{
		saveAchievements();
		
		saveMusic();
		saveSound();
		
		PlayerPrefs.SetInt("numBriefingComplete", m_numBriefingComplete);
    }
	
    public bool m_isShowedScreenLogo;
    public Dictionary<string,bool> m_achievementSaves = new Dictionary<string,bool>();
}
