/*
 * Collects line segments from other code and draws them as editor gizmos each time the editor
 * draws gizmos, until clear empties the lists. The three lists are always added to and cleared
 * together, so index a of each describes one line.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugDrawer : MonoBehaviour {

    /// <summary>
    /// Only the first instance is kept; a later one logs an error and is not registered.
    /// </summary>
    private static DebugDrawer m_Instance;
    private List<Vector3> m_fromList = new List<Vector3>();
    private List<Vector3> m_toList = new List<Vector3>();
    private List<Color> m_colorList = new List<Color>();
    
    public static DebugDrawer getInstance() {
        return m_Instance;
    }
    
    private void initSingleton() {
        if(!m_Instance) { 
            m_Instance = this;
        } else {
            Debug.Log("Error! Create duplicate singleton");
        }
    }
    
    // Use this for initialization
    void Awake () {
        initSingleton();
    }
    
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }
    
    /// <summary>
    /// Lines stay in the lists between draws, so each one is redrawn until clear is called.
    /// </summary>
    public void OnDrawGizmos() {
        for (int a = 0; a < m_fromList.Count; ++a) {
            Gizmos.color = m_colorList[a];
            Gizmos.DrawLine(m_fromList[a], m_toList[a]);
        }
    }
    
    /// <summary>
    /// Lines added without a colour are drawn blue.
    /// </summary>
    public void addLine(Vector3 fromPoint, Vector3 toPoint) {
        m_fromList.Add(fromPoint);
        m_toList.Add(toPoint);
        m_colorList.Add(Color.blue);
    }
    
    public void addLine(Vector3 fromPoint, Vector3 toPoint, Color color) {
        m_fromList.Add(fromPoint);
        m_toList.Add(toPoint);
        m_colorList.Add(color);
    }
    
    public void clear() {
        m_fromList.Clear();
        m_toList.Clear();
        m_colorList.Clear();
    }

 
}
