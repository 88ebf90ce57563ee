/*
 * Groups scene objects into layers by tag and moves or grows each layer by its own per-layer
 * factors. Layer i holds the objects tagged m_backgroundTags[i], and the same index i selects that
 * layer's entries in m_backgroundDeltaSpeed, m_backgroundDeltaSize and m_backgroundMove, so those
 * arrays must be at least as long as the tag array. Awake clears the shared layer table and Start
 * fills it. move and scale only affect objects collected by Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundLayerManager : MonoBehaviour 
{	
	public string[] m_backgroundTags;
	public Vector3[] m_backgroundDeltaSpeed;
	public Vector3[] m_backgroundDeltaSize;
	public Vector3[] m_backgroundMove;
	/// <summary>
	/// Static, so it is shared by every instance. It is cleared in Awake so that Start's Add calls
	/// for keys 0..n-1 do not throw on keys left over from an earlier instance.
	/// </summary>
	private static Dictionary<int, List<GameObject>> m_backgrounds = new Dictionary<int, List<GameObject>>();
	CameraController m_cameraController;
	private static BackgroundLayerManager m_Instance;
	
	public static BackgroundLayerManager getInstance()
	{
		return m_Instance;
	}
	
	/// <summary>
	/// The first instance is kept; any later one only logs and does not replace it.
	/// </summary>
	private void initSingleton()
	{
		if( !m_Instance )
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		initSingleton();
		
		m_backgrounds.Clear();
	}
	
	void Start() 
	{	
		for( int i = 0; i < m_backgroundTags.Length; ++i )
		{
			List<GameObject> layer = new List<GameObject>();
			// find object by tag
			GameObject[] objects = GameObject.FindGameObjectsWithTag( m_backgroundTags[ i ] );
			
			foreach (GameObject element in objects) 
			{
				// add list
				layer.Add( element );	
			}
			// push to collection
			m_backgrounds.Add( i, layer );
		}
		
		
		// One-time offset per layer at start; destroyed or missing objects are skipped by Unity's
		// bool conversion.
		foreach( KeyValuePair<int,List<GameObject>> back in m_backgrounds ) 
		{
			for( int i = 0; i < back.Value.Count; ++i )
				if( back.Value[ i ] )
					back.Value[ i ].transform.position += m_backgroundMove[ back.Key ];
		}
		
		
		m_cameraController = CameraController.getInstance();
	}
	
	public void move( Vector3 move )
	{
		foreach( KeyValuePair<int,List<GameObject>> back in m_backgrounds ) 
		{
			for( int i = 0; i < back.Value.Count; ++i )
				if( back.Value[ i ] )
				{
					// Only x and y are scaled per layer; z passes through unchanged. Example: move
					// (2,1,3) with delta speed (0.5,0.25,0) gives (1,0.25,3).
					Vector3 move_ = move;		
					move_.x *= m_backgroundDeltaSpeed[ back.Key ].x;
					move_.y *= m_backgroundDeltaSpeed[ back.Key ].y;
					
					back.Value[ i ].transform.position += move_;
				}
		}
	}
	
	public void scale( float scale )
	{
		foreach( KeyValuePair<int,List<GameObject>> back in m_backgrounds ) 
		{
			// Layers whose size delta is zero are not touched at all, position included.
			if( m_backgroundDeltaSize[ back.Key ] != Vector3.zero )
			for( int i = 0; i < back.Value.Count; ++i )
			{
								
				// The size change is added to localScale, not multiplied. Scale 0.1 with size
				// delta (1,2,0) adds (0.1,0.2,0).
				Vector3 scale_ = new Vector3( scale * m_backgroundDeltaSize[ back.Key ].x, scale * m_backgroundDeltaSize[ back.Key ].y, scale * m_backgroundDeltaSize[ back.Key ].z );										
				back.Value[i].gameObject.transform.localScale += scale_;	
				
				// fix pos if need
				Vector3 tmpPos = back.Value[i].gameObject.transform.position;
				// Each call also lowers the object by half of scale, whatever the layer's size
				// delta. For example, scale 0.1 drops y by 0.05.
				tmpPos.y -= scale * 0.5f;
				back.Value[i].gameObject.transform.position = tmpPos;
			}
		}
	}
}
