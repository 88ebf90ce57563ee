/*
 * Applies damage from sustained contact to the sibling DamageController. It uses the same force
 * rules as the collision-enter handling, with its own extra multipliers on the dynamic threshold
 * and the damage factor. Each physics step of contact above the threshold subtracts damage and
 * checks for fracture. It needs a DamageController on the same object, fetched in Start.
 */
using UnityEngine;

public class DamageControllerStay : MonoBehaviour 
{
	private DamageController	m_damageController;
	
	public	float		m_deltaSelfImpactDynMinCForce = 1f;
	public	float		m_deltaSelfImpactDynDeltaDamage = 1f;
		
	void			Start()
	{
		m_damageController = GetComponent<DamageController>();
	}
	
	void			OnCollisionStay( Collision collision )
	{
		if( !m_damageController.m_isNotFracture )
		{
			if( m_damageController.m_levelDamage != 0 )
			{
				float	dImpact = collision.impactForceSum.magnitude;
					
				if( dImpact > 0 )
				{
					float delta = 0f;
					DamageController ipactDamageCntr = null;
					
					if( collision.rigidbody )
					{
						// With both multipliers at their default of 1, the thresholds match the
						// collision-enter handling.
						if( dImpact > m_damageController.m_selfImpactDynMinCForce * m_deltaSelfImpactDynMinCForce ) 
						{
							ipactDamageCntr = ((Collider)collision.collider).GetComponent<DamageController>();
							
							if( ipactDamageCntr )
							{
								delta =	ipactDamageCntr.m_impactDeltaDamage * dImpact * m_damageController.m_selfImpactDynDeltaDamage * m_deltaSelfImpactDynDeltaDamage;
							}
							else
							{							
								delta = 0f;
							}
						}
					}
					else
					{
						if( dImpact > m_damageController.m_selfImpactGroundMinCForce )
						{
							delta = m_damageController.m_selfImpactGroundDeltaDamage * dImpact;
						}
						else
						{
							delta = 0f;
						}
					}			
					
					if( delta > 0 )
					{
						m_damageController.damage( delta );
						m_damageController.checkNullStrength( collision, ipactDamageCntr );
					}
				}
			}
		}
	}
}
