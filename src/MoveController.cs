/*
 * Moves a transform's local position between a source point and that point plus an offset, either
 * linearly or by easing. start() and startReturn() set the target and enable the component. Update
 * then moves the transform until it arrives, disables itself and marks the move complete for
 * isComplete(). Moves run on unscaled time and skip the first frame after starting.
 */
using UnityEngine;

public class MoveController : MonoBehaviour 
{
	public	Vector3				m_toRelPoint;
	public	float				m_speed;
		
	public	enum   MoveMode
	{
		LINEAR,
		LERP
	}
	
	public	MoveMode			m_moveMode;
	
	public	float				m_margeLerpFirst;
	public	float				m_margeLerpSecond;
	
	public	float				m_limitLerp = 0.1f;
	
	[HideInInspector]
	public	Vector3				m_srcPosition;
	
	public	bool				m_isResetSrcPositionOnStart;
	
	private	bool				m_isReturn;
	
	private	Vector3				m_toPosition;
	private	Vector3				m_toPositionLerp;
	
	private	bool				m_firstSkip;
	
	private Vector3				m_margeLerpFVec;
	private Vector3				m_margeLerpSVec;
	
	private bool				m_isComplete;
	
	// Use this for initialization
	void Awake () 
	{
		enabled = false;
		m_firstSkip = false;
		m_isComplete = true;
		
		m_margeLerpFVec.Set( m_margeLerpFirst, m_margeLerpFirst, m_margeLerpFirst );
		m_margeLerpSVec.Set( m_margeLerpSecond, m_margeLerpSecond, m_margeLerpSecond );
		
		// The lerp overshoot margins are scaled by the offset's direction on x and y only. Their z
		// is not used by the targets.
		m_margeLerpFVec.x *= m_toRelPoint.normalized.x;
		m_margeLerpFVec.y *= m_toRelPoint.normalized.y;
		
		m_margeLerpSVec.x *= m_toRelPoint.normalized.x;
		m_margeLerpSVec.y *= m_toRelPoint.normalized.y;
	}
	
	void Start () 
	{
	}
	
	// Update is called once per frame
	 void Update () 
	{
		if( !m_firstSkip )
		{
			// Dividing by timeScale keeps the speed independent of slow motion.
			float	dt = Time.deltaTime / Time.timeScale;
			
			switch( m_moveMode )
			{
			case MoveMode.LINEAR:
				Vector3 lp = transform.localPosition;
				lp.x = Utils.smoothStaticStep( lp.x, m_toPosition.x, m_speed * dt );
				lp.y = Utils.smoothStaticStep( lp.y, m_toPosition.y, m_speed * dt );
				
				// Arrival is checked against the position before this frame's step, so the
				// component stops the frame after reaching the target.
				if( transform.localPosition == m_toPosition )
				{
					enabled = false;

					m_isComplete = true;
				}
				else
				{
					transform.localPosition = lp;
				}
				
			break;
			
			case MoveMode.LERP:				
				
				// Lerp mode eases toward a target pushed past the real one by the margin, then
				// snaps each axis once it is within m_limitLerp, so the move ends in finite time.
				// For example, with target x 5 and limit 0.1, a step from below that lands on 4.95
				// snaps to 5.
				Vector3 lPos = Vector3.Lerp( transform.localPosition, m_toPositionLerp, dt * m_speed );
				
				if( transform.localPosition.x >= m_toPosition.x )
				{
					if( lPos.x <= (m_toPosition.x + m_limitLerp) )
					{
						lPos.x = m_toPosition.x;
					}
				}
				else
				{
					if( lPos.x > (m_toPosition.x - m_limitLerp) )
					{
						lPos.x = m_toPosition.x;
					}
				}
				
				
				if( transform.localPosition.y >= m_toPosition.y )
				{
					if( lPos.y <= (m_toPosition.y + m_limitLerp) )
					{
						lPos.y = m_toPosition.y;
					}
				}
				else
				{
					if( lPos.y >= (m_toPosition.y - m_limitLerp) )
					{
						lPos.y = m_toPosition.y;
					}
				}
				
				if( (lPos.x == m_toPosition.x) && (lPos.y == m_toPosition.y) )
				{
					enabled = false;
					
					m_isComplete = true;
				}
				
				transform.localPosition = lPos;
				
			break;
			}
		}
		else
		{
			m_firstSkip = false;
		}
	}
	
	public	void	start( bool immediately = false )
	{
		// With the reset flag set, the current position becomes the source, so repeated starts
		// chain the offsets.
		if( m_isResetSrcPositionOnStart )
		{
			m_srcPosition = transform.localPosition;
		}

		m_toPosition = m_srcPosition + m_toRelPoint;
		
		// An immediate move jumps to the target without enabling Update.
		if( immediately )
		{
			transform.localPosition = m_toPosition;
			
			m_isComplete = true;
		}
		else
		{
			m_isComplete = false;
			
			m_isReturn = false;
			
			enabled = true;
			
			m_firstSkip = true;
		}
		
		m_toPositionLerp = m_toPosition;
		m_toPositionLerp.x += m_margeLerpFVec.x;
		m_toPositionLerp.y += m_margeLerpFVec.y;
	}
	
	public	void	startReturn( bool immediately = false )
	{
		m_isReturn = true;
		
		m_toPosition = m_srcPosition;
		
		if( immediately )
		{
			transform.localPosition = m_toPosition;

			m_isComplete = true;
		}
		else
		{
			m_isComplete = false;
			
			enabled = true;
			
			m_firstSkip = true;
		}
		
		// lerp veriation add
		
		m_toPositionLerp = m_toPosition;
		m_toPositionLerp.x -= m_margeLerpSVec.x;
		m_toPositionLerp.y -= m_margeLerpSVec.y;
	}
	
	public	bool	isReturn()
	{
		return m_isReturn;
	}
	
	public	bool	isComplete()
	{
		return m_isComplete;
	}
}
