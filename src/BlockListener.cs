/*
 * Turns block and bonus-box events into score, destruction counts, achievement progress and
 * removals from BlockManager's collections. One instance registers itself in Awake and caches
 * AchievementData there, so the handlers must not run before Awake. The fracture handlers scale
 * their points by the combo of the impact that caused them.
 */
using UnityEngine;

public class BlockListener : MonoBehaviour
{
    private AchievementData m_achievementData;

    private static BlockListener m_Instance;
    public static BlockListener getInstance() { return m_Instance; }
    /// <summary>
    /// Keeps the first instance; a later one only logs and is not registered. Unity's bool test
    /// also treats a destroyed instance as absent, so a newer object can take its place.
    /// </summary>
    private void initSingleton() {
        if(!m_Instance) {
            m_Instance = this;
        }
        else {
            Debug.Log("Error! Create duplicate singleton");
        }
    }

    private void Awake()
    {
        initSingleton();
        m_achievementData = AchievementData.getInstance();
    }
    
    public void onBonusBoxAddBomb(BonusBox box)
    {
        BombManager.getInstance().addBomb(box.m_bombType);

        switch(box.m_bombType) {
            case BombType.BOMB: {
                break;
            }
            case BombType.DYNAMITE: {
                break;
            }
            case BombType.POWDER: {
                break;
            }
        }
    }

    public void onBlockFractured(Block.BlockType type, DamageController damageCnrt)
    {
        // Combo stays 0 unless both the damage controller and its impact controller exist.
        int combo = 0;
        if(damageCnrt && damageCnrt.m_impactDamageController) {
            combo = damageCnrt.m_impactDamageController.m_scoreObject.getCombo();
        }
        // Whole blocks give 100 base points, fragments 50 and deposed blocks 25 with no combo;
        // each also counts one destruction.
        ScoreSystem.getInstance().addScore(100, combo);
        DestructionSystem.getInstance().increment();

        switch (type) {
            case Block.BlockType.GLASS: {
                // Only glass and rock feed achievements: the counter is incremented first, then
                // each related achievement update is requested.
                m_achievementData.incrementCountInData(m_achievementData.m_glassBlockSmashedIndex, 1);
                ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_smashed100GlassBlockId);
                ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_smashed500GlassBlockId);
                break;
            }
            case Block.BlockType.ROCK: {
                m_achievementData.incrementCountInData(m_achievementData.m_rockBlockSmashedIndex, 1);
                ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_rockBlockSmasherOneId);
                ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_rockBlockSmasherTwoId);
                break;
            }
        }
    }

    public void onBlockFragmentFractured(DamageController damageCnrt)
    {
        int combo = 0;
        if(damageCnrt && damageCnrt.m_impactDamageController) {
            combo = damageCnrt.m_impactDamageController.m_scoreObject.getCombo();
        }
        ScoreSystem.getInstance().addScore(50, combo);
        DestructionSystem.getInstance().increment();
    }

    public void onBlockDeposed(DamageController damageController)
    {
        ScoreSystem.getInstance().addScore(25, 0);
        DestructionSystem.getInstance().increment();
    }
    
    public void onUnactiveBlock(Block block)
    {
        BlockManager.getInstance().removeBlock(block);
    }

    public void onUnactiveBlockBroken(Block block)
    {
        // Removes the block's broken mesh from the list, not the block itself.
        BlockManager.getInstance().m_brokenBlocks.Remove(block.m_meshBroken);
    }

    public void onUnactiveBonusBox(BonusBox box)
    {
        BlockManager.getInstance().m_bonusBoxes.Remove(box);
    }
}
