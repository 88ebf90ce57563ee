using UnityEngine;

/// <summary>
/// A short pulse: enableScale() grows localScale by up to m_maxScale times and brings it back to
/// where it was over m_time seconds, then the state is END.
/// </summary>
public class ScaleController : MonoBehaviour
{
	public enum State
	{
		NONE,
		SCALE,
		END
	}

	public float m_maxScale = 1.3f;
	public float m_time = 0.5f;

	private State m_state = State.NONE;
	private Vector3 m_beginScale;
	private float m_timer;

	void Update()
	{
		if(m_state != State.SCALE)
		{
			return;
		}

		m_timer += Time.deltaTime;
		float t = m_timer / m_time;
		if(t >= 1.0f)
		{
			transform.localScale = m_beginScale;
			m_state = State.END;
		}
		else
		{
			transform.localScale = m_beginScale * (1.0f + (m_maxScale - 1.0f) * Mathf.Sin(t * Mathf.PI));
		}
	}

	// A pulse started again while one runs restarts from the same rest scale.
	public void enableScale()
	{
		if(m_state != State.SCALE)
		{
			m_beginScale = transform.localScale;
		}
		m_timer = 0.0f;
		m_state = State.SCALE;
	}

	public State getState()
	{
		return m_state;
	}
}
