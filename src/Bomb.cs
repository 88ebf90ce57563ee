/*
 * Drives one bomb through its states: initCreate turns a hidden DEACTIVATED bomb into CREATED, and
 * preExplode arms the BombExplosionController and moves it to PRE_EXPLODE. updatePreExplode,
 * called from outside, explodes the bomb once that controller reports ready, and the
 * DamageController's fracture callback can call explode directly. Exploding hides and freezes the
 * body, plays sound and particles, hands the bomb to ExplosionManager and notifies BombListener.
 * FixedUpdate then destroys the bomb once its effects finish, or earlier if a live bomb falls
 * below the block manager's deactivation height.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bomb : MonoBehaviour {

	public enum BombState {
		DEACTIVATED,
		CREATED,
		PRE_EXPLODE,
		EXPLODED
	};

	public BombType m_type;

	public GameObject m_meshRenderer;

	public bool m_isDestroyAfterExplosion;

	public float m_availableCreateFactorXY, m_availableCreateFactorDiagonal;
	public float m_availableCreateFactorXY_2, m_availableCreateFactorDiagonal_2;
	public string m_soundExpName;
	public string m_soundImpactName;

	public float m_power = 100, m_deltaDamage = 0.25f;
	public float m_radius = 5;
	public int m_rayCount = 32, m_duration = 25;
	[HideInInspector]
	public float m_blastWave = 0;
	public float m_blastWaveSpeed = 1;
	[HideInInspector]
	public float m_commonLengthExplosion;

	[HideInInspector]
	public float m_addSenderTime = 0;

	public Dictionary <Collider, List<ExplosionManager.RaycastResult>> m_receivingObjects = new Dictionary <Collider, List<ExplosionManager.RaycastResult>> ();
	public List<ExplosionManager.ForceInfo> m_forceReceivingObjects = new List<ExplosionManager.ForceInfo> ();

	private bool m_isActivated;
	private BombState m_bombState;

	private bool m_isAnimated;

	private BombExplosionController m_explosionController;
	private DamageController m_damageController;
	private ParticleSystemController m_particleController;
	private ParticleSystemController m_particleControllerImpact;
	private BlockManager m_blockManager;
	private BombListener m_bombListener;

	[HideInInspector]
	public SoundSource[] m_sounds;
	/// <summary>
	/// Indices into m_sounds, set in Awake by matching m_soundExpName and m_soundImpactName; when
	/// no name matches, an index stays 0, the first SoundSource.
	/// </summary>
	private int m_soundExp;
	private int m_soundImpact;


	/// <summary>
	/// The bomb starts hidden and kinematic through activate(false). The fracture callback is wired
	/// here so damage can explode it, while the impact callback waits for Start.
	/// </summary>
	private void Awake () {
		m_blastWave = 0;
		activate (false);
		m_isAnimated = false;
		m_bombState = BombState.DEACTIVATED;

		m_explosionController = GetComponent<BombExplosionController> ();
		m_damageController = GetComponent <DamageController> ();
		m_damageController.notifyFracture = eventDamageIsNull;

		m_sounds = GetComponents <SoundSource> ();
		int i = 0;
		foreach (SoundSource sound in m_sounds) {
			if (sound.m_name == m_soundExpName) {
				m_soundExp = i;
			}
			else if (sound.m_name == m_soundImpactName) {
				m_soundImpact = i;
			}

			++i;
		}
	}

	void Start () {
		m_blockManager = BlockManager.getInstance ();
		m_bombListener = BombListener.getInstance ();

		m_damageController.notifyImpact = onImpact;

		// A particle controller named impact is kept for onImpact; any other one becomes the
		// explosion effect, and if there are several the last one found wins.
		ParticleSystemController[] particles = GetComponents <ParticleSystemController> ();
		foreach (ParticleSystemController particle in particles) {
			if (particle.m_name == "impact") {
				m_particleControllerImpact = particle;
				continue;
			}

			m_particleController = particle;
		}
	}



	void FixedUpdate () {
		switch (m_bombState) {
		// Destruction waits for both the explosion particles and the component's AudioSource to
		// stop, and happens only when m_isDestroyAfterExplosion is set.
		case BombState.EXPLODED:
			if (m_particleController &&
			    !m_particleController.m_isPlaying) {
				bool isExit = true;
				if (audio && audio.isPlaying) {
					isExit = false;
				}

				if (isExit &&
				    m_isDestroyAfterExplosion) {
					BombManager.getInstance ().removeBomb (this);
					Destroy (gameObject);
				}
			}

			break;
		}

		// An awake bomb that has not exploded and has dropped below the deactivation height is
		// removed from BombManager and destroyed without exploding.
		if (m_bombState == BombState.CREATED ||
		    m_bombState == BombState.PRE_EXPLODE) {
			if (!rigidbody.IsSleeping ()) {
				if (transform.position.y < m_blockManager.getDeactivationBodyPos ()) {
					enabled = false;
					BombManager.getInstance ().removeBomb (this);
					Destroy (gameObject);
				}
			}
		}
	}


	/// <summary>
	/// Disabling makes the body kinematic so physics stops moving it and hides both its own
	/// renderer and the separate mesh object. explode relies on this method clearing m_isActivated.
	/// </summary>
	public void activate (bool enabled) {
		rigidbody.isKinematic = !enabled;
		collider.enabled = enabled;
		renderer.enabled = enabled;
		m_meshRenderer.renderer.enabled = enabled;

		m_isActivated = enabled;
	}

	public bool isActivated () {
		return m_isActivated;
	}

	public BombState getState () {
		return m_bombState;
	}
	
	/// <summary>
	/// Only DEACTIVATED moves to CREATED; calls in any other state are ignored.
	/// </summary>
	public void initCreate () {
		if (m_bombState == BombState.DEACTIVATED) {
			m_bombState = BombState.CREATED;
		}
	}

	/// <summary>
	/// Subtracting the center and adding the position shifts the bounds without changing their
	/// extent, so width and height are the world-space bounds size on x and y.
	/// </summary>
	public void getSize (out float width, out float height) {
		Bounds bounds = this.renderer.bounds;
		Vector3 min = bounds.min - bounds.center + transform.position;
		Vector3 max = bounds.max - bounds.center + transform.position;
		
		width = max.x - min.x;
		height = max.y - min.y;
	}

	/// <summary>
	/// Returns true only for the CREATED to PRE_EXPLODE step, so a caller can tell whether this
	/// call armed the bomb.
	/// </summary>
	public bool preExplode () {
		if (m_bombState == BombState.CREATED) {
			m_bombState = Bomb.BombState.PRE_EXPLODE;
			m_explosionController.enable ();

			BombListener.getInstance ().onPreExplode (this);
			return true;
		}

		return false;
	}

	public void updatePreExplode () {
		if (m_bombState == BombState.PRE_EXPLODE &&
		    m_explosionController.isReady ()) {
			explode();
		}
	}

	/// <summary>
	/// Guarded by m_isActivated, which activate(false) below clears, so a second call from damage
	/// or polling does nothing. ExplosionManager.processing runs after the collider is disabled but
	/// while the bomb still counts as activated.
	/// </summary>
	public void explode () {
		if (m_isActivated) {
			m_bombState = BombState.EXPLODED;

			m_explosionController.disable ();

			// Only BOMB types stop a fuse sound, and only the first SoundSource named fuze.
			if (m_type == BombType.BOMB) {
				foreach (SoundSource sound in m_sounds) {
					if (sound.m_name == "fuze") {
						sound.stop ();
						break;
					}
				}
			}


			if (m_sounds[m_soundExp]) {
				m_sounds [m_soundExp].play ();
			}

			collider.enabled = false;
			rigidbody.isKinematic = true;
			renderer.enabled = false;
			if (m_damageController) {
				m_damageController.enabled = false;
			}
			
			if (m_particleController) {
				m_particleController.play(0, transform.position);
			}
			
			ExplosionManager.getInstance ().processing (this);

			activate (false);

			Utils.getInstance ().setChildRenderer (gameObject, false);
			m_damageController.enabled = false;

			m_bombListener.onExplodeBomb (this);
		}
	}

	/// <summary>
	/// Power falls linearly with distance: m_power times (m_radius minus distance), with distance
	/// floored at 0.1 and a factor of 0.05 at or beyond the radius. With m_power 100 and radius 5,
	/// distance 2 gives 300, distance 0 gives 490 and distance 7 gives 5.
	/// </summary>
	public float calculatePower (float distance) {
		if (distance < 0.1f) {
			distance = 0.1f;
		}

		float resPower, magnitudeInBlock;
		
		magnitudeInBlock = m_radius - distance;
		if (magnitudeInBlock <= 0) {
			magnitudeInBlock = 0.05f;
		}
		
		resPower = m_power * magnitudeInBlock;
		
		return resPower;
	}

	/// <summary>
	/// Same curve as above, with an explicit radius in place of m_radius.
	/// </summary>
	public float calculatePower (float distance, float radius) {
		if (distance < 0.1f) {
			distance = 0.1f;
		}
		
		float resPower, magnitudeInBlock;
		
		magnitudeInBlock = radius - distance;
		if (magnitudeInBlock <= 0) {
			magnitudeInBlock = 0.05f;
		}
		
		resPower = m_power * magnitudeInBlock;
		
		return resPower;
	}


	public void eventDamageIsNull (DamageController.DamageInfo damageInfo) {
		explode ();
	}

	/// <summary>
	/// Skips the particles and the sound while the impact sound is still playing, so repeated hits
	/// do not stack effects.
	/// </summary>
	public void onImpact () {
		if (!m_sounds [m_soundImpact].audio.isPlaying) {
			m_particleControllerImpact.play (0, transform.position);

			m_sounds [m_soundImpact].play ();
		}
	}
}
