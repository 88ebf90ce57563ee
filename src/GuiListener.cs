/*
 * Singleton MonoBehaviour that answers GUI callbacks for bomb selection, the level-finish window
 * and volume sliders. Awake registers the first instance so other code can reach it through
 * getInstance. onInitLMenu builds the bomb menu from BombManager counts and picks a starting bomb;
 * onLMenuCurrentButton later overwrites the same BombManager.m_currentBombType when the player
 * picks another. onGuiElementShow fills the level-finish window with either failure or completion
 * content, caching the star elements on UpdateWindowComplete before enable and the play call run.
 * The slider handlers pass volume to SoundManager and keep each slider's mute sign in step with
 * its value.
 */
using UnityEngine;
using Helpers;
using System;

public class GuiListener : MonoBehaviour
{
    /// <summary>
    /// Name of the level-finish GUI element that init looks up; when it equals string.Empty, init
    /// does nothing.
    /// </summary>
    public string m_guiLevelFinishName;

    /// <summary>
    /// Set by the first Awake only; getInstance returns null before any instance has woken.
    /// </summary>
    static GuiListener m_Instance;
	public static GuiListener getInstance()
	{
		return m_Instance;
	}
	/// <summary>
	/// Keeps the first instance; a later one only logs the error and stays active, but getInstance
	/// never returns it.
	/// </summary>
	void initSingleton()
	{
		 // Uses Unity's object truth test, so a destroyed instance counts as absent and a new one
		 // can take its place.
		 if (!m_Instance){
		 	m_Instance = this;	
		}
		else {
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	void Awake () 
	{
		 initSingleton();
	}
	
    /// <summary>
    /// Finds the level-finish element through GuiManager and initialises its UpdateWindowComplete;
    /// the element must carry that component, because the result of GetComponent is used without a
    /// check.
    /// </summary>
    public void init()
    {
        if (m_guiLevelFinishName != string.Empty)
        {
            GuiElement guiElement = GuiManager.getInstance().getElement(m_guiLevelFinishName);
            if (guiElement)
            {
                UpdateWindowComplete script = guiElement.GetComponent<UpdateWindowComplete>();

                script.init();
            }
        }
    }

    /// <summary>
    /// Sets up an L-menu when it is created; only the BOMBS menu type is handled, and any other
    /// type is left untouched.
    /// </summary>
    public void onInitLMenu(ButtonLMenu menu)
    {
        switch (menu.m_type)
        {
            case ButtonMenuType.BOMBS:
                {
                    BombManager bomb = BombManager.getInstance();
                    // The menu is given the total bomb count; the per-type counts below decide
                    // which buttons are disabled.
                    int count = bomb.getCountBomb();
                    menu.init(count);

                    // A type is flagged for disabling exactly when its count is zero.
                    bool bdisableBomb = false;
                    bool bdisableDynamite = false;
                    bool bdisablePowder = false;

                    if (bomb.getCount(BombType.BOMB) == 0) bdisableBomb = true;
                    if (bomb.getCount(BombType.DYNAMITE) == 0) bdisableDynamite = true;
                    if (bomb.getCount(BombType.POWDER) == 0) bdisablePowder = true;


                    // The starting bomb is picked in the order dynamite, bomb, powder; for example
                    // counts of dynamite 0, bomb 3 and powder 5 give BOMB, and all three at 0 give
                    // BombType.NULL.
                    BombType firstAvailableBomb = BombType.DYNAMITE;
                    if (bomb.getCount(BombType.DYNAMITE) == 0)
                    {
                        if (bomb.getCount(BombType.BOMB) == 0)
                        {
                            if (bomb.getCount(BombType.POWDER) != 0) firstAvailableBomb = BombType.POWDER;
                            else firstAvailableBomb = BombType.NULL;
                        }
                        else firstAvailableBomb = BombType.BOMB;
                    }

                    menu.initButton(ButtonType.BOMB, bdisableBomb);
                    menu.initButton(ButtonType.DYNAMITE, bdisableDynamite);
                    menu.initButton(ButtonType.POWDER, bdisablePowder);

                    // The choice is written into BombManager first, then mapped through Convert to
                    // the matching button, which is marked as current.
                    bomb.m_currentBombType = firstAvailableBomb;
                    menu.setCurrentButton(Convert.convert(bomb.m_currentBombType), true);

                    // The controller is optional here and only initialised when the menu has one.
                    BombButtonController bombButtonController = menu.GetComponent<BombButtonController>();
                    if(bombButtonController)
                        bombButtonController.init(menu);

                    // Show and hide speeds depend on the platform: desktop players and editors get
                    // 16 and 14, Android and iPhone get 12 and 8, and any other platform keeps the
                    // menu's existing values.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.OSXPlayer:
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.WindowsEditor:
                            {
                                menu.m_showButtonSpeed = 16f;
                                menu.m_hideButtonSpeed = 14f;
                            }
                            break;

                        case RuntimePlatform.Android:
                        case RuntimePlatform.IPhonePlayer:
                            {
                                menu.m_showButtonSpeed = 12f;
                                menu.m_hideButtonSpeed = 8f;
                            }
                            break;

                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles a button becoming current in the BOMBS menu by storing the matching bomb type in
    /// BombManager and moving the controller's frame onto that button's GameObject. Unlike
    /// onInitLMenu, this assumes the menu carries a BombButtonController. Button types other than
    /// BOMB, DYNAMITE and POWDER change nothing.
    /// </summary>
    public void onLMenuCurrentButton(ButtonLMenu menu, MenuButton button)
    {
        switch (menu.m_type)
        {
            case ButtonMenuType.BOMBS:
                {
                    BombButtonController bombButtonController = menu.GetComponent<BombButtonController>();

                    switch (button.m_button.m_type)
                    {
                        case ButtonType.BOMB:
                            {
                                BombManager.getInstance().m_currentBombType = BombType.BOMB;
                                bombButtonController.m_frameBombButton.setButton(menu.getButton(ButtonType.BOMB).m_button.gameObject);
                            }
                            break;

                        case ButtonType.DYNAMITE:
                            {
                                BombManager.getInstance().m_currentBombType = BombType.DYNAMITE;
                                bombButtonController.m_frameBombButton.setButton(menu.getButton(ButtonType.DYNAMITE).m_button.gameObject);
                            }
                            break;

                        case ButtonType.POWDER:
                            {
                                BombManager.getInstance().m_currentBombType = BombType.POWDER;
                                bombButtonController.m_frameBombButton.setButton(menu.getButton(ButtonType.POWDER).m_button.gameObject);
                            }
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Fills the LEVEL_FINISH window when it is shown; the branch depends on
    /// DestructionSystem.isLevelComplete, and other element types are ignored.
    /// </summary>
    public void onGuiElementShow(GuiElement element)
    {
        switch (element.m_elementType)
        {
            case GuiElementType.LEVEL_FINISH:
                {
                    UpdateWindowComplete windowComplete = element.GetComponent<UpdateWindowComplete>();

                    // Failure path: adjusts the buttons, swaps the heading to the failed text,
                    // shows the percentages and activates the star pictures.
                    if (!DestructionSystem.getInstance().isLevelComplete())
                    {
                        foreach (GuiElement child in element.m_children)
                        {
                            if(child.m_buttonComponent != null)
                            {
                                bool disableNextButton = false;
                                // Fetched again for each button child; the result is the same
                                // every time within one call.
                                LevelSystem.LevelInfo nextLeveInfo = LevelSystem.getInstance().getNextLevelInfo();
                                // If a next level exists and its m_levelComplete is non-zero, the
                                // next-level button is left alone and the other buttons are not
                                // shifted. In every other case, including no next level,
                                // NEXT_LEVEL is activated and RESTART and SELECT_SEASON move 2.6
                                // units along x from their starting position.
                                if (nextLeveInfo != null && nextLeveInfo.m_levelComplete != 0)
                                {
                                    disableNextButton = true;
                                }

                                Vector3 deltaPos = Vector3.zero;
                                if (!disableNextButton)
                                {
                                    deltaPos = new Vector3(2.6f, 0f, 0f);                                     
                                }


                                switch (child.m_buttonComponent.m_type)
                                {
                                    case ButtonType.NEXT_LEVEL:
                                        {
                                            if (!disableNextButton)
                                            {
                                                child.activate(false, true, true);
                                            }
                                        }
                                        break;
                                    case ButtonType.RESTART:
                                    case ButtonType.SELECT_SEASON:
                                        {
                                            child.moveFromStatingPos( deltaPos);
                                        }
                                        break;

                                }
                            }
                            else if(child.m_textAreaComponent)
                            {
								// Text children are matched by m_name: the heading gets the
								// localized "levelFailed" value, the player's rounded percentage
								// is shown with a percent sign (for example 73 becomes "73%"),
								// minPercent is only made visible, and every other text area is
								// hidden.
								switch(child.m_name)
                                {   
                                    case "levelComplete":            
                                    {
                                        child.m_textAreaComponent.setText(LanguageManager.getInstance().getValue("levelFailed"));
                                    }
                                    break;

                                    case "yourPercent":
                                    {
                                        child.m_textAreaComponent.gameObject.SetActive(true);
                                        child.m_textAreaComponent.setText(DestructionSystem.getInstance().getRoundPercent().ToString() + "%");
                                    }
                                    break;

                                    case "minPercent":
                                    {
                                        child.m_textAreaComponent.gameObject.SetActive(true);
                                    }
                                    break;

                                    default:
                                    {
                                        child.m_textAreaComponent.gameObject.SetActive(false);
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                // Children with neither a button nor a text area are matched by
                                // GameObject name rather than m_name; both star pictures are
                                // activated.
                                switch (child.name)
                                {
                                    case "pic_star_active":
                                    case "pic_star_inactive":
                                        {
                                            child.activate(false, true, true);
                                        }
                                        break;
                                }                                
                            }

                        }
                        // The window is enabled with false before the failed animation plays.
                        windowComplete.enable(false);
                        windowComplete.playFailed();
                    }
                    else
                    {
                        // Becomes true only when LevelSystem.levelComplete reports a new high
                        // score in the realHighScore branch, and is then passed to
                        // windowComplete.enable.
                        bool achievement = false;

                        // The levels-in-row counter is increased by one before the in-a-row
                        // achievements are updated, so those updates see the new count.
                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_fastManId);
                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_completeGameId);
                        AchievementData.getInstance().incrementCountInData(AchievementData.getInstance().m_levelsInRowIndex, 1);
                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_10LevelsInARowId);
                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_20LevelsInARowId);

                        foreach (GuiElement child in element.m_children)
                        {                            
                            // Only non-button children are examined on success; buttons keep their
                            // existing state.
                            if (child.m_buttonComponent == null)
                            {
                                switch (child.name)
                                {
                                    case "pic_star_active":
                                        {
                                            child.activate(false, true, true);
                                        }
                                        break;                                    
                                }

                                // The six star children are stored by m_name into slots 0 to 2 of
                                // the active and inactive arrays, so UpdateWindowComplete has them
                                // before playCompleted runs.
                                switch (child.m_name)
                                {
                                    case "1_star_active":
                                        {
                                            windowComplete.m_elementStarActive[0] = child;
                                        }
                                        break;
                                    case "2_star_active":
                                        {
                                            windowComplete.m_elementStarActive[1] = child;
                                        }
                                        break;
                                    case "3_star_active":
                                        {
                                            windowComplete.m_elementStarActive[2] = child;
                                        }
                                        break;

                                    case "1_star_inactive":
                                        {
                                            windowComplete.m_elementStarInactive[0] = child;
                                        }
                                        break;
                                    case "2_star_inactive":
                                        {
                                            windowComplete.m_elementStarInactive[1] = child;
                                        }
                                        break;
                                    case "3_star_inactive":
                                        {
                                            windowComplete.m_elementStarInactive[2] = child;
                                        }
                                        break;
                                }

                                if (child.m_textAreaComponent)
                                {
                                    switch (child.m_name)
                                    {
                                        case "yourPercent":
                                        case "minPercent":
                                            {
                                                // On success both percentage labels are hidden by
                                                // deactivating the whole child GameObject.
                                                child.gameObject.SetActive(false);
                                            }
                                            break;

                                        case "realYourScore":
                                            {
                                                string strScore  = ScoreSystem.getInstance().m_score.ToString();
                                                child.m_textAreaComponent.setText(strScore);
                                            }
                                            break;

                                        case "realHighScore":
                                            {
                                                // Holds the score as an int despite its name; it is
                                                // passed to levelComplete.
                                                int strScore = ScoreSystem.getInstance().m_score;
                                                int levelStarCount = DestructionSystem.getInstance().getStarCount();

                                                // The stored level info is read before levelComplete
                                                // runs, so the star gain is measured against the
                                                // previous best. For example, a stored 1 star and 3
                                                // earned adds 2 to the star count; a stored 3, or
                                                // earning no more than stored, adds nothing.
                                                LevelSystem.LevelInfo previuosInf = LevelSystem.getInstance().getCurrentLevelInfo();
                                                if (previuosInf.m_starCount < 3)
                                                {
                                                    int incStarCount = levelStarCount - previuosInf.m_starCount;
                                                    if (incStarCount > 0)
                                                    {
                                                        AchievementData achievementData = AchievementData.getInstance();
                                                        achievementData.incrementCountInData(achievementData.m_starsIndex, incStarCount);
                                                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_earned100StarsId);
                                                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_earned200StarsId);
                                                    }
                                                }

                                                // The returned flag decides both the high-score
                                                // display mode and whether the window is enabled for
                                                // an achievement.
                                                if (LevelSystem.getInstance().levelComplete(strScore, levelStarCount))
                                                {
                                                    ScoreSystem.getInstance().setHighScore(true);
                                                    achievement = true;
                                                }
                                                else
                                                {
                                                    ScoreSystem.getInstance().setHighScore(false);
                                                }
                                                

                                                // Taken from the level info fetched above, and read
                                                // after levelComplete has already run.
                                                int highScore = previuosInf.m_highScore;
                                                child.m_textAreaComponent.setText(highScore.ToString());
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        // enable receives the high-score flag computed in the loop, then the
                        // completed animation plays.
                        windowComplete.enable(achievement);
                        windowComplete.playCompleted();
                    }
                }
                break;
        }
    }

    public void onGuiElementHide(GuiElement element)
    {
    }

    public void onButtonSingChanged(Button button, bool sing)
    {

    }

    /// <summary>
    /// Applies a volume slider to SoundManager, then shows the mute sign at a value of 0 or below
    /// and hides it above 0. enableSing is only called when the sign state must change, for example
    /// dragging to 0 turns it on and moving to 0.4 turns it off.
    /// </summary>
    public void onButtonSliderChanged(Button button, float sliderValue)
    {
        switch (button.m_type)
        {
            case ButtonType.SOUND_VOLUME:
                {
                    SoundManager.getInstance().setSoundVolume(sliderValue);
                    if (sliderValue <= 0f)
                    {
                        if (!button.m_isEnabledSign)
                            button.enableSing(true);
                    }
                    else if (button.m_isEnabledSign)
                        button.enableSing(false);
                }
                break;

            case ButtonType.MUSIC_VOLUME:
                {
                    SoundManager.getInstance().setMusicVolume(sliderValue);
                    if (sliderValue <= 0f)
                    {
                        if (!button.m_isEnabledSign)
                            button.enableSing(true);
                    }
                    else if (button.m_isEnabledSign)
                        button.enableSing(false);
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same sign rule as onButtonSliderChanged for a slider's initial value, but leaves
    /// SoundManager's volume unchanged.
    /// </summary>
    public void onButtonSliderInitChanged(Button button, float sliderValue)
    {
        switch (button.m_type)
        {
            case ButtonType.SOUND_VOLUME:
            case ButtonType.MUSIC_VOLUME:
                {
                    if (sliderValue <= 0f)
                    {
                        if (!button.m_isEnabledSign)
                            button.enableSing(true);
                    }
                    else if (button.m_isEnabledSign)
                        button.enableSing(false);
                }
                break;
        }
    }
}
