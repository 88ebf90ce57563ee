/*
 * Builds every achievement object at startup and records where each one landed in ScoreSystem's
 * achievement list. Constructing an achievement registers it with ScoreSystem, and its list
 * position becomes its index, so the order of the constructor calls fixes the values stored in the
 * static fields. The free version uses different service IDs and skips six achievements, which
 * leaves their fields at -1. ScoreSystem.updateAchievement(int) ignores negative values, so a
 * skipped achievement is never evaluated.
 */
using UnityEngine;

public class AchievementCreator {
    /// <summary>
    /// Each field holds a position in ScoreSystem.m_achievementBehaviorList, or -1 when createAll
    /// did not build that achievement.
    /// </summary>
    public static int m_fastManId;
    public static int m_completeGameId;
    public static int m_exp100BombsId;
    public static int m_exp500BombsId;
    public static int m_exp1000BombsId;
    public static int m_earned100StarsId;
    public static int m_earned200StarsId;
    public static int m_smashed100GlassBlockId;
    public static int m_smashed500GlassBlockId;
    public static int m_10LevelsInARowId;
    public static int m_20LevelsInARowId;
    public static int m_MasterComboOneId;
    public static int m_MasterComboTwoId;
    public static int m_rockBlockSmasherOneId;
    public static int m_rockBlockSmasherTwoId;

    public AchievementCreator() {
    }

    /// <summary>
    /// Both ScoreSystem's instance, with the list it creates in Awake, and LevelSystem's instance
    /// must exist here, because both are dereferenced. ScoreSystem.init calls this method, and each
    /// call constructs and registers a fresh set of objects.
    /// </summary>
    public static void createAll() {
        // Setting every field to -1 first means any achievement skipped below keeps the value that
        // updateAchievement(int) treats as absent.
        m_fastManId = -1;
        m_completeGameId = -1;
        m_exp100BombsId = -1;
        m_exp500BombsId = -1;
        m_exp1000BombsId = -1;
        m_earned100StarsId = -1;
        m_earned200StarsId = -1;
        m_smashed100GlassBlockId = -1;
        m_smashed500GlassBlockId = -1;
        m_10LevelsInARowId = -1;
        m_20LevelsInARowId = -1;
        m_MasterComboOneId = -1;
        m_MasterComboTwoId = -1;
        m_rockBlockSmasherOneId = -1;
        m_rockBlockSmasherTwoId = -1;

        IAchievement achievement;
        string netFastMan = "blFastMan";
        string netCompleteGame = "blGameComplete";
        string netExp100Bombs = "blExp100Bombs";
        string netExp500Bombs = "blExp500Bombs";
        string netExp1000Bombs = "blExp1000Bombs";
        string netEarned100Stars = "blEarned100Stars";
        string netEarned200Stars = "blEarned200Stars";
        string netSmashed100GlassBlocks = "blSmashed100GlassBlosk";
        string netSmashed500GlassBlocks = "blSmashed500GlassBlosk";
        string net10LevelsInRow = "bl10LevelsInRow";
        string net20LevelsInRow = "bl20LevelsInRow";
        string netMasterCombo1 = "blMasterCombo1";
        string netMasterCombo2 = "blMasterCombo2";
        string netRockBlockSmasher1 = "blRockBlockSmasher1";
        string netRockBlockSmasher2 = "blRockBlockSmasher2";

        // In the full version, the constructors below receive these service IDs.
        netFastMan = "achievement_fast_man";
        netCompleteGame = "achievement_game_complete";
        netExp100Bombs = "achievement_100_bombs";
        netExp500Bombs = "achievement_500_bombs";
        netExp1000Bombs = "achievement_1000_bombs";
        netEarned100Stars = "achievement_100_stars";
        netEarned200Stars = "achievement_200_stars";
        netSmashed100GlassBlocks = "achievement_glass_block_smasher_i";
        netSmashed500GlassBlocks = "achievement_glass_block_smasher_ii";
        net10LevelsInRow = "achievement_levels_in_a_row_i";
        net20LevelsInRow = "achievement_levels_in_a_row_ii";
        netMasterCombo1 = "achievement_combo_master_i";
        netMasterCombo2 = "achievement_combo_master_ii";
        netRockBlockSmasher1 = "achievement_rock_block_smasher_i";
        netRockBlockSmasher2 = "achievement_rock_block_smasher_ii";

        // In the free version some IDs change and six become empty. Each empty ID belongs to an
        // achievement that the isFree checks below do not construct, and reportGC skips empty IDs
        // in any case.
        if(LevelSystem.getInstance().m_isFreeVersion) {
            netFastMan = "achievement_fast_man";
            netCompleteGame = "achievement_game_complete";
            netExp100Bombs = "achievement_100_bombs";
            netExp500Bombs = "achievement_500_bombs";
            netExp1000Bombs = string.Empty;
            netEarned100Stars = string.Empty;
            netEarned200Stars = string.Empty;
            netSmashed100GlassBlocks = "achievement_glass_block_smasher";
            netSmashed500GlassBlocks = string.Empty;
            net10LevelsInRow = "achievement_levels_in_a_row";
            net20LevelsInRow = string.Empty;
            netMasterCombo1 = "achievement_combo_master";
            netMasterCombo2 = "achievement_combo_master_ii";
            netRockBlockSmasher1 = "achievement_rock_block_smasher";
            netRockBlockSmasher2 = string.Empty;
        }

        // Indices follow construction order. Starting from an empty list, the full version gives
        // FastMan 0, CompleteGame 1, Exp100Bombs 2, Exp500Bombs 3, and so on up to
        // RockBlockSmasherTwo at 14. The free version gives FastMan 0 through Exp500Bombs 3, then
        // Smashed100GlassBlocks 4, 10LevelsInARow 5, the two combo achievements 6 and 7, and
        // RockBlockSmasherOne 8.
        achievement = new AchievementFastMan("FastMan", netFastMan);
        m_fastManId = achievement.getIndex();
        achievement = new AchievementCompleteGame("CompleteGame", netCompleteGame);
        m_completeGameId = achievement.getIndex();
        achievement = new AchievementExp100Bobms("Exp100Bombs", netExp100Bombs);
        m_exp100BombsId = achievement.getIndex();
        bool isFree = LevelSystem.getInstance().m_isFreeVersion;
        achievement = new AchievementExp500Bobms("Exp500Bombs", netExp500Bombs);
        m_exp500BombsId = achievement.getIndex();
        if(!isFree) {
            achievement = new AchievementExp1000Bobms("Exp1000Bombs", netExp1000Bombs);
            m_exp1000BombsId = achievement.getIndex();
            achievement = new AchievementEarned100Stars("Earned100Stars", netEarned100Stars);
            m_earned100StarsId = achievement.getIndex();
            achievement = new AchievementEarned200Stars("Earned200Stars", netEarned200Stars);
            m_earned200StarsId = achievement.getIndex();
        }
        achievement = new AchievementSmashed100GlassBlocks("Smashed100GlassBlocks", netSmashed100GlassBlocks);
        m_smashed100GlassBlockId = achievement.getIndex();
        if(!isFree) {
            achievement = new AchievementSmashed500GlassBlocks("Smashed500GlassBlocks", netSmashed500GlassBlocks);
            m_smashed500GlassBlockId = achievement.getIndex();
        }
        if(!isFree) {
            // This is built before 10LevelsInARow, so in the full version the 20-level achievement
            // gets the lower index: 9 against 10.
            achievement = new Achievement20LevelsInARow("20LevelsInARow", net20LevelsInRow);
            m_20LevelsInARowId = achievement.getIndex();
        }
        achievement = new Achievement10LevelsInARow("10LevelsInARow", net10LevelsInRow);
        m_10LevelsInARowId = achievement.getIndex();
        achievement = new AchievementMasterComboOne("MasterComboOne", netMasterCombo1);
        m_MasterComboOneId = achievement.getIndex();
        achievement = new AchievementMasterComboTwo("MasterComboTwo", netMasterCombo2);
        m_MasterComboTwoId = achievement.getIndex();
        achievement = new AchievementRockBlockSmasherOne("Smashed100RockBloks", netRockBlockSmasher1);
        m_rockBlockSmasherOneId = achievement.getIndex();
        if(!isFree) {
            achievement = new AchievementRockBlockSmasherTwo("Smashed200RockBloks", netRockBlockSmasher2);
            m_rockBlockSmasherTwoId = achievement.getIndex();
        }
    }
}
