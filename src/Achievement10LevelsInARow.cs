/*
 * Counts as earned once the saved levels-in-a-row counter in AchievementData reaches 10 or more,
 * so exactly 10 already qualifies.
 */
using UnityEngine;

public class Achievement10LevelsInARow : IAchievement {
    int m_numLevelsInARow;
    public Achievement10LevelsInARow(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numLevelsInARow = 10;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_levelsInRowIndex) >= m_numLevelsInARow) {
            return true;
        }
        return false;
    }

}
