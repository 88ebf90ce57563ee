/*
 * Relays bomb events to the bomb buttons, achievements, sounds, a warning element and the
 * briefing. One instance registers in Awake. init must run before onNoCreateBomb, which uses the
 * element init looks up without a null check. During the briefing, onCreateBomb decides whether a
 * click may place a bomb by setting BombManager's flag, and onAfterCreateBomb moves the briefing
 * on once one is placed.
 */
using UnityEngine;

public class BombListener : MonoBehaviour
{
    private BombButtonController m_bombButtonController;
    private AchievementData m_achievementData;
    private GuiElement m_guiElmNoCreateBomb;

    private static BombListener m_Instance;
    public static BombListener getInstance() { return m_Instance; }
    private void initSingleton() {
        if(!m_Instance) {
            m_Instance = this;
        }
        else {
            Debug.Log("Error! Create duplicate singleton");
        }
    }
    private void Awake() {
        initSingleton();
        // Left null so getButtonController fetches the controller on first use.
        m_bombButtonController = null;
        m_achievementData = AchievementData.getInstance();
    }

    public void init()
    {
        m_guiElmNoCreateBomb = GuiManager.getInstance().getElement("no_create_bomb");
    }

    public void onIncrementBombCount(BombType type, int count)
    {
        BombButtonController bbc = getButtonController();
        if (bbc) {
            bbc.increment(type, count);
        }
    }

    public void onDecrementBombCount(BombType type, int count)
    {
        BombButtonController bbc = getButtonController();
        if (bbc) {
            bbc.decrement(type, count);
        }
    }

    public BombButtonController getButtonController()
    {
        // Unity's == also treats a destroyed controller as null, so it is fetched again. If none
        // exists, the increment and decrement callers skip the update.
        if(m_bombButtonController == null) {
            m_bombButtonController = BombButtonController.getInstance();
        }
        return m_bombButtonController;
    }

    public void onExplodeBomb(Bomb bomb)
    {
        // The explode counter goes up by one before the three achievement updates are requested.
        m_achievementData.incrementCountInData(m_achievementData.m_explodeBombIndex, 1);
        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_exp100BombsId);
        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_exp500BombsId);
        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_exp1000BombsId);
    }

    public void onPreExplode(Bomb bomb)
    {
        // Only plain bombs react: the first sound named fuze is played and the search stops. Other
        // types do nothing.
        switch(bomb.m_type) {
            case BombType.BOMB: {
                foreach(SoundSource tmpSoundSource in bomb.m_sounds) {
                    if(tmpSoundSource.m_name == "fuze") {
                        tmpSoundSource.play();
                        break;
                    }
                }
                break;
            }
            default: {
                break;
            }
        }
    }
    
    public void onNoCreateBomb(Vector3 position)
    {
        m_guiElmNoCreateBomb.activate(true, true, true);
        // Takes only x and y from the click and keeps the element's own depth.
        position.z = m_guiElmNoCreateBomb.transform.position.z;
        m_guiElmNoCreateBomb.transform.position = position;
        AlphaController alphaCntrl = m_guiElmNoCreateBomb.GetComponent<AlphaController>();
        alphaCntrl.setState(AlphaController.State.TO_VISIBLE, true);
    }
    
    public void onCreateBomb(Vector3 position)
    {
        Briefing briefing = Briefing.getInstance();
        if(briefing.enabled) {
            int briefIndex = briefing.getBriefingIndex();
            if (briefIndex == 0) {
                // Outside the briefing nothing happens here. At steps 0 and 3 the click must fall
                // strictly inside that step's min–max rectangle to allow a bomb; with min (10,10)
                // and max (50,40), (30,20) passes and (10,20) fails. Other steps never set the
                // flag.
                if (position.x > briefing.m_positionBriefingClickMin[briefIndex].x &&
                    position.x < briefing.m_positionBriefingClickMax[briefIndex].x &&
                    position.y > briefing.m_positionBriefingClickMin[briefIndex].y &&
                    position.y < briefing.m_positionBriefingClickMax[briefIndex].y)
                {
                    BombManager.getInstance().m_isCreateBomb = true;
                }
            }
            else if (briefIndex == 3) {
                if (position.x > briefing.m_positionBriefingClickMin[briefIndex].x &&
                    position.x < briefing.m_positionBriefingClickMax[briefIndex].x &&
                    position.y > briefing.m_positionBriefingClickMin[briefIndex].y &&
                    position.y < briefing.m_positionBriefingClickMax[briefIndex].y)
                {
                    BombManager.getInstance().m_isCreateBomb = true;
                    // Step 3 also ends the briefing once its click is accepted.
                    briefing.unactive();
                }
            }
        }
    }
    
    public void onAfterCreateBomb()
    {
        Briefing briefing = Briefing.getInstance();
        if(briefing.enabled) {
            int briefIndex = briefing.getBriefingIndex();
            if(briefIndex == 0) {
                // Moves the briefing from step 0 to step 1 after a bomb is placed.
                briefing.setBriefing(briefIndex + 1);
            }
        }
    }
}
