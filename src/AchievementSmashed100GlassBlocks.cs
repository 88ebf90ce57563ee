/*
 * Counts as earned once the saved glass-block-smashed counter in AchievementData reaches 100 or
 * more, so exactly 100 already qualifies.
 */
using UnityEngine;


public class AchievementSmashed100GlassBlocks : IAchievement {
    int m_numGlassBlockSmashed;
    public AchievementSmashed100GlassBlocks(string name, string gameCenterID) : base(name, gameCenterID) {
        m_numGlassBlockSmashed = 100;
    }

    public override bool update() {
        if(m_achievementData.getCountFromData(m_achievementData.m_glassBlockSmashedIndex) >= m_numGlassBlockSmashed) {
            return true;
        }
        return false;
    }

}
