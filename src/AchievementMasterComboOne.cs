/*
 * Counts as earned only when the combo counter is strictly above 10, so a count of 10 fails and 11
 * passes.
 */
using UnityEngine;

public class AchievementMasterComboOne : IAchievement {
    int m_numComboLimit;
    public AchievementMasterComboOne(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numComboLimit = 10;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_countComboIndex) > m_numComboLimit) {
            return true;
        }
        return false;
    }

}
