/*
 * Counts as earned once the saved exploded-bombs counter in AchievementData reaches 500 or more,
 * so exactly 500 already qualifies.
 */
using UnityEngine;

public class AchievementExp500Bobms : IAchievement {
    int m_numExpBombs;

    public AchievementExp500Bobms(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numExpBombs = 500;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_explodeBombIndex) >= m_numExpBombs) {
            return true;
        }
        return false;
    }
}
