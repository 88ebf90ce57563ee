/*
 * Counts as earned when LevelSystem has no next level, meaning getNextLevelInfo returns null; any
 * non-null level info means not yet.
 */
using UnityEngine;

public class AchievementCompleteGame : IAchievement {

    public AchievementCompleteGame(string name, string gameCenterID) : base(name, gameCenterID) {
    }

    public override bool update() {
        LevelSystem.LevelInfo levelInfo = LevelSystem.getInstance().getNextLevelInfo();
        if(levelInfo == null) {
            return true;
        }
        return false;
    }
}
