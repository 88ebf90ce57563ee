/*
 * Counts as earned only when the combo counter is strictly above 20, so a count of 20 fails and 21
 * passes.
 */
using UnityEngine;

public class AchievementMasterComboTwo : IAchievement {
    int m_numComboLimit;
    public AchievementMasterComboTwo(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numComboLimit = 20;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_countComboIndex) > m_numComboLimit) {
            return true;
        }
        return false;
    }

}
