/*
 * Adjusts a rigidbody's mass to reflect how far the object's scale departs from its unscaled mesh
 * size. This runs on Awake or whenever init() is called.
 */
using UnityEngine;

public class DependingMassFromSize : MonoBehaviour 
{
	public	bool		m_initOnAwake;
	
	private	Vector3		m_sourceSize;
	public	Vector3		m_differenceSize;
	
	public	float		m_calculateMassFactor = 1f;
	
	
	// Use this for initialization
	void Awake () 
	{
		if( m_initOnAwake )
		{
			init();
		}
	}
	
	public	void	init()
	{
		if( renderer )
		{
			MeshFilter meshFilter = renderer.GetComponent<MeshFilter>();
			if( meshFilter != null )
			{
				// For each axis, the relative size change is weighted by the current mass and
				// m_calculateMassFactor, then added with its sign. For example, with mass 10,
				// factor 1 and a 2x2x2 mesh scaled by (2,1,1), x grows from 2 to 4, the ratio is
				// 1, and the mass becomes 20.
				Vector3	realSize = renderer.GetComponent<MeshFilter>().mesh.bounds.size;
				m_sourceSize = realSize;
				
				realSize.x *= transform.localScale.x;
				realSize.y *= transform.localScale.y;
				realSize.z *= transform.localScale.z;
				
				Vector3 diffSize = m_sourceSize - realSize;
				// An unscaled object leaves the mass unchanged.
				if( diffSize != Vector3.zero )
				{	
					Vector3 sign = Vector3.zero;
					if( diffSize.x >= 0 )
					{
						sign.x = -1;
					}
					else
					{
						sign.x = 1;
					}
					
					
					if( diffSize.y >= 0 )
					{
						sign.y = -1;
					}
					else
					{
						sign.y = 1;
					}
					
					if( diffSize.z >= 0 )
					{
						sign.z = -1;
					}
					else
					{
						sign.z = 1;
					}
					
					// The signed difference is kept in m_differenceSize as source size minus
					// scaled size.
					m_differenceSize = diffSize;
					
					diffSize.x = Mathf.Abs( diffSize.x );
					diffSize.y = Mathf.Abs( diffSize.y );
					diffSize.z = Mathf.Abs( diffSize.z );
					
					// The ratio is divided by the unscaled mesh size; a flat mesh's zero extent
					// has no difference and keeps a ratio of zero.
					if( m_sourceSize.x != 0 ) diffSize.x /= m_sourceSize.x;
					if( m_sourceSize.y != 0 ) diffSize.y /= m_sourceSize.y;
					if( m_sourceSize.z != 0 ) diffSize.z /= m_sourceSize.z;
					
					Vector3 diffMass =	diffSize;
					
					diffMass.x *= rigidbody.mass * m_calculateMassFactor;
					diffMass.y *= rigidbody.mass * m_calculateMassFactor;
					diffMass.z *= rigidbody.mass * m_calculateMassFactor;
					
					rigidbody.mass += diffMass.x * sign.x + diffMass.y * sign.y + diffMass.z * sign.z;
				}
			}
		}
	}
}
