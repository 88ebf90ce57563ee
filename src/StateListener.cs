/*
 * Watches a level while it is played and decides when it has ended, then shows the finish screen.
 * It also handles pause, resume and the in-game GUI that slides away. In PLAY, Update steps a
 * ModeCheck machine. DEFAULT looks at bomb count, destruction percent and objects in the game
 * area. DELAY and BLOCKS wait for blocks and fragments to settle, and BONUS waits for bonuses.
 * FINALITY_DELAY needs 0.5 s of calm before it calls levelFinish. Timers use real time, so they do
 * not depend on Time.timeScale. init must run after the GUI manager can resolve element names.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateListener : MonoBehaviour 
{
	public string m_guiElementMenu;
	public string m_guiElementLevelFinish;
	public string[] m_guiElementMove;
	/// <summary>
	/// Filled in init from m_guiElementMove, and changed by addMoveController and
	/// removeMoveController. Each of these is started on pause and on level finish, and returned on
	/// resume.
	/// </summary>
	List<MoveController> m_moveControllers = new List<MoveController>();
	
	BombManager m_bombManager;
	BlockManager m_blockManager;
	DestructionSystem m_destructionSystem;
	
	public enum State
	{
		PLAY,
		PAUSE,
		LEVEL_FINISH,
		MEET_BOMB
	}
	State m_state;
	GuiElement m_guiMenuPause;
	GuiElement m_guiLevelFinish;
	
	public enum ModeCheck
	{
		NONE_CHECK,
		DEFAULT,
		BLOCKS,
		BONUS,
		DELAY,
		FINALITY_DELAY
	}
	
	/// <summary>
	/// m_secondChecked asks for one more pass through DEFAULT before BONUS may finish the level.
	/// m_secondCheckedBlocks makes BLOCKS wait one extra DELAY before it moves on to BONUS.
	/// </summary>
	bool m_secondChecked;
	bool m_secondCheckedBlocks;
	
	ModeCheck m_modeCheck = ModeCheck.DEFAULT;
	
	float m_delayStartTime;
	
	#region singleton
	public static StateListener m_Instance;
	
	public static StateListener getInstance()
	{
		return m_Instance;
	}
	
	void initSingleton()
	{
		if (!m_Instance)
		{
			m_Instance = this;
		}
		else
		{
		    Debug.Log("Error! Create duplicate singleton");
		}
	}
	#endregion
	
	void Awake()
	{
		initSingleton();
	}
	
	void Start () 
	{
		m_destructionSystem = DestructionSystem.getInstance();
		m_bombManager = BombManager.getInstance();
		m_blockManager = BlockManager.getInstance();
		m_secondChecked = false;
		m_secondCheckedBlocks = false;
	}
	
	void Update () 
	{
		// Level-end checks run only in PLAY, so pausing freezes the machine in its current mode.
		if (m_state == State.PLAY)
		{
			switch(m_modeCheck)
			{
				case ModeCheck.DEFAULT:
				{
					if (m_destructionSystem.getRoundPercent() < 100.0f)
					{
						if (m_bombManager.getRealBombCount() == 0)
						{
							if (m_bombManager.isExplodedAllBombs() && m_bombManager.isSleepBobms())
							{
								if (m_blockManager.isObjectsInGameArea())
								{
									// No live bombs remain and all have exploded and settled, but
									// objects are still in the area. The machine waits 1 s, then
									// checks the blocks again from the start.
									m_delayStartTime = Time.realtimeSinceStartup;
									m_modeCheck = ModeCheck.DELAY;
									m_secondCheckedBlocks = false;
								}
								else
								{
									m_delayStartTime = Time.realtimeSinceStartup;
									m_modeCheck = ModeCheck.FINALITY_DELAY;
								}
							}
						}
						// если не все бомбы взорвались... но проверка м.б. все уничтожили...
						else
						if ( m_blockManager.isSleepBlocks() 
							&& !m_blockManager.isObjectsInGameArea()
							)
						{
							BombButtonController.getInstance().enableGetScore();
							m_delayStartTime = Time.realtimeSinceStartup;
							m_modeCheck = ModeCheck.FINALITY_DELAY;
						}
					}
					else
					{
						m_modeCheck = ModeCheck.FINALITY_DELAY;
						m_delayStartTime = Time.realtimeSinceStartup;
					}
				}
					break;
					
				case ModeCheck.BLOCKS:
					
					// Example: the first time blocks and fragments settle with bombs asleep, the
					// flag is false, so the machine does one more DELAY. The next settle goes to
					// BONUS. Bombs that are awake send it back to DEFAULT instead.
					if ( m_blockManager.isSleepBlocks()
						&& m_blockManager.isSleepFragments())
					{
						if (m_bombManager.isSleepBobms() == false)
						{
							m_secondChecked = true;
							m_modeCheck = ModeCheck.DEFAULT;
						}
						else
						{
							
							if (m_secondCheckedBlocks)
							{
								m_modeCheck = ModeCheck.BONUS;
							}
							else
							{
								m_secondCheckedBlocks = true;
								m_modeCheck = ModeCheck.DELAY;
							}
						}
					}
					break;
					
				case ModeCheck.BONUS:
					
					
					if (m_blockManager.isFlyingBonus() == false
						&& m_blockManager.isSleepBonus())
					{
						// If this is the first pass or bombs are still awake, it goes around
						// DEFAULT once more. Live bombs with the level under 100% keep the game
						// going; otherwise the final delay starts.
						if (m_secondChecked == false || m_bombManager.isSleepBobms() == false)
						{
							m_secondChecked = true;
							m_modeCheck = ModeCheck.DEFAULT;
						}
						else
						{
							if (m_bombManager.getRealBombCount() > 0 && m_destructionSystem.getRoundPercent() < 100.0f)
							{
								m_modeCheck = ModeCheck.DEFAULT;
								m_secondChecked = false;
							}
							else
							{
								m_delayStartTime = Time.realtimeSinceStartup;
								m_modeCheck = ModeCheck.FINALITY_DELAY;
							}
						}
					}
					break;
					
				case ModeCheck.DELAY:
					if (Time.realtimeSinceStartup - m_delayStartTime > 1.0f)
					{
						m_modeCheck = ModeCheck.BLOCKS;
					}
					break;
				
				case ModeCheck.FINALITY_DELAY:
					// While the fracture scaling component is enabled, the 0.5 s timer keeps
					// restarting.
					if (m_destructionSystem.m_scaleFracture.enabled)
					{
						m_delayStartTime = Time.realtimeSinceStartup;
					}
					else
					if (Time.realtimeSinceStartup - m_delayStartTime > 0.5f)
					{
						// While a score is being added or shown, nothing changes and this check
						// repeats each frame.
						if (BombButtonController.getInstance().isAddScore() || AddScoreShow.getInstance().isAddScoreShow())
						{
						}
						else
						if (m_bombManager.isSleepBobms() || m_destructionSystem.getRoundPercent() >= 100.0f)
						{
							
							// The finish screen never opens over the pause menu; the timer
							// restarts until the pause menu's scale animation has ended.
							if (m_guiMenuPause.getScaleState() == GuiElement.ScaleState.UNACTIVE && 
								m_state == State.PLAY)
							{
								// NONE finishes the level. RESTART stops checking without a finish
								// screen. Any other load type leaves the check to repeat next
								// frame.
								InputListener.LoadType loadType = InputListener.getInstance().getLoadState();
								if (loadType == InputListener.LoadType.NONE)
								{	
									m_modeCheck = ModeCheck.NONE_CHECK;
									levelFinish();
								}
								else
								if (loadType == InputListener.LoadType.RESTART)
								{
									m_modeCheck = ModeCheck.NONE_CHECK;
								}
							}
							else
							{
								m_delayStartTime = Time.realtimeSinceStartup;
							}
						}
						else
						{
							m_modeCheck = ModeCheck.DEFAULT;
							m_secondChecked = false;
						}
					}
					else
					{
						// Within the 0.5 s, live bombs with objects still in the area send it back
						// to DEFAULT. Blocks or fragments still moving send it back to BLOCKS.
						if ( (m_bombManager.getRealBombCount() > 0) 
							&& (m_destructionSystem.getRoundPercent() < 100.0f)
							&& (m_blockManager.isObjectsInGameArea())
							)
						{
							m_modeCheck = ModeCheck.DEFAULT;
							m_secondChecked = false;
						}
						else
						if (!m_blockManager.isSleepBlocks())
						{
							m_modeCheck = ModeCheck.BLOCKS;
						}
						else
						if (!m_blockManager.isSleepFragments())
						{
							m_modeCheck = ModeCheck.BLOCKS;
						}
					}
					
					break;
			}
			
		}
	}
	
	public void setState(State state)
	{
		m_state = state;
	}
	
	public void init()
	{
        // Move controllers whose object or MoveController component is missing are skipped without
        // a message.
        m_guiMenuPause = GuiManager.getInstance().getElement(m_guiElementMenu);
        m_guiLevelFinish = GuiManager.getInstance().getElement(m_guiElementLevelFinish);
		
		for (int idx = 0; idx < m_guiElementMove.Length; idx++)
		{
			GameObject guiObj = GuiManager.getInstance().getObjectOfElement(m_guiElementMove[idx]);
			if (guiObj)
			{
				MoveController mvCtrl = guiObj.GetComponent<MoveController>();
				if (mvCtrl)
				{
					m_moveControllers.Add( mvCtrl );
				}
			}
		}
		
		m_state = State.PLAY;
	}
	
	public void pause()
	{
		if (m_state == State.PLAY)
		{
			BombButtonController.getInstance().enableColliderButtons(false);
			// Sets timeScale to 0.0001. Only a call from PLAY has any effect, so a second pause
			// while paused does nothing.
			m_guiMenuPause.startAnimScale(true, 12.0f, 0.1f, 0.65f);
			Time.timeScale = 0.0001f;
			m_state = State.PAUSE;
			
			SoundManager.getInstance().soundPause();
			
			hideGUIinGame();
		}
	}
	
	/// <summary>
	/// Re-enables the bomb buttons in any state. With isSetState false, m_state stays as it was;
	/// with isReturnButton false, the in-game GUI stays hidden.
	/// </summary>
	public void resume(bool isReturnButton = true, bool isSetState = true)
	{
		BombButtonController.getInstance().enableColliderButtons(true);
		
		switch(m_state)
		{
			case State.PAUSE:
				
				SoundManager.getInstance().soundResume();
				m_guiMenuPause.startAnimScale(false, 12.0f, 0.1f, 0.65f);
				break;
			
			case State.LEVEL_FINISH:
				m_guiLevelFinish.startAnimScale(false, 12.0f, 0.1f, 0.65f);
				break;
		}
		
		
		Time.timeScale = 1.0f;
		if (isSetState)
			m_state = State.PLAY;
		
		if (isReturnButton)
			showGUIinGame();
	}
	
	public void hideGUIinGame(bool immediately = false)
	{
		foreach(MoveController moveCtrl in m_moveControllers)
		{
			moveCtrl.start(immediately);
		}
	}
	
	public void showGUIinGame()
	{
		foreach(MoveController moveCtrl in m_moveControllers)
		{
			moveCtrl.startReturn();
		}
	}
	
	public void levelFinish()
	{
		// Only takes effect from PLAY, so the finish screen opens at most once until the state is
		// set back to PLAY.
		if (m_state == State.PLAY)
		{
			m_state = State.LEVEL_FINISH;
			InputListener.getInstance().enabled = true;
			m_guiLevelFinish.startAnimScale(true, 12.0f, 0.1f, 0.65f);
			foreach(MoveController moveCtrl in m_moveControllers)
			{
				moveCtrl.start();
			}
		}
	}
	
	public bool isPause() 
	{
		if (m_state == State.PAUSE)
			return true;
		return false;
	}
	
	public bool isPlay()
	{
		if (m_state == State.PLAY)
			return true;
		return false;
	}
	
	public State getState()
	{
		return m_state;
	}
	
	public void removeMoveController(MoveController moveController)
	{
		m_moveControllers.Remove(moveController);
	}
	
	public void addMoveController(MoveController moveController)
	{
		m_moveControllers.Add(moveController);
	}
	
	public void setModeCheck(ModeCheck modeCheck)
	{
		m_modeCheck = modeCheck;
	}
}
