/*
 * Builds a flat quad mesh that covers the whole screen plus a 25-pixel margin on each side, in the
 * parent's local space. Its UVs span the full texture or a user-set rectangle. init creates the
 * mesh and sets the render queue once, then calls build, which clears and refills that same mesh
 * on every call.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

public class GuiQuad : MonoBehaviour
{
	public bool m_isSetUserUV = false;
	public Vector2 m_minUV = Vector2.zero;
	public Vector2 m_maxUV = Vector2.zero;
	//-----------
	private bool m_initialized = false;
	//------------

	public void init()
	{
		if(!m_initialized)
		{
			m_initialized = true;

			MeshFilter meshFilter = GetComponent<MeshFilter>();
			meshFilter.mesh = new Mesh();

			RenderQueueGroups.getInstance().setRenderQueue(this.gameObject, RenderQueueGroups.QueueGroup.RQ_GUI_QUAD, false);
		}

		build();
	}

	public void build()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		meshFilter.mesh.Clear();
		
		List<Vector3> vertexList = new List<Vector3>();
		List<int> triangelList = new List<int>();
		List<Vector2> uvs = new List<Vector2>();
		List<Vector3> normals = new List<Vector3>();

		{
			// Screen corners pushed 25 pixels outward become world points and then points in the
			// parent's space, so both a parent transform and Camera.main must exist.
			Vector3 vec = new Vector3(-25.0f, -25.0f, 0.0f);
		
			Vector3 minCoord = Camera.main.ScreenToWorldPoint(vec);
			
			vec.x = Camera.main.GetScreenWidth() + 25.0f;
			vec.y = Camera.main.GetScreenHeight() + 25.0f;
			Vector3 maxCoord = Camera.main.ScreenToWorldPoint(vec);

			minCoord = transform.parent.InverseTransformPoint(minCoord);
			maxCoord = transform.parent.InverseTransformPoint(maxCoord);

			// Six unshared vertices: top-left, top-right and bottom-left for the first triangle,
			// then bottom-left, top-right and bottom-right for the second.
			vec = new Vector3();
			vec.Set(minCoord.x, maxCoord.y, 0.0f);
			vertexList.Add(vec);
			vec.Set(maxCoord.x, maxCoord.y, 0.0f);
			vertexList.Add(vec);
			vec.Set(minCoord.x, minCoord.y, 0.0f);
			vertexList.Add(vec);
			vec.Set(minCoord.x, minCoord.y, 0.0f);
			vertexList.Add(vec);
			vec.Set(maxCoord.x, maxCoord.y, 0.0f);
			vertexList.Add(vec);
			vec.Set(maxCoord.x, minCoord.y, 0.0f);
			vertexList.Add(vec);
		}
		int index = 0;

		//0
		index = triangelList.Count;
		// Each index equals the list count before the add, so the triangles are simply 0 to 5 in
		// vertex order.
		triangelList.Add(index);
		
		//1
		index = triangelList.Count;
		triangelList.Add(index);
		
		//2
		index = triangelList.Count;
		triangelList.Add(index);
		
		//3
		index = triangelList.Count;
		triangelList.Add(index);
		
		//4
		index = triangelList.Count;
		triangelList.Add(index);
		
		//5
		index = triangelList.Count;
		triangelList.Add(index);
		//--
		Vector2 quad = new Vector2();
		// UVs follow the vertex order; with m_isSetUserUV the corners come from m_minUV and
		// m_maxUV, otherwise from the full 0 to 1 range.
		if(m_isSetUserUV)
		{
			quad.Set(m_minUV.x, m_maxUV.y);
		}
		else
		{
			quad.Set(0, 1);
		}
		uvs.Add(quad);
		
		if(m_isSetUserUV)
		{
			quad.Set(m_maxUV.x, m_maxUV.y);
		}
		else
		{
			quad.Set(1, 1);
		}
		uvs.Add(quad);
		
		if(m_isSetUserUV)
		{
			quad.Set(m_minUV.x, m_minUV.y);
		}
		else
		{
			quad.Set(0, 0);
		}
		uvs.Add(quad);
		
		if(m_isSetUserUV)
		{
			quad.Set(m_minUV.x, m_minUV.y);
		}
		else
		{
			quad.Set(0, 0);
		}
		uvs.Add(quad);
		
		if(m_isSetUserUV)
		{
			quad.Set(m_maxUV.x, m_maxUV.y);
		}
		else
		{
			quad.Set(1, 1);
		}
		uvs.Add(quad);
		
		if(m_isSetUserUV)
		{
			quad.Set(m_maxUV.x, m_minUV.y);
		}
		else
		{
			quad.Set(1, 0);
		}
		uvs.Add(quad);
		
		for(int i = 0; i < vertexList.Count; ++i)
		{
			normals.Add(-Vector3.forward);
		}
		
		meshFilter.mesh.vertices = vertexList.ToArray();
		meshFilter.mesh.triangles = triangelList.ToArray();
		meshFilter.mesh.uv = uvs.ToArray();
		meshFilter.mesh.normals = normals.ToArray();
	}
}
