/*
 * Counts as earned once the saved exploded-bombs counter in AchievementData reaches 1000 or more,
 * so exactly 1000 already qualifies.
 */
using UnityEngine;

public class AchievementExp1000Bobms : IAchievement {
    int m_numExpBombs;

    public AchievementExp1000Bobms(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numExpBombs = 1000;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_explodeBombIndex) >= m_numExpBombs) {
            return true;
        }
        return false;
    }
}
