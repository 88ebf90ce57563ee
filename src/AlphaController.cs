/*
 * Fades an object's alpha through Utils.setAlpha as a four-state machine. init applies
 * m_startState. setState jumps to a state, sets alpha and enables or disables the component.
 * Update then moves alpha by m_speed per real second, switches to VISIBLE or INVISIBLE at the end
 * of a fade and fires the matching delegate. TO_INVISIBLE waits five frames at full alpha before
 * it starts to fade.
 */
using UnityEngine;

public class AlphaController : MonoBehaviour 
{
	public float m_maxAlpha = 1;
	public float m_speed = .05f;
	public State m_startState = AlphaController.State.INVISIBLE;

	public bool m_isSetChild;
	public bool m_isAutoRenderer;
	public bool m_isAutoInvisible;

	private State m_state;
	
	private int m_timerFirstUpdate;
	
	private float m_alpha = 1;
	
	public delegate void delegateReachedInvisible();
	public delegateReachedInvisible notifyReachedInvisible;
	
	public delegate void delegateReachedVisible();
	public delegateReachedVisible notifyReachedVisible;

	public enum State	{INVISIBLE, VISIBLE, TO_VISIBLE, TO_INVISIBLE}

	void Update () 
	{
		// Dividing by timeScale keeps fades in real time: deltaTime .01 at timeScale .5 gives .02.
		float pauseDeltaTime = Time.deltaTime/Time.timeScale;
		if(m_timerFirstUpdate <= 0)
		{
			switch(m_state)
			{
			case State.TO_VISIBLE:
				m_alpha += m_speed*pauseDeltaTime;
				if(m_alpha >= m_maxAlpha)
				{
					// Entering VISIBLE resets m_alpha to m_maxAlpha before the callback runs,
					// which clears any overshoot.
					setState(State.VISIBLE, true);
					if(notifyReachedVisible != null)
					{
						notifyReachedVisible();
					}
				}
					
				// Applied after any state change, so the value already reset by setState is the
				// one that reaches the renderers.
				setAlpha(m_alpha);
				break;
			case State.TO_INVISIBLE:
				m_alpha -= m_speed*pauseDeltaTime;
				if(m_alpha <= 0)
				{
					setState(State.INVISIBLE, true);
					if(notifyReachedInvisible != null)
					{
						notifyReachedInvisible();
					}
				}
					
				setAlpha(m_alpha);
				break;
			}	
		}
		else
		{
			// Counts Update calls rather than seconds.
			m_timerFirstUpdate--;
		}
	}

	public void init()
	{
		setState(m_startState);
	}

	public State getState()
	{
		return m_state;
	}
	
	/*
	 * changedAlpha - enabled if you set the alpha of object
	 * param is used for set state by defaukt. 
	 * bool changedAlpha = true;
	 * 
	 * if you set changedAlpha = false then you must call setAlpha after calling setState
	 */
	public void setState(State state, bool changedAlpha = true)
	{
		m_state = state;
		switch(m_state)
		{
		case State.INVISIBLE:
			// Without a renderer, m_alpha keeps its value even when changedAlpha is true.
			if(renderer != null)
			{
				if(m_isAutoRenderer)
				{
					renderer.enabled = false;
					Utils.getInstance().setChildRenderer(gameObject, false);
				}
							
				if(changedAlpha)
				{
					m_alpha = 0;	
				}
			}
				
			// Disabling stops Update, so an invisible object does no work per frame until setState
			// is called again.
			enabled = false;
			break;
		case State.VISIBLE:
			if(m_isAutoRenderer)
			{
				renderer.enabled = true;
				Utils.getInstance().setChildRenderer(gameObject, true);
			}

			if(m_isAutoInvisible)
			{
				// Auto-invisible objects start fading out at once; m_state ends as TO_INVISIBLE
				// while this case goes on to set alpha and enable the component.
				setState(State.TO_INVISIBLE);
			}

			if(changedAlpha)
			{
				m_alpha = m_maxAlpha;
			}

			enabled = true;
			break;
		case State.TO_VISIBLE:
			if(changedAlpha)
			{
				m_alpha = 0;
			}

			enabled = true;
			break;
		case State.TO_INVISIBLE:
			m_timerFirstUpdate = 5;
			if(changedAlpha)
			{
				m_alpha = m_maxAlpha;
			}
			enabled = true;
			break;
		}

		// Every state change pushes the current alpha, so with changedAlpha false the earlier
		// m_alpha is applied again.
		setAlpha(m_alpha);
	}

	public void setAlpha(float alpha)
	{
		Utils.getInstance().setAlpha(gameObject, alpha, m_isSetChild);
	}
}
