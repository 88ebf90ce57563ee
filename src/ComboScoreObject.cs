/*
 * Counts a combo for a physics block or fragment. increment adds a hit and enables the counter.
 * update, called from outside, waits for the rigidbody to stay below its speed thresholds for over
 * m_maxTime seconds, or for isFracture. It then shows the combo text when more than one hit was
 * counted, reports achievements above ten, and resets the count. While disabled, update starts a
 * fresh count once the body moves fast again.
 */
using UnityEngine;

public class ComboScoreObject : MonoBehaviour 
{
	public float m_minVelocity = 1;
	public float m_minAVelocity = 1;

	public int m_numCombo;

	public Vector3 m_velocityNorm;
	public float m_maxTime;
	private float m_time;
	private bool m_isGetTime;
	
	void Awake()
	{
		// Registers itself with the Block or BlockFragment on the same object; fragments use lower
		// settle thresholds (.2) than blocks (.9).
		Block component = GetComponent<Block>();
		if(component != null)
		{
			component.m_scoreObject = this;
			m_minVelocity = .9f;
			m_minAVelocity = .9f;
		}
		else
		{
			BlockFragment component2 = GetComponent<BlockFragment>();
			if(component2 != null)
			{
				component2.m_scoreObject = this;
				m_minVelocity = .2f;
				m_minAVelocity = .2f;
			}
		}

		m_maxTime = .1f;
		enabled = false;
		m_isGetTime = false;
	}

	public void update(bool isFracture = false)
	{
		if(enabled || isFracture)
		{
			// && binds tighter than ||, so isFracture alone is enough to pass.
			if(rigidbody.velocity.magnitude < m_minVelocity && rigidbody.angularVelocity.magnitude < m_minAVelocity || isFracture)
			{
				if(!m_isGetTime)
				{
					m_isGetTime = true;
					m_time = Time.time;
				}

				// The body must stay slow for longer than m_maxTime (.1 s); any fast frame clears
				// the timer in the else branch.
				if(Time.time - m_time > m_maxTime || isFracture)
				{
					m_isGetTime = false;
					enabled = false;

					if(m_numCombo > 1)
					{
						ScoreSystem.getInstance().showComboText(m_numCombo, transform.position);
						if(m_numCombo > 10)
						{
							AchievementData.getInstance().setData(AchievementData.getInstance().m_countComboIndex, m_numCombo);
							ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_MasterComboOneId);
							ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_MasterComboTwoId);
						}
					}

					m_numCombo = 0;
				}
			}
			else
			{
				m_isGetTime = false;
			}
		}
		else
		{
			// Both linear and angular speed must exceed their minimums before the counter is
			// enabled.
			if(rigidbody.velocity.magnitude > m_minVelocity)
			{
				if(rigidbody.angularVelocity.magnitude > m_minAVelocity)
				{
					enabled = true;
					m_isGetTime = false;
					m_numCombo = 0;
				}
			}
		}
	}

	public void increment()
	{
		m_numCombo++;
		enabled = true;
	}

	public int getCombo()
	{
		return m_numCombo;
	}
}
