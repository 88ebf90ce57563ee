/*
 * Drives bomb blast waves. processing casts a fan of rays around a bomb in the XY plane, keeps the
 * nearest hit for each collider with a rigidbody along with its precomputed forces and damage, and
 * queues the bomb. On every fixed step, FixedUpdate grows each queued bomb's wave and acts on the
 * hits the wave front is passing, applying forces, one-time damage and chain explosions. A bomb is
 * dropped once its wave exceeds its radius. While bombs are queued, a camera explosion animation
 * is started once after a short delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosionManager : MonoBehaviour {
	public struct ForceInfo{
		public bool m_isCalculatedForce;
		public Vector3 m_forceAtPosition;
		public Vector3 m_forceAtCenter;
	}
	
	/// <summary>
	/// It is a class, not a struct, so setting m_checkedDamage through the list entry persists
	/// between steps.
	/// </summary>
	public class RaycastResult{
		public float m_damage;
		public Vector3 m_forceAtPosition;
		public Vector3 m_forceAtCenter;
		public Vector3 m_changeVelocityAtCenter;
		public RaycastHit m_raycastHit;
		public Vector3 m_direction;
		public Vector3 m_directionToCenter;
		public DamageController m_damageController;
		public BlockFragment m_blockFragment;
		public bool m_checkedDamage;
	}
	
	/// <summary>
	/// Used only to sort one collider's hits by distance.
	/// </summary>
	private struct DistInfo{
		public int m_pointIndexA;
		public int m_pointIndexB;
		public float m_distance;
	}
	
	/// <summary>
	/// Scales the impulse and the continuous force, but not the velocity change, for BlockFragment
	/// hits.
	/// </summary>
	public float m_deltaForceToBlockFrag = 0.5f;
	public float m_deltaForceToCenterBody = 5;
	
	public float m_deltaForceToNearbyObject = 0.04f;
	
	private float m_delayTimeAnimationCamera;
	private bool m_isAnimatedCamera;
	
	private List<Bomb> m_bombs = new List<Bomb>();
	
	
	private static ExplosionManager m_Instance;
	public static ExplosionManager getInstance()
	{
		return ExplosionManager.m_Instance;
	}
	
	private void initSingleton()
	{
		if (!ExplosionManager.m_Instance)
		{
			ExplosionManager.m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	// Use this for initialization
	void Awake () {
		initSingleton();
	}
	
	// Use this for initialization
	void Start () {
		m_isAnimatedCamera = false;
		m_delayTimeAnimationCamera = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void FixedUpdate () {
		int countBomb = m_bombs.Count;
		if(countBomb > 0){
			if(m_isAnimatedCamera == false){
				// The delay counts fixed steps, not seconds: the animation starts on the seventh
				// consecutive step with bombs queued, and the counter resets when the queue
				// empties.
				if(m_delayTimeAnimationCamera > 5.0f){
					CameraController.getInstance().animExplosion(countBomb);
					m_isAnimatedCamera = true;
				}
				else m_delayTimeAnimationCamera++;
			}
		}
		else{
			m_isAnimatedCamera = false;
			m_delayTimeAnimationCamera = 0;
		}
		
		for(int i = 0; i < countBomb; i++){
			Bomb bomb = m_bombs[i];
			bomb.m_blastWave += bomb.m_blastWaveSpeed;
			
			// The wave grows each step; once it passes the radius the bomb is removed, and the
			// index steps back so the next bomb is not skipped.
			if(bomb.m_blastWave <= bomb.m_radius){
				int countArray = 0;
				
				foreach (KeyValuePair<Collider, List<RaycastResult>> collider_raycastArray in bomb.m_receivingObjects) {
			        Block blockTemp = collider_raycastArray.Key.gameObject.GetComponent<Block>();
					
					foreach (RaycastResult raycast in collider_raycastArray.Value) {
						// A hit is acted on in every step whose wave lies between its distance and
						// its distance plus m_duration. Distance 2, duration 1 and speed 0.5 give
						// the waves 2.0, 2.5 and 3.0.
						if(raycast.m_raycastHit.distance <= bomb.m_blastWave && raycast.m_raycastHit.distance + bomb.m_duration >= bomb.m_blastWave){
							Bomb bombTemp = collider_raycastArray.Key.gameObject.GetComponent<Bomb>();
							// A hit bomb is told to explode on each step that matches.
							if(bombTemp){
								bombTemp.explode();
							}
							else{
								Rigidbody body = collider_raycastArray.Key.rigidbody;
								
								// Kinematic bodies get neither damage nor force.
								if(body.isKinematic == false){
									// Damage is dealt once per stored hit; the forces below still
									// apply on every step in the window.
									if(raycast.m_checkedDamage == false){
										raycast.m_checkedDamage = true;
										
										DynamicMassController dynamicMass = collider_raycastArray.Key.gameObject.GetComponent<DynamicMassController>();
										if(dynamicMass){
											dynamicMass.m_count = 0;
										}
										if(raycast.m_damageController){
											raycast.m_damageController.damage(raycast.m_damage, bomb);
											
											if(raycast.m_damageController.enabled){
												// A controller whose strength is used up fractures
												// as sent by a bomb and is then disabled, so the
												// enabled check skips it on later steps.
												if(raycast.m_damageController.isNullStrength()){
													DamageController.DamageInfo newDamageInfo = new DamageController.DamageInfo();
													newDamageInfo.m_isBombSender = true;
													raycast.m_damageController.fracture(newDamageInfo);
													raycast.m_damageController.enabled = false;
												}
											}
										}
									}
									
									body.AddForceAtPosition(raycast.m_forceAtPosition, raycast.m_raycastHit.point, ForceMode.Impulse);
									body.AddForce(raycast.m_changeVelocityAtCenter, ForceMode.VelocityChange);
									body.AddForce(raycast.m_forceAtCenter, ForceMode.Force);
								}
							}
						}
						countArray++;
					}
			    }
			}
			else{
				m_bombs.Remove(bomb);
				countBomb = m_bombs.Count;
				i--;
			}
		}
	}
	
	public void processing(Bomb bomb){
		bomb.m_receivingObjects.Clear();
		
		m_bombs.Add(bomb);
		
		Vector3 direction = Vector3.zero;
		int countRay = bomb.m_rayCount;
		
		// Rays start one step past angle 0. A hit closer than 4 units adds delta*1.05/distance of
		// extra angle, so at distance 2 the next ray comes 1.525 steps later. The loop also stops
		// once the angle passes one turn plus half a step.
		float delta = 2 * Mathf.PI / countRay;
		
		float lastRay = delta * countRay + delta * 0.5f;
		
		float angle = 0;
		
		for(int i = 0; i < countRay; i++){
			angle += delta;
			
			direction.x = bomb.m_radius*Mathf.Cos(angle);
			direction.y = bomb.m_radius*Mathf.Sin(angle);

			if(angle > lastRay)
				break;

			RaycastHit hitInfo;
			Vector3 normalDir = direction.normalized;
			bool hit = Physics.Raycast(bomb.transform.position, normalDir, out hitInfo, bomb.m_radius);
			
			if(hit){
				if(hitInfo.distance < 4){
					float newAngle = delta * 1.05f / hitInfo.distance;
					angle += newAngle;
				}
				// Only hits on colliders with a rigidbody are recorded.
				if(hitInfo.rigidbody){
					RaycastResult result = new RaycastResult();
					result.m_raycastHit = hitInfo;
					result.m_direction = normalDir;
					Vector3 posTemp = hitInfo.collider.transform.position;
					posTemp -= bomb.transform.position;
					result.m_directionToCenter = posTemp.normalized;
					result.m_damageController = null;
					result.m_blockFragment = null;
					result.m_checkedDamage = false;
					
					result.m_damageController = hitInfo.collider.GetComponent<DamageController>();
					Block block = hitInfo.collider.GetComponent<Block>();
					
					if(result.m_damageController){
						result.m_damageController.addImpactBomb(bomb);
					}

					// Power is taken 0.8 beyond the hit distance, then split into an impulse
					// (x10), a continuous force (x260) and a velocity change (x0.05).
					float power = bomb.calculatePower(result.m_raycastHit.distance + 0.8f);
					
					Vector3 force = result.m_direction * power;
					
					result.m_forceAtPosition = force * 10;
					result.m_forceAtCenter = force * 260;
					result.m_changeVelocityAtCenter = force * 0.05f;
					
						result.m_damage = power * bomb.m_deltaDamage;
					
					result.m_blockFragment = hitInfo.collider.GetComponent<BlockFragment>();
					if(result.m_blockFragment != null){
						result.m_forceAtPosition *= m_deltaForceToBlockFrag;
						result.m_forceAtCenter *= m_deltaForceToBlockFrag;
					}
					Bomb bombTemp = hitInfo.collider.GetComponent<Bomb>();
					
					if(bomb.m_receivingObjects.ContainsKey(result.m_raycastHit.collider)){
						List<RaycastResult> hitResultArray = bomb.m_receivingObjects[result.m_raycastHit.collider];
						hitResultArray.Add(result);
					}
					else{
						List<RaycastResult> hitResultArray = new List<RaycastResult>();
						hitResultArray.Add(result);
						
						bomb.m_receivingObjects.Add(result.m_raycastHit.collider, hitResultArray);
					}
				}
			}
		}
		
		// Only the lists' contents change here, not the dictionary, so enumerating it stays valid.
		foreach (KeyValuePair<Collider, List<RaycastResult>> collider_raycastArray in bomb.m_receivingObjects) {
			if(collider_raycastArray.Value.Count > 1){
				List<DistInfo> distArray = new List<DistInfo>();
				
				for(int i = 0; i < collider_raycastArray.Value.Count; i++){
					DistInfo info = new DistInfo();
					
					info.m_distance = collider_raycastArray.Value[i].m_raycastHit.distance;
					info.m_pointIndexA = i;
					
					distArray.Add(info);
				}
				
				int sizeArray = distArray.Count;
				DistInfo item;
				int index = 0;
				
				// Insertion sort by distance; afterwards only the nearest hit of each collider is
				// kept.
				for (int step = 0; step < sizeArray; step++)
				{
					item = distArray[step];
					
					index = step - 1;
					
					while ((index >= 0) && (distArray[index].m_distance > item.m_distance))
					{
						distArray[index + 1] = distArray[index];
						index--;
					}
					
					distArray[index + 1] = item;
				}
				RaycastResult result = collider_raycastArray.Value[distArray[0].m_pointIndexA];
				collider_raycastArray.Value.Clear();
				
				collider_raycastArray.Value.Add(result);
			}
			
			// Each receiving object with a DynamicMassController is restarted with 1 minus its
			// m_count and, if its multiplier is above 1, has the multiplier reduced by 1.5.
			DynamicMassController dynamicMass = collider_raycastArray.Key.gameObject.GetComponent<DynamicMassController>();
			if(dynamicMass){
				dynamicMass.start(1.0f - dynamicMass.m_count);
				
				if(dynamicMass.m_multiplyMass > 1){
					dynamicMass.m_multiplyMass -= 1.5f;
				}
			}
		}
	}
}
