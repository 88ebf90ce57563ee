/*
 * Counts as earned when the state is LEVEL_FINISH while Time.timeSinceLevelLoad is still under 10
 * seconds; exactly 10.0 does not qualify.
 */
using UnityEngine;


public class AchievementFastMan : IAchievement {
    float m_time;

    public AchievementFastMan(string name, string gameCenterID) : base(name, gameCenterID) {
        m_time = 10.0f;
    }

    public override bool update() {
        if(StateListener.getInstance().getState() == StateListener.State.LEVEL_FINISH && Time.timeSinceLevelLoad < m_time) {
            return true;
        }
        return false;
    }

}
