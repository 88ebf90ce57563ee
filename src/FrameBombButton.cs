using UnityEngine;

/// <summary>
/// Marker that fades out, moves to a new button and fades back in.
/// </summary>
public class FrameBombButton : MonoBehaviour 
{
	public enum State
	{
		TO_SHOW,
		TO_HIDE,
		SHOWED,
		HIDDEN
	};
	
	public Vector3 m_relPosition = Vector3.zero;
	public Vector3 m_defLocalScale = Vector3.zero;

	private AlphaController m_alphaController = null;

	private State m_state;
	
	private GameObject m_parent = null;
	private GameObject m_nextParent = null;

	void Awake()
	{
		m_alphaController = GetComponent<AlphaController>();
		m_alphaController.setState(AlphaController.State.INVISIBLE, true);
		
		m_state = State.HIDDEN;
		
		m_parent = gameObject;
	}
	// Use this for initialization
	void Start () 
	{
		RenderQueueGroups.getInstance().setRenderQueue(this.gameObject, RenderQueueGroups.QueueGroup.RQ_WAR_ANIMATION, false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Scale is added to the parent's scale, so m_defLocalScale is an offset, not a factor.
		// Until setButton gives it a button, the marker is its own parent and stays put.
		if(m_parent != gameObject)
		{
			transform.localPosition = m_parent.transform.localPosition + m_relPosition;
			transform.localScale = m_parent.transform.localScale + m_defLocalScale;
		}
	}

	void FixedUpdate()
	{
		switch (m_state)
		{
			case State.TO_SHOW:
				
				if(m_alphaController.getState() == AlphaController.State.VISIBLE)
				{
					m_state = State.SHOWED;
				}
				break;

			case State.TO_HIDE: //animation to hide
				
				if(m_alphaController.getState() == AlphaController.State.INVISIBLE)
				{
					// Retargets only once fully invisible, so the jump to the new button is not
					// seen.
					m_parent = m_nextParent;
					
					m_state = State.TO_SHOW;
					m_alphaController.setState(AlphaController.State.TO_VISIBLE, true);
				}
				break;
		}
	}

	/// <summary>
	/// When hidden, appears on the target at once; otherwise fades out first and moves later in
	/// FixedUpdate.
	/// </summary>
	public void setButton(GameObject go)
	{
		if(m_state == State.HIDDEN)
		{
			m_parent = go;
			
			transform.localPosition = m_parent.transform.localPosition + m_relPosition;
			
			m_state = State.TO_SHOW;
			m_alphaController.setState(AlphaController.State.TO_VISIBLE, true);
		}
		else
		{
			// A later call before the fade ends replaces the pending target; only the last one is
			// used.
			m_nextParent = go;
			m_state = State.TO_HIDE;
			m_alphaController.setState(AlphaController.State.TO_INVISIBLE, true);
		}
	}
}
