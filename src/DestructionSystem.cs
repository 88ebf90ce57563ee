/*
 * Accumulates a destruction percentage, adding m_valueIncrement on each increment call, and grades
 * it. The rounded value decides level completion against m_limitPercent and the star count against
 * three thresholds. It is also forwarded to m_scaleFracture, which must be assigned before the
 * first increment.
 */
using UnityEngine;

public class DestructionSystem : MonoBehaviour {
	public int m_limitPercent = 90;
	
	public int m_limitFirstStar = 90;
	
	public int m_limitSecondStar = 93;
	
	public int m_limitThirdStar = 96;
	
	[HideInInspector]
	public float m_valueIncrement;
	private float m_percent;
	private int m_roundPercent;
	
	[HideInInspector]
	public ScaleFracture m_scaleFracture;
	
	private static DestructionSystem m_Instance;
	public static DestructionSystem getInstance()
	{
		return DestructionSystem.m_Instance;
	}
	
	private void initSingleton()
	{
		if (!DestructionSystem.m_Instance)
		{
			DestructionSystem.m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	// Use this for initialization
	void Awake () {
		initSingleton();
	}
	
	// Use this for initialization
	void Start () {
		m_percent = 0;
	}
	
	public void increment(){
		// Calls made after LEVEL_FINISH leave the percentage unchanged.
		if(StateListener.getInstance().getState() != StateListener.State.LEVEL_FINISH){
			m_percent += m_valueIncrement;
			
			// Values above 99.9 round up to 100 and all others truncate, so 99.9 itself gives 99.
			if(m_percent > 99.9f){
				m_roundPercent = 100;
			}
			else{
				m_roundPercent = (int)m_percent;
			}
			
			// At 100 the scale is sent 102 rather than 100.
			if(m_roundPercent >= 100){
				m_scaleFracture.setPercent(102);
			}
			else{
				m_scaleFracture.setPercent(m_roundPercent);
			}
		}
	}
	
	public float getPercent(){
		return m_percent;
	}
	
	public int getRoundPercent(){
		return m_roundPercent;
	}
	
	public bool isLevelComplete(){
		if(getRoundPercent() >= m_limitPercent){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Star thresholds are strict: with the defaults, a rounded 96 earns 2 stars and 97 earns 3,
	/// while 90 completes the level with no star.
	/// </summary>
	public bool isReachedLimitStar(int index){
		int percent = getRoundPercent();
		
		switch(index){
		case 0:
			if(percent > m_limitFirstStar){
				return true;
			}
		break;
		case 1:
			if(percent > m_limitSecondStar){
				return true;
			}
		break;
		case 2:
			if(percent > m_limitThirdStar){
				return true;
			}
		break;
		}
		return false;
	}
	
	public int getStarCount(){
		int percent = getRoundPercent();
		if(percent > m_limitThirdStar){
			return 3;
		}
		else if(percent > m_limitSecondStar){
			return 2;
		}
		else if(percent > m_limitFirstStar){
			return 1;
		}
		return 0;
	}
}
