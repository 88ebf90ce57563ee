/*
 * Counts as earned once the saved exploded-bombs counter in AchievementData reaches 100 or more,
 * so exactly 100 already qualifies.
 */
using UnityEngine;

public class AchievementExp100Bobms : IAchievement {
    int m_numExpBombs;

    public AchievementExp100Bobms(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numExpBombs = 100;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_explodeBombIndex) >= m_numExpBombs) {
            return true;
        }
        return false;
    }
}
