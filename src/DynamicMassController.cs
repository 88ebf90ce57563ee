/*
 * Temporarily multiplies a rigidbody's mass, then eases it back toward the mass it had when first
 * started. start() records that mass once per cycle and applies the multiplier. FixedUpdate lerps
 * back 10% per step and ends the cycle once the mass is within 20% above the source, restoring any
 * multiplier raised by calculateMostImpact().
 */
using UnityEngine;

public class DynamicMassController : MonoBehaviour 
{
	public	float		m_deltaMultiplyManyImpact = 0.5f;
	
	public	float		m_multiplyMass;
	
	[HideInInspector]
	public	float		m_count;
	
	private	float		m_sourceMass;
	private	float		m_minMass;
	private	float		m_sourceMultiplyMass;
	
	// Use this for initialization
	void Start () 
	{
		enabled = false;
		m_sourceMultiplyMass = m_multiplyMass;
	}
	
	void	FixedUpdate()
	{
		float	newMass = Mathf.Lerp( rigidbody.mass, m_sourceMass, 0.1f );
		
		if( m_minMass >= newMass )
		{
			newMass = m_sourceMass;
			enabled = false;
			
			m_multiplyMass = m_sourceMultiplyMass;

		}
		
		rigidbody.mass = newMass;
	}
	
	public	void	start( float delta = 1f )
	{
		if( rigidbody )
		{
			if( !enabled )
			{
				enabled = true;
				
				m_sourceMass = rigidbody.mass;
			}
		
			m_minMass = m_sourceMass * 1.2f;
			
			float tmpMultiplyMass = m_multiplyMass;
			
			tmpMultiplyMass *= delta;
			
			// Repeated calls within one cycle compound on the current mass.
			float newMass =	rigidbody.mass * tmpMultiplyMass;
			rigidbody.mass = newMass;
		}
	}
	
	public	bool	isReturnedToStart( float marginMass )
	{
		if( rigidbody.mass <= ( m_sourceMass + marginMass ))
		{
			return true;
		}
		
		return false;
	}
	
	public	void	calculateMostImpact( int impact )
	{
		m_multiplyMass += impact * m_deltaMultiplyManyImpact;
	}
}
