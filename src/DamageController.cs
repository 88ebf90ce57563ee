/*
 * Tracks an object's remaining strength and triggers its fracture when collisions wear it down.
 * OnCollisionEnter turns impact force into damage, scaled either by the other body's
 * m_impactDeltaDamage or by a ground factor, and damage() subtracts it from m_strength.
 * checkNullStrength() fires notifyFracture once when strength reaches zero, then disables the
 * component. DamageControllerStay feeds sustained-contact damage through the same methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageController : MonoBehaviour 
{
	// parameters
	public	float 		m_strength;
	public	float		m_levelDamage;
	
	public	float		m_impactDeltaDamage;
	public	float		m_impactMinVelocity;
	public	float		m_selfImpactGroundDeltaDamage;
	public	float		m_selfImpactGroundMinCForce;
	public	float		m_selfImpactDynMinCForce;
	public	float		m_selfImpactDynDeltaDamage = 1f;
	
	public	bool		m_isDamageCollideStay;
	public	float		m_collideStayDeltaDamage;
	public	float		m_collideStayMaxVelocity;
	public	float		m_collideStayMinVelocity;
	public	float		m_collideStayMinCForce;
	
	// collition stay
	[HideInInspector]
	public	bool		m_processingCollisionStay2;
	[HideInInspector]
	public	int			m_tickCollisionStay2;	
	[HideInInspector]
	public	Vector3		m_velocityCollisionSyta2;
	
	// check is fracture
	[HideInInspector]
	public	bool		m_isNotFracture;
	
	// bombs impact
	[HideInInspector]
	public	List<Bomb>	m_senderBombs = new List<Bomb>();
	[HideInInspector]
	public	int			m_data;
	
	// score
	[HideInInspector]
	public	ComboScoreObject	m_scoreObject;
	
	[HideInInspector]
	public	DamageController			m_impactDamageController;
	
	public delegate			void	delegateFracture( DamageInfo info );
	public delegate			void	delegateImpact();
	
	public	delegateFracture			notifyFracture;
	public	delegateImpact 				notifyImpact;

    public struct DamageInfo
    {
       public bool				m_isBombSender;
		public Vector3			m_normal;
	}
	
	
	#region private
	
	bool		m_isCollideStayCheck;
	bool		m_isCheckedNullStrength;
	#endregion
	
	
	// Use this for initialization
	void	Awake () 
	{
	}
	
	void	Start () 
	{
		m_isCheckedNullStrength = false;
		// Strength is reset to 100 here, overriding any inspector value.
		m_strength = 100f;
		m_isNotFracture = false;
		m_scoreObject = gameObject.AddComponent<ComboScoreObject>();
		
		m_isCollideStayCheck = true;
	}
	
	void	OnCollisionEnter( Collision collision )
	{
		
		bool		callCrushSound = true;
		
		// Objects marked as not fracturing, or with zero m_levelDamage, take no damage and only go
		// through the impact sound check.
		if( !m_isNotFracture && m_levelDamage != 0 )
		{
			float		impactForceSum = collision.impactForceSum.magnitude;
			
			callCrushSound = false;
			
			if( impactForceSum > 0f )
			{
				float delta = 0f;
				DamageController ipactDamageCntr = null;
				
				if( collision.rigidbody )
				{
					// Against another rigidbody, damage needs a force above
					// m_selfImpactDynMinCForce and a DamageController on the other collider. For
					// example, force 10, the other's impact factor 0.5 and own factor 1 give a
					// delta of 5.
					if( impactForceSum > m_selfImpactDynMinCForce )
					{
						ipactDamageCntr = ((Collider)collision.collider).GetComponent<DamageController>();
						
						if( ipactDamageCntr )
						{
							delta = ipactDamageCntr.m_impactDeltaDamage * impactForceSum * m_selfImpactDynDeltaDamage;
						}
						else
						{
							delta = 0f;
						}
					}
				}
				else
				{
					// Against a collider without a rigidbody, delta is the force times the ground
					// factor once the force passes the ground threshold.
					if( impactForceSum > m_selfImpactGroundMinCForce )
					{
						delta = m_selfImpactGroundDeltaDamage * impactForceSum;
					}
					else
					{
						delta = 0f;
					}
				}
				
				if( delta > 0f )
				{
					damage( delta );
				
					if ( !checkNullStrength( collision, ipactDamageCntr ) )
					{
						callCrushSound = true;
					}
					else
					{
						// When this hit breaks the object, the striking object's combo score goes
						// up. This happens only if it is moving (speed over 0.05 or spin over 0.2)
						// and heading along the first contact normal (dot at least 0.1).
						if( ipactDamageCntr != null )
						{
							if( ipactDamageCntr.m_scoreObject )
							{
								float vel = ((Rigidbody)ipactDamageCntr.rigidbody).velocity.magnitude;
								
								if( (vel > 0.05f) || (ipactDamageCntr.rigidbody.angularVelocity.magnitude > 0.2f) )
								{
									float dot = Vector3.Dot( collision.contacts[0].normal, ipactDamageCntr.rigidbody.velocity.normalized );
									
									if( dot >= 0.1f )
									{								
										if( ipactDamageCntr.m_scoreObject )
										{
											ipactDamageCntr.m_scoreObject.increment();
										}
									}
								}
							}
						}
					}
				}
				else
				{
					callCrushSound = true;
				}
			}
		}
		
		if ( callCrushSound )
		{
			// The impact notification needs the object's own speed over 1 and an impact force over
			// 6.
			if ( notifyImpact != null && ((Rigidbody)rigidbody).velocity.magnitude > 1f )
				if ( collision.impactForceSum.magnitude > 6 )
					notifyImpact();
		}
	}
	
	public	void	damage( float power, Bomb bomb = null )
	{
		// Damage is scaled by m_levelDamage. Once strength has dropped below zero, further hits
		// are ignored.
		if( m_strength >= 0f )
		{			
			float	delta =  power * m_levelDamage;
			m_strength -= delta;
		}
	}
	
	public	void	addImpactBomb( Bomb bomb )
	{
		// Each bomb is recorded once, with the time it was added, after stale entries are pruned.
		if ( !m_senderBombs.Contains( bomb ) )
        {
            checkSenderBobms();
			m_senderBombs.Add( bomb );
			bomb.m_addSenderTime = Time.time;
		}
	}
	
	public	bool	isNullStrength()
	{
		if( m_strength <= 0 )
		{
			return true;
		}
		return false;
	}
	
	public 	void	clearSenderBombs()
	{
		m_senderBombs.Clear();
	}
	
	public	void	fracture( DamageInfo damageInfo )
	{
		if( !m_isNotFracture )
		{
			if ( notifyFracture != null )
			{
				notifyFracture( damageInfo );
			}
		}
	}
	
	public	bool	checkNullStrength( Collision collision, DamageController ipactDamageCntr = null )
	{
		// The flag makes the fracture fire only once. A random contact's normal, scaled by a tenth
		// of the relative speed, becomes the fracture direction.
		if( isNullStrength() && !m_isCheckedNullStrength )
		{
			m_isCheckedNullStrength = true;

			m_impactDamageController = ipactDamageCntr;
			
			int numContact = Random.Range( 0, collision.contacts.Length );
			
			DamageInfo damageInfo = new DamageInfo();
			
			damageInfo.m_isBombSender = false;
			damageInfo.m_normal = (collision.contacts[numContact].normal) * (collision.relativeVelocity.magnitude * 0.1f);
			
			fracture( damageInfo );
			
			// disable
			enabled = false;
			
			return true;
		}
		return	false;
	}
		
	public	void	checkSenderBobms()
	{
		for( int i = 0; i < m_senderBombs.Count; i++ )
		{
			Bomb bomb = m_senderBombs[i];
			
			// Entries older than 200.7 seconds are removed, and the index steps back so the next
			// entry is not skipped.
			if( (Time.time - bomb.m_addSenderTime) > 200.7f )
			{
				m_senderBombs.Remove( bomb );
				--i;
			}
		}
	}
}
