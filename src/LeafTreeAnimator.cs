/*
 * Sways every direct child whose name contains m_leafName by applying a small per-step rotation
 * about the down axis. That rotation rate eases toward a target that swings between positive and
 * negative values. When the rate nears its target, the target resets to zero. Once the rate
 * crosses back past ±0.1, the leaf picks a new target of the opposite sign with a slightly
 * randomised speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeafTreeAnimator : MonoBehaviour 
{
	public class LeafTree
	{
		public	GameObject	m_go;
		
		private	float		m_rotate;
		private	float		m_speedRotate;
	
		private	float		m_toRotate;
		
		private	bool		m_isBegining;
		private	bool		m_isPositive;
		
		public	LeafTree()
		{
			initRandom();
		}
		
		public	void	initRandom()
		{
			// The leaf starts with a negative rate and a zero target, so the first swing eases
			// toward zero and then flips to positive.
			m_rotate = Random.Range( -0.28f, -0.30f );
			m_speedRotate = Random.Range( 0.032f, 0.034f );
			
			m_toRotate = 0f;
			
			m_isBegining = false;
			m_isPositive = false;
		}
		
		public	void	setPositive( bool positive )
		{
			m_speedRotate = Random.Range( 0.030f, 0.032f );
			
			m_isPositive = positive;
			
			if( m_isPositive )
			{
				m_toRotate = Random.Range( 0.32f, 0.34f );
			}
			else
			{
				m_toRotate = Random.Range( -0.32f, -0.34f );
			}
		}

		public	void	update()
		{
			Quaternion quaternion = m_go.transform.rotation;
			quaternion *= Quaternion.AngleAxis( m_rotate, Vector3.down );
			
			m_go.transform.rotation = quaternion;
			
			// The lerp runs from FixedUpdate, so the sway speed follows the physics step.
			m_rotate = Mathf.Lerp( m_rotate, m_toRotate, m_speedRotate );
			
			if( m_isPositive )
			{
				if( m_isBegining )
				{
					if( m_rotate > m_toRotate - 0.1f )
					{
						m_isBegining = false;
						
						m_toRotate = 0f;
					}
				}
				else 
				{
					if( m_rotate < 0.1f )
					{
						m_isBegining = true;
						
						setPositive( false );
					}
				}
			}
			else
			{
				if( m_isBegining )
				{
					if ( m_rotate < m_toRotate + 0.1f )
					{
						m_isBegining = false;
						
						m_toRotate = 0f;
					}
				}
				else 
				{
					if( m_rotate > -0.1f )
					{
						m_isBegining = true;
						
						setPositive( true );
					}
				}
			}
		}
	}
	
	public	string					m_leafName;
	
	private List<LeafTree>			m_leafList = new List<LeafTree>();
	
	// Use this for initialization
	void Start () 
	{
		// Only direct children are scanned.
		for( int i = 0; i < transform.childCount; i++ )
		{
			GameObject child = transform.GetChild( i ).gameObject;
			
			if( child.name.Contains( m_leafName ) )
			{
				LeafTree	tree = new LeafTree();
				tree.m_go = child;
				
				m_leafList.Add( tree );
			}
			
		}
	}
	
	void FixedUpdate () 
	{
		foreach( LeafTree tree in m_leafList )
		{
			tree.update();
		}
	}
}
