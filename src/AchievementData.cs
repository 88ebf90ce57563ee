/*
 * A singleton subclass that registers the six counters read by the achievement classes and keeps
 * their indices in public fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementData : AchievementDataBase {
    private static AchievementData m_Instance = null;
    List<AchievementDataBase.Data> m_dataList = new List<AchievementDataBase.Data>();
    public int m_explodeBombIndex;
    public int m_starsIndex;
    public int m_glassBlockSmashedIndex;
    public int m_levelsInRowIndex;
    public int m_countComboIndex;
    public int m_rockBlockSmashedIndex;

    /// <summary>
    /// Registration order fixes the indices at 0 to 5. restoreData has to follow the addData calls
    /// so that every counter loads its saved value, or 0 if nothing is stored.
    /// </summary>
    private AchievementData() {
        m_explodeBombIndex = addData("expBombCount");
        m_starsIndex = addData("starsCount");
        m_glassBlockSmashedIndex = addData("glassBlockSmashedCount");
        m_levelsInRowIndex = addData("levelsInRowIndex");
        m_countComboIndex = addData("countComboIndex");
        m_rockBlockSmashedIndex = addData("rockBlockSmashedIndex");
        restoreData();
    }

    public static AchievementData getInstance() {
        if(m_Instance == null) {
            m_Instance = new AchievementData();
        }
        return m_Instance;
    }

}
