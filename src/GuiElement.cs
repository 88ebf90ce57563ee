/*
 * Drives one GUI element in a hierarchy. Awake adds optional mesh colliders and records the
 * resting scale. postInit caches sibling components and direct GuiElement children, and init sets
 * layer, render queue and parent and then places the element. removed computes the position from
 * m_position plus the m_move offset. activate shows or hides the element, its renderers, colliders
 * and child elements, and reports the change to GuiListener. Update runs a grow or shrink
 * animation started by startAnimScale, and both animations end at the resting scale m_scrScale.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiElement : MonoBehaviour
{
	public enum ElementType
	{
		NULL,
		BUTTON,
		TEXT_AREA,
		IMAGE
	};

	public enum ScaleState
	{
		UNACTIVE,
		ACTIVE_POSITIVE,
		ACTIVE_NEGATIVE
	};

	public bool m_isLocalPosition = false;

	public Vector3 m_position = Vector3.zero;
	public Vector3 m_scale = Vector3.zero;

	public string m_name;

	[HideInInspector]
	public List<GuiElement> m_children = new List<GuiElement>();

	[HideInInspector]
	public List<MeshCollider> m_collider = new List<MeshCollider>();

	/// <summary>
	/// When set, init moves the element under the GUI core pivot, and onDestroy detaches it again
	/// for elements that persist.
	/// </summary>
	public bool m_autoParentCorePivot;
	public bool m_isChildSetQueue;

	public enum CenterQuad
	{
		LEFT=0,
		MIDDLE=1,
		RIGHT=2,
		BOTTOM=3,
		TOP=4
	};

	public GuiElementType m_elementType;
	public string[] m_childNameCreateCollider = null;
	/// <summary>
	/// A parent's activate and setEnable leave children with this flag alone.
	/// </summary>
	public bool m_disabledAutoEnable = false;
	//------------
	[HideInInspector]
	public bool m_enabled;

	[HideInInspector]
	public Vector3 m_move = Vector3.zero;

	[HideInInspector]
	public ElementType m_type = ElementType.NULL;

	[HideInInspector]
	public bool m_removeEnabled;

	[HideInInspector]
	public Transform m_parent = null;

	//temp
	[HideInInspector]
	public GameObject m_userObject = null;
	[HideInInspector]
	public float m_userFloat = 0.0f;
	[HideInInspector]
	public Vector3 m_userVector = Vector3.zero;
	[HideInInspector]
	public bool m_userBool = false;

	[HideInInspector]
	public Button m_buttonComponent = null;
	[HideInInspector]
	public TextArea m_textAreaComponent = null;

	[HideInInspector]
	public MoveController m_moveController = null;
	[HideInInspector]
	public ScaleController m_scaleController = null;

	[HideInInspector]
	public GuiQuad m_quad = null;

	public float m_pickAlpha = 0.05f;
	//---------
	private ScaleState m_scaleState = ScaleState.UNACTIVE;
	/// <summary>
	/// Resting scale, recorded in Awake after m_scale has been added to (not multiplied into) the
	/// local scale; init and both scale animations restore it.
	/// </summary>
	private Vector3 m_scrScale;
	private Vector3 m_beginScale;
	private float m_speedScale;
	private Vector3 m_marginScale;
	private bool m_initialized = false;

	public bool m_startVisibled = true;
	public bool m_isCreateCollider = true;
	public bool m_isAutoDestroy = true;
	public bool m_isUseQueue = true;
	/// <summary>
	/// Any value of zero or more makes postInit tint the material black at alpha 0.6, and a value
	/// below zero leaves the material unchanged.
	/// </summary>
	public float m_alpha = -1.0f;
	public bool m_isSetPosition = true;
	//--------

	void Awake()
	{
		m_removeEnabled = true;
		m_enabled = true;

		if(m_isAutoDestroy == false)
		{
			DontDestroyOnLoad(gameObject);
		}

		if(renderer && m_isCreateCollider == true)
		{
			MeshCollider collider = this.gameObject.AddComponent<MeshCollider>();
			collider.convex = false;
		}

		//create collider child
		transform.localScale += m_scale;

		// Each direct child whose name is in the list gets layer 8 and its own MeshCollider, which
		// is kept in m_collider so activate can toggle it; the inner loop stops at the first
		// matching name.
		if(m_childNameCreateCollider != null)
		{
			for(int i = 0; i < transform.childCount; ++i)
			{
				for(int j = 0; j < m_childNameCreateCollider.Length; ++j)
				{
					if(transform.GetChild(i).name == m_childNameCreateCollider[j])
					{
						transform.GetChild(i).gameObject.layer = 8;//..for collider

						MeshCollider collider = transform.GetChild(i).gameObject.AddComponent<MeshCollider>();
						m_collider.Add(collider);
						
						collider.convex = false;
						
						break;
					}
				}
			}
		}
		//--------------------

		m_scrScale = transform.localScale;
		m_scaleState = ScaleState.UNACTIVE;
	}
	//-------------------------
	
	//------------------------
	// Update is called once per frame
	void Update()
	{
		// Dividing by timeScale gives real time per frame, so the animation speed does not follow
		// slow motion.
		float deltaTime = Time.deltaTime / Time.timeScale;

		if(m_scaleState != ScaleState.UNACTIVE)
		{
			switch (m_scaleState)
			{
			case ScaleState.ACTIVE_POSITIVE:
				
				// Each frame covers speed * deltaTime of the step toward current scale plus
				// margin. With speed 12 at 60 frames per second and margin 0.65 that is 0.13 per
				// frame, so growing from 0.1 past a resting scale of 1 takes seven frames.
				Vector3 vVector = Vector3.Lerp(transform.localScale, transform.localScale + m_marginScale, m_speedScale * deltaTime);
				
				// Growing ends only when all three axes pass the resting scale, and the scale then
				// snaps to it exactly.
				if((vVector.x > m_scrScale.x) && (vVector.y > m_scrScale.y) && (vVector.z > m_scrScale.z))
				{
					transform.localScale = m_scrScale;
					m_scaleState = ScaleState.UNACTIVE;
				}
				else
				{
					transform.localScale = vVector;
				}
				break;
				
			case ScaleState.ACTIVE_NEGATIVE:
				
				Vector3 nVector = Vector3.Lerp(transform.localScale, transform.localScale - m_marginScale, m_speedScale * deltaTime);
				
				// Shrinking ends when all axes are below m_beginScale; the element is then reset
				// to its resting scale and hidden, so the next show starts from that size.
				if((nVector.x < m_beginScale.x) && (nVector.y < m_beginScale.y) && (nVector.z < m_beginScale.z))
				{
					transform.localScale = m_scrScale;
					m_scaleState = ScaleState.UNACTIVE;
					
					activate(false);
				}
				else
				{
					transform.localScale = nVector;
				}
				break;
			}
		}
	}

	void FixedUpdate()
	{
	}
	//-----------------------

	public void onDestroy()
	{
		// Only for elements kept across scene loads by Awake: it detaches an auto-parented element
		// and makes its GameObject active again.
		if(m_isAutoDestroy == false)
		{
			if(m_autoParentCorePivot)
			{
				transform.parent = null;
			}
			
			gameObject.active = true;
		}
	}

	public void init()
	{	
		// m_initialized is set only in postInit, so this block runs on every init call made before
		// postInit.
		if(!m_initialized)
		{
			gameObject.layer = 8;//for collider
			
			if(renderer != null)
			{
				RenderQueue renderQ = GetComponent<RenderQueue>();

				if(!renderQ && m_isUseQueue)
				{
					RenderQueueGroups.getInstance().setRenderQueue(this.gameObject, RenderQueueGroups.QueueGroup.RQ_GUI_ELEMENT, m_isChildSetQueue);
				}
			}

			AlphaController alphaController = GetComponent<AlphaController>();

			if(alphaController)
			{
				alphaController.init();
			}
		}

		//--------------
		transform.localScale = m_scrScale;
		
		Button button = GetComponent<Button>();
		
		if(button)
		{
			button.init();
		}

		if(m_autoParentCorePivot == true)
		{
			// GuiManager's core pivot must exist when init runs.
			transform.parent = GuiManager.getInstance().m_guiCorePivot.transform;
		}

		m_quad = GetComponent<GuiQuad>();
		
		if(m_quad)
		{
			m_quad.init();
		}

		removed();
	}

	public void removed()
	{
		// Awake sets m_removeEnabled to true; if it is false, or m_isSetPosition is false, the
		// position is left unchanged.
		if(m_removeEnabled == true)
		{
			float screenWidth = Camera.main.GetScreenWidth();
			float screenHeight = Camera.main.GetScreenHeight();

			if(m_isSetPosition)
			{
				Vector3 vec = Vector3.zero;

				if(m_isLocalPosition == false)
				{
					Vector3 scrpos = Vector3.zero;
				
					// Here m_position and m_move are fractions of the screen: (0.5, 0.5) on a 1024
					// by 768 screen is pixel (512, 384), which is then turned into a world point
					// that keeps the current z.
					scrpos.x = screenWidth * (m_position.x + m_move.x);
					scrpos.y = screenHeight * (m_position.y + m_move.y);
				
					vec = Camera.main.ScreenToWorldPoint(scrpos);
					vec.z = transform.position.z;

					transform.position = vec;
				}
				else
				{
					// In local mode the same values are local-space units, with no screen scaling.
					vec = m_position + m_move;
					
					transform.localPosition = vec;
				}
			}
		}
	}

	//ex
	public void move(Vector3 move)
	{
		// Offsets add up across calls, while moveFromStatingPos replaces the offset and
		// setPosition replaces the base.
		m_move += move;

		removed();
	}

	public void setPosition(Vector3 pos)
	{
		m_position = pos;
		
		removed();
	}

	public void activate(bool _enabled, bool isUseActive = true, bool isChildren = true)
	{
		enabled = _enabled;

		Utils.getInstance().setChildRenderer(this.gameObject, _enabled);

		if(renderer)
		{
			renderer.enabled = _enabled;

			// gameObject.active is switched only when the element has a renderer and isUseActive
			// is true.
			if(isUseActive)
			{
				gameObject.active = _enabled;
			}

			if(collider)
			{
				collider.enabled = _enabled;
			}
		}

		if(isChildren == true)
		{
			// Children with a renderer are handled through their own activate, called with default
			// arguments; children without a renderer only get their collider toggled.
			foreach(GuiElement el in m_children)
			{
				if(!el.m_disabledAutoEnable)
				{
					if(el.renderer)
					{
						el.renderer.enabled = _enabled;
						el.activate(_enabled);

						if(isUseActive)
						{
							el.gameObject.active = _enabled;
						}
					}

					if(el.collider)
					{
						el.collider.enabled = _enabled;
					}
				}
			}
		}

		foreach(MeshCollider colider in m_collider)
		{
			colider.collider.enabled = _enabled;
		}
		//---
		if(_enabled == true)
		{
			Button button = GetComponent<Button>();

			if(button != null)
			{
				button.updateSing();
			}
			//---------------
			
			GuiListener.getInstance().onGuiElementShow(this);
		}
		else
		{
			GuiListener.getInstance().onGuiElementHide(this);
		}
	}

	//---animation scale
	public void startAnimScale(bool isPositive = true, float speed = 12.0f, float beginScale = 0.1f, float margin = 0.65f)
	{
		// Calls made while an animation is running are ignored.
		if(m_scaleState == ScaleState.UNACTIVE)
		{
			m_speedScale = speed;
			m_marginScale.Set(margin, margin, margin);
			
			if(isPositive)
			{
				// Growing first activates the element and jumps to beginScale, while shrinking
				// starts from the resting scale.
				activate(true);
				
				m_beginScale.Set(beginScale, beginScale, beginScale);
				transform.localScale = m_beginScale;

				m_scaleState = ScaleState.ACTIVE_POSITIVE;
			}
			else
			{
				m_beginScale.Set(beginScale, beginScale, beginScale);
				transform.localScale = m_scrScale;

				m_scaleState = ScaleState.ACTIVE_NEGATIVE;
			}

		}
	}

	//--------buffer for optimization
	public void postInit()
	{
		m_buttonComponent = GetComponent<Button>();
		m_textAreaComponent = GetComponent<TextArea>();

		// When both components are present, TextArea decides m_type over Button.
		if(m_textAreaComponent)
		{
			m_type = ElementType.TEXT_AREA;
			m_textAreaComponent.init();

			m_textAreaComponent.m_guiElement = this;
		}
		else if(m_buttonComponent)
		{
			m_type = ElementType.BUTTON;
		}
		else 
		{
			m_type = ElementType.NULL;
		}

		// Only direct children with a GuiElement are recorded; getChild, setEnable and activate
		// walk this list.
		for(int i = 0; i < transform.childCount; ++i)
		{
			GuiElement guiEl = transform.GetChild(i).GetComponent<GuiElement>();

			if(guiEl)
			{
				m_children.Add(guiEl);
			}
		}

		if(m_alpha >= 0.0f)
		{
			Color color = renderer.material.color;
			
			color.r = 0.0f;
			color.g = 0.0f;
			color.b = 0.0f;
			color.a = 0.6f;

			renderer.material.color = color;
		}
		//---------------

		if(m_initialized == false)
		{
			// Only the first postInit call hides an element that is set to start invisible.
			m_initialized = true;

			if(m_startVisibled == false)
			{
				activate(false);
			}
		}

		m_moveController = GetComponent<MoveController>();

		if(m_moveController)
		{
			// The move controller takes the current local position as its source position.
			m_moveController.m_srcPosition = transform.localPosition;
		}

		m_scaleController = GetComponent<ScaleController>();
	}
	
	public void moveFromStatingPos(Vector3 move)
	{
		m_move = move;
		
		removed();
	}
	
	public ScaleState getScaleState()
	{
		return m_scaleState;
	}

	public void setEnable(bool _enabled)
	{
		// Only the flags change, and only one level deep; nothing is shown or hidden.
		m_enabled = _enabled;

		foreach(GuiElement child in m_children)
		{
			if(!child.m_disabledAutoEnable)
			{
				child.m_enabled = _enabled;
			}
		}
	}

	//find child
	public GuiElement getChild(string name)
	{
		foreach(GuiElement el in m_children)
		{
			// Returns the first direct child whose m_name matches, or null if none does.
			if(el.m_name == name)
			{
				return el;
			}
		}
		
		return null;
	}
}
