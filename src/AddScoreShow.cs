/*
 * Singleton that animates rising score popups. create and addElement register a GuiElement, start
 * its scale controller and enable this component. Update then lifts each element every frame at
 * its own eased speed plus a boost that grows as the camera zooms out. Each element's m_userBool
 * selects movement through localPosition or through a world position kept in m_userVector. When an
 * element's ScaleController reports END, it is removed and destroyed through GuiManager, and the
 * component disables itself once the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddScoreShow : MonoBehaviour 
{
	private List<GuiElement> m_addScoreElements;

	private CameraController m_cameraController;

	//singleton
	private static AddScoreShow m_Instance;
	
	public static AddScoreShow getInstance()
	{
		return m_Instance;
	}

	void initSingleton()
	{
		if(m_Instance == null)
		{
			m_Instance = this;
		} else {
			Debug.Log("Error! Create duplicate singleton");
		}
	}

	void Awake()
	{
		initSingleton();

		// Stays disabled until an element is added, so Update runs only while popups exist.
		enabled = false;

		m_addScoreElements = new List<GuiElement>();
	}

	void Start()
	{
		m_cameraController = CameraController.getInstance();
	}

	void Update()
	{
		// Zooming out past the minimum speeds the rise: orthographic size 20 with minimum 10 adds
		// (20 - 10) * .85 = 8.5 units per second.
		float addSpeed = (m_cameraController.camera.orthographicSize - CameraController.m_minSize)*.85f;
	
		for(int i = 0; i < m_addScoreElements.Count; i++)
		{
			GuiElement element = m_addScoreElements[i];

			if(element.m_userBool)
			{
				Vector3 currentPosition = element.transform.localPosition;
				currentPosition.y += Time.deltaTime * (element.m_userFloat + addSpeed);
				element.transform.localPosition = currentPosition;

				// Moves the speed .25% of the way toward .25 each frame, so popups slow down
				// gradually.
				element.m_userFloat = Mathf.Lerp(element.m_userFloat, .25f, .0025f);
			}
			else
			{
				// World-mode popups are rebuilt from m_userVector each frame, so any other change
				// to their transform.position is overwritten.
				Vector3 currentPosition = element.m_userVector;
				element.transform.position = element.m_userVector;
				currentPosition.y += Time.deltaTime * (element.m_userFloat + addSpeed);
				element.m_userVector = currentPosition;
				element.transform.position = currentPosition;
			
				element.m_userFloat = Mathf.Lerp(element.m_userFloat, .25f, .0025f);
			}

			if(element.m_scaleController.getState() == ScaleController.State.END)
			{
				m_addScoreElements.Remove(element);
				GuiManager.getInstance().destroyElement(element);

				// Steps back so the element that moved into this slot after Remove is not skipped.
				i--;

				if(m_addScoreElements.Count == 0)
				{
					enabled = false;
				}
			}
		}
	}

	public void create(AddScore obj, Vector3 move, bool isLocalMove = false)
	{
		obj.create(move);
		GuiElement guiElement = obj.getElement();
		guiElement.m_userBool = isLocalMove;
		guiElement.m_userFloat = obj.m_startSpeedY;
		guiElement.m_scaleController.enableScale();

		// Only world-mode popups need a stored start position; local ones move through
		// localPosition.
		if(!guiElement.m_userBool)
		{
			guiElement.m_userVector = guiElement.transform.position;
		}

		m_addScoreElements.Add(guiElement);

		enabled = true;
	}

	public void addElement(GuiElement element, float startSpeed)
	{
		element.m_userFloat = startSpeed;
		element.m_scaleController.enableScale();
		m_addScoreElements.Add(element);
		
		// m_userBool is left as it is, so the element moves in whichever mode it already selects.
		element.m_userVector = element.transform.position;
		enabled = true;
	}

	public bool isAddScoreShow()
	{
		if(m_addScoreElements.Count > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
