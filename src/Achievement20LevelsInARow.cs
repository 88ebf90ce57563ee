/*
 * Counts as earned once the saved levels-in-a-row counter in AchievementData reaches 20 or more,
 * so exactly 20 already qualifies.
 */
using UnityEngine;


public class Achievement20LevelsInARow : IAchievement {
    int m_numLevelsInARow;
    public Achievement20LevelsInARow(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numLevelsInARow = 20;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_levelsInRowIndex) >= m_numLevelsInARow) {
            return true;
        }
        return false;
    }

}
