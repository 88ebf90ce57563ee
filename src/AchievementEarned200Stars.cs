/*
 * Counts as earned once the saved stars counter in AchievementData reaches 200 or more, so exactly
 * 200 already qualifies.
 */
using UnityEngine;


public class AchievementEarned200Stars : IAchievement {
    int m_numEarnedStars;
    public AchievementEarned200Stars(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numEarnedStars = 200;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_starsIndex) >= m_numEarnedStars) {
            return true;
        }
        return false;
    }

}
