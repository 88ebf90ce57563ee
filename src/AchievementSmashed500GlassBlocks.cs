/*
 * Counts as earned once the saved glass-block-smashed counter in AchievementData reaches 500 or
 * more, so exactly 500 already qualifies.
 */
using UnityEngine;

public class AchievementSmashed500GlassBlocks : IAchievement {
    int m_numGlassBlockSmashed;
    public AchievementSmashed500GlassBlocks(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numGlassBlockSmashed = 500;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_glassBlockSmashedIndex) >= m_numGlassBlockSmashed) {
            return true;
        }
        return false;
    }

}
