/*
 * Runs a one-way state machine that decides when a bomb may explode. enable() arms it; Update
 * either marks it ready at once or first plays the attached animation once and waits for it to
 * end; isReady() reports the result. Once ready, the component disables itself and stays ready
 * until disable() resets it.
 */
using UnityEngine;


public class BombExplosionController : MonoBehaviour 
{
	public GameObject	m_animatedObject;
	public bool			m_immediatelyExplode;
	private bool		m_enabled;
	
	private enum State
	{
		DISABLED,
		ENADLED,
		ANIMATED,
		READY_EXPLODE
	}
	
	private State		m_state;
	
	// Use this for initialization
	void	Awake () 
	{
		m_enabled = false;
		m_state = State.DISABLED;
	}
	
	void	Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{ 
		// Nothing happens until enable() has armed the component. Without an animated object it
		// stays armed but never becomes ready.
		if( m_enabled && (m_state != State.READY_EXPLODE) )
		{
			if( m_immediatelyExplode )
			{
				m_state = State.READY_EXPLODE;	
				enabled = false;
			}
			else
			{
				if( m_animatedObject  )
				{	
					if( m_state != State.ANIMATED )
					{
						m_state = State.ANIMATED;
						m_animatedObject.renderer.enabled = true;
						m_animatedObject.animation.Play();
						m_animatedObject.animation.wrapMode = WrapMode.Once;
						
						Utils.getInstance().setChildRenderer( m_animatedObject, true );
					}
					else
					if( !m_animatedObject.animation.isPlaying )
					{
						m_state = State.READY_EXPLODE;	
						enabled = false;
					}					
				}
			}
		}
	}
	
	
	public	void				enable()
	{
		// enabled only if disabled
		if( m_state == State.DISABLED )
		{
			m_state = State.ENADLED;
			m_enabled = true;
			enabled = true;
		}
	}
	
	public	void				disable()
	{
		m_state = State.DISABLED;
		m_enabled = false;
	}
	
	public			bool		isReady()
	{
		if( m_state == State.READY_EXPLODE )
			return true;
		
		return false;
	}
}
