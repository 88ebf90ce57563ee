/*
 * Tracks one menu button's slide. enableRemove or enableRemoveToHide set a target and a state, and
 * the owner calls update each frame with deltaTime to ease the button's local position toward the
 * target, snapping once the step gets small. hide and show toggle the element through its
 * GuiElement.
 */
using UnityEngine;

public class MenuButton
{
	public enum State
	{
		ACTIVE,
		REMOVE,
		REMOVE_HIDE,
		HIDE
	};

	public Button m_button;

	public State m_state;

	public Vector3 m_srcPosition;

	public Vector3 m_toPosition;
	
	public float m_speedMove;
	public float m_limitMove;

	/// <summary>
	/// 0 runs the stop test on x; any other value uses y.
	/// </summary>
	public int m_axisRemove;
	
	public MenuButton(Button button)
	{
		m_button = button;
		m_state = State.ACTIVE;

		m_srcPosition = Vector3.zero;

		m_toPosition = Vector3.zero;

		m_speedMove = 0.3f;

		m_limitMove = 0.1f;
	}

	public void hide()
	{
		m_state = State.HIDE;
		m_button.m_guiElement.activate(false);
	}

	public void show()
	{
		m_button.m_guiElement.activate(true);
	}

	public State getState()
	{
		return m_state;
	}

	public void enableRemove(Vector3 toPosition, int axis, float speed = 14.0f, float limitMove = 0.25f)
	{
		m_toPosition = toPosition;
		m_state = State.REMOVE;
		m_axisRemove = axis;
		m_limitMove = limitMove;
		m_speedMove = speed;
	}

	public void enableRemoveToHide(Vector3 toPosition, int axis, float speed = 18.0f, float limitMove = 8.0f)
	{
		m_toPosition = toPosition;
		m_state = State.REMOVE_HIDE;
		m_axisRemove = axis;
		m_limitMove = limitMove;
		m_speedMove = speed;
	}

	public void update(float deltaTime)
	{
		if(m_state == State.REMOVE || m_state == State.REMOVE_HIDE)
		{
			Vector3 vVector = Vector3.Lerp(m_button.transform.localPosition, m_toPosition, m_speedMove * deltaTime);

			// Stop threshold for this frame. With enableRemove's defaults at a deltaTime of 0.02
			// the threshold is 0.25 * 0.02 = 0.005 and the Lerp covers 14 * 0.02 = 0.28 of the
			// remaining distance, so the snap comes once that distance is below about 0.018.
			float move =  m_limitMove * deltaTime;
			bool isStop = false;

			if(m_axisRemove == 0)
			{
				float dist = vVector.x - m_button.transform.localPosition.x;

				if(dist < move && dist > -move)
				{
					isStop = true;
				}
			}
			else
			{
				float dist = vVector.y - m_button.transform.localPosition.y;
				
				if(dist < move && dist > -move)
				{
					isStop = true;
				}
			}

			if(isStop)
			{
				m_button.transform.localPosition = m_toPosition;

				// A remove-to-hide ends in HIDE without deactivating the element; only hide does
				// that.
				if(m_state == State.REMOVE_HIDE)
				{
					m_state = State.HIDE;
				}
				else
				{
					m_state = State.ACTIVE;
				}
			}
			else
			{
				m_button.transform.localPosition = vVector;
			}
		}
	}
}
