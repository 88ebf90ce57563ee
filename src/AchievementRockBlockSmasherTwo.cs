/*
 * Counts as earned once the saved rock-block-smashed counter in AchievementData reaches 300 or
 * more, so exactly 300 already qualifies.
 */
using UnityEngine;

public class AchievementRockBlockSmasherTwo : IAchievement {
    int m_numRockBlockSmashed;
    public AchievementRockBlockSmasherTwo(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numRockBlockSmashed = 300;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_rockBlockSmashedIndex) >= m_numRockBlockSmashed) {
            return true;
        }
        return false;
    }

}
