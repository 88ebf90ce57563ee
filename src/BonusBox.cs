/*
 * A breakable box that, once fractured, releases a bomb icon that flies across the GUI to the
 * matching bomb menu button, where it is credited through BlockListener. Awake creates the hidden
 * icon from m_prefabBomb. init must run before any fracture, since it installs the fracture
 * callback and the GuiManager and parents the icon. The fracture callback only raises a flag;
 * Update calls finishFracture once the mass controller reports the mass back near its start, which
 * hides the box and starts MOVE_TO_BUTTON. After the icon arrives, WAIT_DESTROY waits for
 * particles before the box leaves BlockManager's list and is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class BonusBox : MonoBehaviour {

	public enum StateAnim {
		UNACTIVE,
		MOVE_TO_BUTTON,
		WAIT_DESTROY,
		DESTROYED,
	};

	public BombType m_bombType;

	public GameObject m_prefabBomb;
	[HideInInspector]
	public GuiElement m_guiElement;
	private GuiManager m_guiManager;
	private ButtonLMenu m_menu;

	private StateAnim m_stateAnim;
	private float m_moveDeltaToButton;
	public float m_beginScale, m_finishScale;
	private Vector3 m_scaleSpeed;
	public float m_rotate;

	private float m_sin;
	private float m_sinMagnitude;
	private float m_sinIncrement;

	public float m_moveSpeedToButton;

	private ParticleSystemController m_particleController;

	private bool m_fracture;

	private DynamicMassController m_dynMassController;
	private float m_marginMass;
	public string m_soundImpactName;
	public string m_soundFractureName;

	private SoundSource m_soundFracture;
	private SoundSource m_soundImpact;

	private void Awake () {
		// The icon is a separate object and stays inactive and invisible until finishFracture
		// shows it.
		GameObject go = (GameObject)Instantiate (m_prefabBomb);
		m_guiElement = go.AddComponent <GuiElement> ();
		m_guiElement.m_isCreateCollider = false;

		m_guiElement.renderer.enabled = false;
		m_guiElement.gameObject.active = false;

		m_guiElement.transform.localScale = new Vector3 (m_beginScale, m_beginScale, m_beginScale);
		m_fracture = false;

		m_dynMassController = GetComponent <DynamicMassController> ();
		// Tolerance passed to isReturnedToStart: 35 percent of m_multiplyMass times the body mass,
		// so a multiplier of 2 with a mass of 10 gives 7.
		m_marginMass = m_dynMassController.m_multiplyMass * 0.35f * rigidbody.mass;

		SoundSource[] sounds = GetComponents <SoundSource> ();
		foreach (SoundSource sound in sounds) {
			if (sound.m_name == m_soundFractureName) {
				m_soundFracture = sound;
			}
			else if (sound.m_name == m_soundImpactName) {
				m_soundImpact = sound;
			}
		}

		GetComponent <DamageController> ().notifyImpact = onImpact;
	}

	private void Update () {
		// WAIT_DESTROY has to be let through on its own, because the icon object is already
		// inactive by then.
		if (m_guiElement.gameObject.active || m_stateAnim == StateAnim.WAIT_DESTROY) {
			switch (m_stateAnim) {
				case StateAnim.MOVE_TO_BUTTON:
					// Zoom factor: the orthographic size minus the minimum, times 0.024. A size of
					// 15 with a minimum of 5 gives 0.24, which raises both how fast the step grows
					// and its cap.
					float coeff = (CameraController.getInstance ().camera.orthographicSize - CameraController.m_minSize) * 0.024f;
					// Grows by 1.5 per second from the scale set in Awake until it reaches
					// m_finishScale.
					if (m_guiElement.transform.localScale.x < m_finishScale) {
						m_guiElement.transform.localScale += m_scaleSpeed * Time.deltaTime;
					}

					Vector3 vector = Vector3.zero;
					MenuButton button = m_menu.getButton (Convert.convert (m_bombType));

					// When no visible button exists for this bomb type, the icon heads for a point
					// 2.5 units right of the menu's over position.
					if (button != null && button.getState () != MenuButton.State.REMOVE_HIDE) {
						vector = button.m_button.transform.position;
						vector.z = m_guiElement.transform.position.z;
					}
					else {
						vector = m_menu.getOverPosition (true);
						vector.z = m_guiElement.transform.position.z;
						vector.x += 2.5f;
					}

					Vector3 deltaPosition = (vector - m_guiElement.transform.position);
					deltaPosition.Normalize ();
					deltaPosition *= m_moveDeltaToButton;

					// The step length starts at 0.1 and grows by 0.5 plus the zoom factor per
					// second, up to 2 plus that factor; at a factor of 0.24 the cap is 2.24.
					float maxMoveDelta = 2 + coeff;
					if (m_moveDeltaToButton < maxMoveDelta) {
						m_moveDeltaToButton += (0.5f + coeff) * Time.deltaTime;

					}
					else {
						m_moveDeltaToButton = maxMoveDelta;
					}

					float reverseScale = m_guiManager.m_guiCorePivot.transform.localScale.x;
					// Adds a sine wobble on y, using the random magnitude and rate chosen in
					// finishFracture; the z offset below nudges the icon toward lower z each
					// frame.
					deltaPosition.y -= Mathf.Sin (m_sin) * m_sinMagnitude;

					m_sin += m_sinIncrement * Time.deltaTime;

					float moveSpeed = m_moveSpeedToButton * reverseScale;
					deltaPosition.z -= 0.01f;

					// Lerping by moveSpeed times deltaTime covers only that fraction of the step,
					// and moveSpeed is scaled by the GUI pivot's x scale.
					m_guiElement.transform.position = Vector3.Lerp (
						m_guiElement.transform.position,
						m_guiElement.transform.position + deltaPosition,
						moveSpeed * Time.deltaTime
					);

					Vector3 position = m_guiElement.transform.position;
					float margin = 1.4f;
					// Arrival means being inside a 1.4 unit square around the target on x and y;
					// the bomb is credited once, then the icon is hidden.
					if (position.x > vector.x - margin && position.x < vector.x + margin &&
					    position.y > vector.y - margin && position.y < vector.y + margin) {

						BlockListener.getInstance ().onBonusBoxAddBomb (this);
						BlockListener.getInstance ().onUnactiveBonusBox (this);
						m_guiElement.gameObject.active = false;

						m_stateAnim = StateAnim.WAIT_DESTROY;
					}

					break;

				case StateAnim.WAIT_DESTROY:
					// Waits for any fracture particles to finish; a box without a particle
					// controller is removed at once.
					if (!m_particleController || !m_particleController.m_isPlaying) {
						BlockManager.getInstance ().m_bonusBoxes.Remove (this);
						m_stateAnim = StateAnim.DESTROYED;
						Destroy (gameObject);
					}

					break;
			}
		}

		if (m_fracture) {
			// The renderer check keeps finishFracture from running again after it has hidden the
			// box.
			if (renderer.enabled &&
			    m_dynMassController.isReturnedToStart (m_marginMass)) {
				finishFracture ();
			}
		}
		else {
			//Удаляем при выходе за границы стены
			if (!rigidbody.IsSleeping ()) {
				// Only moving bodies are checked. A box that falls here is hidden, frozen and
				// reported inactive without granting its bomb.
				if (transform.position.y < BlockManager.getInstance ().getDeactivationBodyPos ()) {
					renderer.enabled = false;
					collider.enabled = false;
					enabled = false;
					rigidbody.isKinematic = true;

					BlockListener.getInstance ().onUnactiveBonusBox (this);
				}
			}
		}
	}


	public void init () {
		m_stateAnim = StateAnim.UNACTIVE;

		m_scaleSpeed.Set (1.5f, 1.5f, 1.5f);
		m_guiManager = GuiManager.getInstance ();

		Utils.getInstance ().setChildRenderer (m_guiElement.gameObject, false);
		RenderQueueGroups.getInstance ().setRenderQueue (m_guiElement.gameObject, RenderQueueGroups.QueueGroup.GAME_GUI_OVER, false);

		GetComponent <DamageController> ().notifyFracture = fracture;
		m_particleController = gameObject.GetComponent <ParticleSystemController> ();

		GameObject parentBomb = m_guiManager.getParentObject ("but_boom");
		m_guiElement.transform.parent = parentBomb.transform;
		m_guiElement.transform.localPosition = Vector3.zero;

		// A nonzero m_rotate turns the icon by that many degrees about world up.
		if (m_rotate != 0) {
			m_guiElement.transform.rotation *= Quaternion.AngleAxis(m_rotate, Vector3.up);
		}
	}

	/// <summary>
	/// Only a box whose collider is still enabled can start fracturing, and the flag is set only
	/// once.
	/// </summary>
	public void fracture (DamageController.DamageInfo damageInfo) {
		if (!m_fracture) {
			if (collider.enabled) {
				m_fracture = true;
			}
		}
	}

	public StateAnim getStateAnim () {
		return m_stateAnim;
	}

	public void finishFracture () {
		if (m_soundFracture) {
			m_soundFracture.play ();
		}

		// Re-enables the component so that Update drives the flight even if the component had been
		// disabled.
		enabled = true;
		collider.enabled = false;
		renderer.enabled = false;
		rigidbody.isKinematic = true;


		ParticleSystemController particleController = GetComponent <ParticleSystemController> ();
		if (particleController) {
			particleController.play (0, transform.position);
		}
		
		m_guiElement.gameObject.active = true;
		m_guiElement.renderer.enabled = true;
		
		//Устанавливаем позицию панели
		Vector3 position = transform.position;
		// The icon takes the box's x and y but keeps its own GUI depth.
		position.z = m_guiElement.transform.position.z;
		m_guiElement.transform.position = position;
		m_menu = BombButtonController.getInstance ().getMenu ();

		
		m_stateAnim = StateAnim.MOVE_TO_BUTTON;
		
		//Задаем анимацию
		m_moveDeltaToButton = 0.1f;

		m_sinMagnitude = UnityEngine.Random.Range(0.45f, 0.55f);
		m_sinIncrement = UnityEngine.Random.Range (2.4f, 2.9f);
	}

	/// <summary>
	/// Plays only when an impact sound was found and it is not already playing.
	/// </summary>
	public void onImpact () {
		if (m_soundImpact &&
		    !m_soundImpact.audio.isPlaying) {
			m_soundImpact.play ();
		}
	}
}
