using UnityEngine;

/// <summary>
/// Draw order of GUI and overlay objects by group: each group draws above the groups listed
/// before it, from queue 3000 in steps of 100.
/// </summary>
public class RenderQueueGroups
{
	public enum QueueGroup
	{
		RQ_GUI_QUAD,
		RQ_GUI_ELEMENT,
		RQ_GUI_TEXTAREA,
		BOMB_BUTTON,
		RQ_WAR_ANIMATION,
		GAME_GUI_OVER
	}

	private static RenderQueueGroups m_instance;
	public static RenderQueueGroups getInstance()
	{
		if(m_instance == null)
		{
			m_instance = new RenderQueueGroups();
		}
		return m_instance;
	}

	public void setRenderQueue(GameObject target, QueueGroup group, bool isChildren)
	{
		if(target.renderer)
		{
			target.renderer.material.renderQueue = 3000 + 100 * (int)group;
		}

		if(isChildren)
		{
			for(int i = 0; i < target.transform.childCount; ++i)
			{
				setRenderQueue(target.transform.GetChild(i).gameObject, group, true);
			}
		}
	}
}
