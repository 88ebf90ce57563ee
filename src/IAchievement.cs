/*
 * A subclass supplies update(), which says whether its condition holds right now, and this base
 * keeps the earned flag, name and service ID. Construction registers the object with ScoreSystem,
 * which calls init with the list position that getIndex returns.
 */
using UnityEngine;

public abstract class IAchievement {
    protected string m_achievementGameCenterID;
    protected bool m_isEarned;
    protected string m_name;
    protected AchievementData m_achievementData;
    private int m_index;

    /// <summary>
    /// ScoreSystem's instance must already exist with its list created, or the registration below
    /// throws.
    /// </summary>
    public IAchievement(string name, string gameCenterID) {
        m_isEarned = false;
        m_name = name;
        ScoreSystem.getInstance().addAchievement(this);
        m_achievementData = AchievementData.getInstance();
        m_achievementGameCenterID = gameCenterID;
    }

    public virtual void init(int index) {
        m_index = index;
    }
    public abstract bool update();

    public bool isEarned() {
        return m_isEarned;
    }

    public void setEarned(bool enable, bool reportToGC = false) {
        m_isEarned = enable;
        if(reportToGC) {
            reportGC();
        }
    }

    public string getName() {
        return m_name;
    }
    public int getIndex() { return m_index; }

    public void reportGC() {
        // Nothing is reported unless the achievement is earned and its ID is non-empty, which
        // skips the empty IDs the free version assigns.
        if(m_isEarned && m_achievementGameCenterID != string.Empty) {
            UnityGameCenter.getInstance().ReportAchievement(m_achievementGameCenterID);
        }
    }
}
