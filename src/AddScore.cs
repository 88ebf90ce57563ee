/*
 * Spawns a score popup from the prefab, optionally under the GUI core pivot, credits m_addScore to
 * ScoreSystem, registers the popup with GuiManager and places it at its m_position plus move in
 * this object's local space.
 */
using UnityEngine;

public class AddScore : MonoBehaviour 
{
	public GameObject m_prefabWillCreate;		//must have GuiElement

	public int m_addScore;	

	public float m_startSpeedY = 5;

	public bool m_isCameraParent;

	private GuiElement m_guiElement;

	public void create(Vector3 move)
	{
		GameObject obj = (GameObject)Instantiate(m_prefabWillCreate);
		if(m_isCameraParent)
		{
			obj.transform.parent = GuiManager.getInstance().m_guiCorePivot.transform;
		}

		// Overwritten on each create, so getElement returns only the newest popup.
		m_guiElement = obj.GetComponent<GuiElement>();

		ScoreSystem.getInstance().addScore(m_addScore, 0);

		GuiManager.getInstance().addElement(m_guiElement, false);
		m_guiElement.transform.position = transform.TransformPoint(m_guiElement.m_position + move);
	}

	public GuiElement getElement()
	{
		return m_guiElement;
	}
}
