/*
 * Owns particle systems instantiated from a prefab list and plays them at requested positions.
 * Without dynamic creation, one system per prefab is made in Start and reused by index. With
 * dynamic creation, each play() makes a new instance that FixedUpdate destroys once it stops.
 * m_isPlaying stays true from a play until all tracked systems have stopped, and an attached
 * emitter object drags every system along each frame with the z offset. All play calls and
 * setEmitterObject do nothing while particles are disabled in InputListener.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleSystemController : MonoBehaviour 
{
	// prefab
	public	GameObject[]		m_particleSystemPrefab;
	public	bool				m_isDynamicallyCreate;
	public	bool				m_isAttached;
	public	float				m_reposZ;
	public	string				m_name;
	
	private List<ParticleSystem>	m_particleSystemList = new List<ParticleSystem>();
	
	private GameObject			m_emitterObject;
	
	[HideInInspector]
	public	bool				m_isPlaying;
	
	void			Start ()
	{
		m_emitterObject = null;
		m_isPlaying = false;
		
		// In dynamic mode Start creates nothing, and the list starts empty.
		for( int i = 0; i < m_particleSystemPrefab.Length; i++ )
		{
			if( !m_isDynamicallyCreate )
			{
				createParticle( i );
			}
		}
	}
	
	void			Update()
	{
		if( m_isAttached && m_emitterObject )
		{
			foreach( ParticleSystem particleSystem in m_particleSystemList )
			{
				Vector3 tmpPos = m_emitterObject.transform.position;
				tmpPos.z += m_reposZ;
				
				particleSystem.transform.position = tmpPos;
			}
		}
	}
	
	void			FixedUpdate()
	{
		if( m_isPlaying )
		{
			if( m_isDynamicallyCreate )
			{
				int counter = 0;
				// Stopped instances are destroyed and removed. Once the list is empty, playback is
				// over.
				for( int i = 0; i < m_particleSystemList.Count; i++ )
				{
					ParticleSystem item = m_particleSystemList[i];
					
					if( item )
					{ 
						if( !item.isPlaying )
						{
							Destroy( item.gameObject );
							m_particleSystemList.Remove( item );
						}
				
					}
				}
				
				if( m_particleSystemList.Count == 0 )
				{
					m_isPlaying = false;
				}
				
			}
			else
			{
				int counter = 0;
				// In reuse mode, a system counts as finished when it exists and is not playing.
				// m_isPlaying clears only when all are finished.
				for( int i = 0; i < m_particleSystemList.Count; i++ )
				{
					ParticleSystem item = m_particleSystemList[i];
					if( item )
					{ 
						if( !item.isPlaying )
						{
							counter++;
						}
					}
				}
				
				if( counter == m_particleSystemList.Count )
				{
					m_isPlaying = false;
				}
			}	
		}
	}
	
	public			ParticleSystem	createParticle( int index )
	{
		ParticleSystem newParticleSystem;

		GameObject newObj = (GameObject)Instantiate( m_particleSystemPrefab[index] );
		newParticleSystem = newObj.GetComponent<ParticleSystem>();
		// New systems are stopped right away so they play only when asked.
		newParticleSystem.Stop();
				
		m_particleSystemList.Add( newParticleSystem );
				
		return newParticleSystem;
	}
	
	ParticleSystem	getParticle( int index )
	{
		ParticleSystem	particleSystem;
		
		// create particles
		if( m_isDynamicallyCreate )
		{
			particleSystem = createParticle( index );
		}
		else
		{
			// Reuse mode indexes the list created in Start, which follows the prefab order.
			particleSystem = m_particleSystemList[index];
		}
		
		return particleSystem;
	}
	
	public			void			play( int index, Vector3 position )
	{
		if ( InputListener.getInstance().m_disabledParticles )
			return;
		
		ParticleSystem particleSystem = getParticle( index );
		
		position.z += m_reposZ;
		particleSystem.gameObject.transform.position = position;
		particleSystem.Play();
		
		m_isPlaying = true;
	}
		
	public			void			play( int index, Transform toTransform )
	{
		if ( InputListener.getInstance().m_disabledParticles )
			return;
		
		ParticleSystem particleSystem = getParticle( index );
		
		Vector3 position = toTransform.position;
		position.z += m_reposZ;
		particleSystem.gameObject.transform.position = position;
		particleSystem.Play();
		
		m_isPlaying = true;	
	}
	public			void			play( int index, Vector3 position, Vector3 direction )
	{
		if ( InputListener.getInstance().m_disabledParticles )
			return;
		ParticleSystem particleSystem = getParticle( index );
		
		position.z += m_reposZ;
		particleSystem.gameObject.transform.position = position;
		
		Quaternion quaternion = particleSystem.gameObject.transform.rotation;
		
		// A zero direction keeps the current rotation, since LookRotation needs a non-zero vector.
		if( direction != Vector3.zero )
		{
			quaternion = Quaternion.LookRotation( direction );
		}
		
		particleSystem.gameObject.transform.rotation = quaternion;
		particleSystem.Play();

		
		m_isPlaying = true;		
	}
	
	public			void			setEmitterObject( GameObject emitter )
	{
		if ( InputListener.getInstance().m_disabledParticles )
			return;
		
		m_emitterObject = emitter;
	}
	
	public			ParticleSystem	getParticleSystem( int index )
	{
		// Returns null for an index past the list. In dynamic mode the list holds live instances,
		// not prefab slots.
		if( index < m_particleSystemList.Count )
		{
			return m_particleSystemList[index];
		}
		
		return null;
	}
}
