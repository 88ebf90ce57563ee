/*
 * Counts as earned once the saved stars counter in AchievementData reaches 100 or more, so exactly
 * 100 already qualifies.
 */
using UnityEngine;

public class AchievementEarned100Stars : IAchievement {
    int m_numEarnedStars;
    public AchievementEarned100Stars(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numEarnedStars = 100;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_starsIndex) >= m_numEarnedStars) {
            return true;
        }
        return false;
    }
}
