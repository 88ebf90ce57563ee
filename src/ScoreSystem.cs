/*
 * Holds the running score and the achievement registry and shows both on the GUI. addScore only
 * marks the score as changed, and Update redraws the text once the score has stayed unchanged for
 * a short real-time delay. Achievements register through addAchievement while init runs
 * AchievementCreator.createAll. updateAchievement evaluates one achievement, and each newly earned
 * one is queued for the board that updateAchievementBoard plays one entry at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreSystem : MonoBehaviour {
    public string m_nameTextArea;
    public int m_score;
    public string m_guiAchievementName;
    public string m_textNumAchievementName;
    public GameObject m_prefabComboText;
    public Color m_comboColorMiddle;
    public Color m_comboColorHigh;

    /// <summary>
    /// One pending board display. m_numAchiev is the earned total at the moment of earning, shown
    /// as "earned/total".
    /// </summary>
    public struct AchievQueue
    {
        public int m_numAchiev;
    }
    TextArea m_textAreaScore;
    bool m_isScoreChanged;
    float m_scoreChangedTime;
    float m_scoreChangedTimeCheck;
    int m_setScoreCount;
    bool m_isNewHeightScore;
    GameObject m_goComboText;

    /// <summary>
    /// Entries are inserted at the front and the board reads from the back, so they appear in the
    /// order they were earned.
    /// </summary>
    List<AchievQueue> m_achiveQueue = new List<AchievQueue>();

    [HideInInspector]
    public List<IAchievement> m_achievementBehaviorList;

    [HideInInspector]
    public List<IAchievement> m_activeAchievementBehaviorList;

    GuiElement m_textNumAchievement;
    GuiElement m_guiAchievement;
    int m_numAchievementsEarned;
    bool m_showAchievBoard;
    bool m_hideAchievBoard;
    AnimationState m_achievBoarsAnimShow;
    AnimationState m_achievBoarsAnimHide;
    float m_timeShowAchievBoard;
    private static ScoreSystem m_Instance = null;

    public static ScoreSystem getInstance(){ return m_Instance; }

    void initSingleton(){
        // The first instance becomes the singleton, and any later one only logs and keeps running
        // with its own lists.
        if(!m_Instance)
		{
			m_Instance = this;
		}
		else 
		{
			Debug.Log("Error! Create duplicate singleton");
		}
    }

	void Awake () {
        initSingleton();
        // Real seconds that score changes must settle before the text is redrawn.
        m_scoreChangedTimeCheck = 0.06f;
        m_isNewHeightScore = false;
        m_achievementBehaviorList = new List<IAchievement>();
        m_activeAchievementBehaviorList = new List<IAchievement>(); 
	}
	
	void Update () {
        // Each addScore resets m_scoreChangedTime, so a burst of calls causes one redraw about
        // 0.06 s after the last call.
        if(m_isScoreChanged && ((Time.realtimeSinceStartup - m_scoreChangedTime) > m_scoreChangedTimeCheck) ) {
            m_textAreaScore.setText(m_score.ToString());
            m_isScoreChanged = false;
            ++m_setScoreCount;
        }
        updateAchievementBoard();
	}

    public void init() {
        if(m_nameTextArea != string.Empty){
            m_textAreaScore = GuiManager.getInstance().getTextArea(m_nameTextArea);
            if(m_textAreaScore){
                m_textAreaScore.setText(m_score.ToString());
            }
        }
        if(m_guiAchievementName != string.Empty) {
            m_guiAchievement = GuiManager.getInstance().getElement(m_guiAchievementName);
            if(m_guiAchievement) {
                m_guiAchievement.activate(false);
                m_textNumAchievement = m_guiAchievement.getChild(m_textNumAchievementName);
                m_achievBoarsAnimShow = m_guiAchievement.animation["show"];
                m_achievBoarsAnimHide = m_guiAchievement.animation["hide"];
            }
        } else {
            // Without a board element name the whole component is disabled, which stops Update and
            // so also stops the delayed score text refresh.
            this.enabled = false;
        }
        m_showAchievBoard = false;
        m_hideAchievBoard = false;

        // Runs after the GUI lookups. Each achievement registers into the list that Awake created.
        AchievementCreator.createAll();
    }

    public void addScore(int score, int numCombo = 0){
        int combo = 1;
        // A combo of 0 or less counts as 1; for example, score 50 with numCombo 3 adds 150.
        if(numCombo > 0) {
            combo = numCombo;
        }
        m_score += score*combo;
        m_isScoreChanged = true;
        m_scoreChangedTime = Time.realtimeSinceStartup;
    }

    public void setHighScore(bool isHeighScore) {
        m_isNewHeightScore = isHeighScore;
    }
    public bool isHighScore() {
        return m_isNewHeightScore;
    }

    public void showComboText(int combo, Vector3 worldPosition) {
        GuiElement guiElement;
        TextArea textArea;
        m_goComboText = (GameObject)Instantiate(m_prefabComboText);
        guiElement = m_goComboText.GetComponent<GuiElement>();
        guiElement.transform.parent = GuiManager.getInstance().m_guiCorePivot.transform;
        textArea = guiElement.GetComponent<TextArea>();
        float start = 7.0f;
        float end = 8.0f;
        // Combos above 10 get the high color and the range 5–6, combos from 6 to 10 get the middle
        // color and 6–7, and the rest keep the prefab color and 7–8. A random value from the
        // chosen range is passed to AddScoreShow.
        if(combo > 10) {
            textArea.m_color = m_comboColorHigh;
            start = 5.0f;
            end = 6.0f;
        } else if(combo > 5) {
            textArea.m_color = m_comboColorMiddle;
            start = 6.0f;
            end = 7.0f;
        }
        guiElement.init();
        guiElement.postInit();
        
        GuiManager.getInstance().addElement(guiElement, false);
        guiElement.m_textAreaComponent.setText("x" + combo.ToString());
        // Only the z offset comes from the prefab, so the text sits at the given x and y at the
        // prefab's depth.
        worldPosition.z += m_prefabComboText.transform.position.z;
        guiElement.transform.position = worldPosition;
        AddScoreShow.getInstance().addElement(guiElement, UnityEngine.Random.Range(start, end));
    }

    public void setNumAchieventOnBoard(int num) {
        m_textNumAchievement.m_textAreaComponent.setText(num.ToString() + "/" + m_achievementBehaviorList.Count);
    }
    public void addAchievement(IAchievement achievement) {
        // The count before adding equals the position the achievement is about to take.
        achievement.init(m_achievementBehaviorList.Count);
        m_achievementBehaviorList.Add(achievement);
    }

    public void restoreAchievements() {
        m_activeAchievementBehaviorList.Clear();
        foreach(IAchievement achievment in m_achievementBehaviorList) {
            if(!achievment.isEarned()) {
                m_activeAchievementBehaviorList.Add(achievment);
            }
        }
        // The earned count is derived: 15 registered with 12 still active gives 3 earned. Earned
        // flags must be set before this runs.
        m_numAchievementsEarned = m_achievementBehaviorList.Count - m_activeAchievementBehaviorList.Count;
    }

    public IAchievement getAchievement(string name) {
        foreach(IAchievement achievement in m_achievementBehaviorList) {
            if(achievement.getName() == name) {
                return achievement;
            }
        }
        // A linear search by name that returns null when nothing matches.
        return null;
    }
    public bool isCompleteAllAchiev() {
        // This is also true while restoreAchievements has not yet filled the active list.
        if(m_activeAchievementBehaviorList.Count == 0) {
            return true;
        }
        return false;
    }

    public void updateAchievement(IAchievement achiev) {
        if(!achiev.isEarned()){
            // An achievement already earned is never checked again. A newly earned one is
            // reported, saved by name, queued for the board and removed from the active list.
            if(achiev.update()){
                achiev.setEarned(true, true);
                ++m_numAchievementsEarned;
                SaveSystem.getInstance().saveAchievementEarned(achiev.getName(), true);
                AchievQueue archiv;
                archiv = new AchievQueue();
                archiv.m_numAchiev = m_numAchievementsEarned;
                m_achiveQueue.Insert(0, archiv);
                m_activeAchievementBehaviorList.Remove(achiev);
            }
        }
    }

    public void updateAchievement(int achievIndex){
        // Negative indices are ignored, such as the -1 left for achievements the free version
        // skips; an index past the list end throws.
        if(achievIndex >= 0){
            IAchievement achiev = m_achievementBehaviorList[achievIndex];
            updateAchievement(achiev);
        }
    }

    public void reportAchievementsToGC(){
        int firstAuthenticatedGC;
        firstAuthenticatedGC = PlayerPrefs.GetInt("FirstAuthenticatedGC", 0);
        // The PlayerPrefs flag limits the reset to the very first call; later calls only report.
        if(firstAuthenticatedGC == 0){
            UnityGameCenter.getInstance().ResetAllAchievements();
            PlayerPrefs.SetInt("FirstAuthenticatedGC", 1);
        }
        foreach(IAchievement achiev in m_achievementBehaviorList){
            // reportGC itself skips achievements that are unearned or have empty IDs.
            achiev.reportGC();
        }
    }

    public void updateAchievementBoard() {
        // Each queued entry goes through three phases. When idle, the board appears, its sound
        // plays and the show animation starts. After 2.5 s of real time it switches to hide. Once
        // the hide animation reaches its length, the board is deactivated and the entry removed,
        // and the next entry starts on the following frame.
        if(m_achiveQueue.Count > 0) {
            if(m_showAchievBoard) {
                if((Time.realtimeSinceStartup - m_timeShowAchievBoard)  > 2.5f) {
                    m_showAchievBoard = false;
                    m_hideAchievBoard = true;
                    m_achievBoarsAnimShow.enabled = false;
                    m_achievBoarsAnimHide.enabled = true;
                    m_achievBoarsAnimHide.time = 0.0f;
                }
                // Dividing by timeScale turns scaled delta time back into real time, so the board
                // animates at normal speed while the game is slowed.
                float tempDelatTime = Time.deltaTime / Time.timeScale;
                m_achievBoarsAnimShow.time += m_achievBoarsAnimShow.speed * tempDelatTime;
                m_guiAchievement.gameObject.SampleAnimation(m_achievBoarsAnimShow.clip, m_achievBoarsAnimShow.time);
            } else if(m_hideAchievBoard) {
                if(m_achievBoarsAnimHide.time >= m_achievBoarsAnimHide.length) {
                    m_guiAchievement.activate(false);
                    m_hideAchievBoard = false;
                    m_achiveQueue.Remove(m_achiveQueue[m_achiveQueue.Count-1]);
                } else {
                    float tempDelatTime = Time.deltaTime / Time.timeScale;
                    m_achievBoarsAnimHide.time += m_achievBoarsAnimHide.speed * tempDelatTime;
                    m_guiAchievement.gameObject.SampleAnimation(m_achievBoarsAnimHide.clip, m_achievBoarsAnimHide.time);
                }
            } else {
                m_guiAchievement.activate(true);
                this.setNumAchieventOnBoard(m_achiveQueue[m_achiveQueue.Count-1].m_numAchiev);
                m_showAchievBoard = true;
                m_timeShowAchievBoard = Time.realtimeSinceStartup;
                m_achievBoarsAnimShow.time = 0.0f;
                m_achievBoarsAnimShow.enabled = true;
                SoundSource soundSource = m_guiAchievement.GetComponent<SoundSource>();
                soundSource.play();
            }
        }
    }

    public int getOverallScore() {
        // Only high scores of completed levels in opened bundles are added; closed bundles
        // contribute nothing.
        int score = 0;
        List<LevelSystem.BundleInfo> levelBundle = LevelSystem.getInstance().m_bundleLevels;
        foreach(LevelSystem.BundleInfo bundle in levelBundle) {
            if(bundle.m_isOpened) {
                List<LevelSystem.LevelInfo> listLevel = bundle.m_levels;
                foreach(LevelSystem.LevelInfo level in listLevel) {
                    if(level.m_levelComplete != 0) {
                        score += level.m_highScore;
                    }
                }
            }
        }

        return score;
    }

}
