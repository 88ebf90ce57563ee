/*
 * Shows a count of points on a button through its child objects, lighting children 0 through
 * m_currentChild and hiding the rest. The controller sets the index, then moves it one step at a
 * time with increment or decrement. getCurrentPoint reports the index plus one, so an index of -1
 * means zero points.
 */
using UnityEngine;

public class BombButton : MonoBehaviour {

    public Vector3 m_startLocalPosition;
    public int m_numPoint;
    public BombType m_bombType;

    [HideInInspector]
    public bool m_isEmpty;
    [HideInInspector]
    public GuiElement m_guiElement;

    private int m_currentChild;
    
    void Awake() {
        m_isEmpty = false;   
        m_guiElement = (GuiElement)GetComponent(typeof(GuiElement));
        m_guiElement.m_removeEnabled = false;
        m_guiElement.transform.localPosition = m_startLocalPosition;
    }

    public void init () {
     
    }

    /// <summary>
    /// An index of -1 hides every child; with four children, setCurrentPoint(2) lights children 0
    /// to 2.
    /// </summary>
    public void setCurrentPoint(int index) {
        m_currentChild = index;
        updateRendererPoint();
    }

    /// <summary>
    /// Moves the index up one and lights that child; past the last child it steps back, so with 3
    /// children an index of 2 stays 2.
    /// </summary>
    public void increment(int count) {
        if(m_currentChild <= transform.childCount) {
            m_currentChild++;
            if(m_currentChild < transform.childCount) {
                transform.GetChild(m_currentChild).renderer.enabled = true;
            } else {
                m_currentChild--;
            }
        }
    }

    public void decrement(int count) {
        if(m_currentChild >= 0 && count < transform.childCount) { 
            transform.GetChild(m_currentChild).renderer.enabled = false;
            m_currentChild--;
        } else {
            m_isEmpty = false;
        }
    }
    
    public int getCurrentPoint() {
        return m_currentChild + 1;
    }

    /// <summary>
    /// Repaints the whole state from the index alone: child a is shown only while a &lt;=
    /// m_currentChild.
    /// </summary>
    public void updateRendererPoint() {
        int count = transform.childCount;
        for (int a = 0; a < count; ++a) {
            if(a <= m_currentChild) {
                transform.GetChild(a).renderer.enabled = true;
            } else {
                transform.GetChild(a).renderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Moves the index without touching renderers; the controller calls this for a hidden button
    /// and repaints with updateRendererPoint once it is shown.
    /// </summary>
    public void incrementWithoutRender(int count) {
        if(m_currentChild < transform.childCount) {
            m_currentChild++;
        }
    }

}
