using UnityEngine;

/// <summary>
/// Gives one object its own render queue in place of the group-based one of RenderQueueGroups.
/// </summary>
public class RenderQueue : MonoBehaviour
{
	public int m_queue = 3000;

	void Start()
	{
		setQueue();
	}

	public void setQueue()
	{
		if(renderer)
		{
			renderer.material.renderQueue = m_queue;
		}
	}
}
