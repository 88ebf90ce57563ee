/*
 * Counts as earned once the saved rock-block-smashed counter in AchievementData reaches 150 or
 * more, so exactly 150 already qualifies.
 */
using UnityEngine;

public class AchievementRockBlockSmasherOne : IAchievement {
    int m_numRockBlockSmashed;
    public AchievementRockBlockSmasherOne(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numRockBlockSmashed = 150;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_rockBlockSmashedIndex) >= m_numRockBlockSmashed) {
            return true;
        }
        return false;
    }

}
