/*
 * Lays out a vertical column of menu buttons and animates them as they are shown, hidden and
 * chosen. m_buttons holds every MenuButton that initButton registered, while m_activeButtons holds
 * the ones in the column, in order of position. Choosing a button checks it, unchecks the previous
 * one and spreads the others away from it. Hiding slides a button out to x 5; once Update sees it
 * reach HIDE, the rest move half an offset each to close the gap. Showing brings a hidden button
 * in at the top of the column, and callers wait on isRemoveComplete so these moves don't overlap.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonLMenu : MonoBehaviour {
    
    public string m_name;
    public float m_buttonOffset;
    public ButtonMenuType m_type;

    [HideInInspector]
    public bool m_enabled;
    [HideInInspector]
    public List<MenuButton> m_buttons = new List<MenuButton>();
    [HideInInspector]
    public List<MenuButton> m_activeButtons = new List<MenuButton>();
    [HideInInspector]
    public GuiElement m_guiElement;

    public float m_showButtonSpeed = 18.0f;
    public float m_showButtonLimit = 0.5f;
    
    public float m_hideButtonSpeed = 14.0f;
    public float m_hideButtonLimit = 0.5f;

    private MenuButton m_currentButton;
    private int m_currentIndex;
    /// <summary>
    /// Gap, set to 0.25 in init, by which neighbours move away from the current button and new
    /// buttons overshoot when shown.
    /// </summary>
    private float m_moveButton;
    private bool m_isRemoveToHideButton;
    private GuiListener m_guiListener;
    /// <summary>
    /// Running y offset for the next visible button placed by initButton; it grows by
    /// m_buttonOffset each time.
    /// </summary>
    private Vector3 m_initMoveButton;
    /// <summary>
    /// Shift that centres the starting column: init(4) with offset 1 gives 1 * 2 - 0.5 = 1.5, so
    /// buttons stacked at 0, 1, 2 and 3 end at -1.5 to 1.5.
    /// </summary>
    private float m_initReposButton;
    
    void Update() 
    {
        float deltaTime = Time.deltaTime / Time.timeScale;
        for (int a = 0; a < m_activeButtons.Count; ++a) {
            MenuButton menuButton = m_activeButtons[a];
            menuButton.update(deltaTime);
            
            // A button that has finished hiding is taken out only while the current button isn't
            // held down, so the layout doesn't move under the player's finger.
            if(menuButton.m_state == MenuButton.State.HIDE && (m_currentButton == null || m_currentButton.m_button.getState() != Button.State.DOWN)) {
                menuButton.hide();
                // The layout is recomputed around the hidden button's index before it leaves the
                // list, while the indexes still match.
                calculatePositionButtons(a);
                m_activeButtons.Remove(menuButton);
            }
        }
    }

    public void init (int countButton) {
        m_enabled = true;
        m_moveButton = 0.25f;
        m_guiListener = GuiListener.getInstance();
        m_initMoveButton = Vector3.zero;
        m_initReposButton = m_buttonOffset * (countButton * 0.5f) - m_buttonOffset * 0.5f;
        m_guiElement = (GuiElement)GetComponent(typeof(GuiElement));
    }

    public void initButton(ButtonType type, bool hide) {
        MenuButton menuButton = null;
        GameObject goButton = null;
        Button tempButton = null;
        int childCount = transform.childCount;
        // Searches the children for the Button of the requested type.
        for (int a = 0; a < childCount; ++a) {
            goButton = transform.GetChild(a).gameObject;
            tempButton = (Button)goButton.GetComponent(typeof(Button));
            if(tempButton && tempButton.m_type == type) {
                break;
            }
        }
        
        if(tempButton) {
            tempButton.m_enabledPressEvent = false;
            menuButton = new MenuButton(tempButton);
            m_buttons.Add(menuButton);
            Vector3 initReposButton = Vector3.zero;
            initReposButton.y = m_initReposButton;
            if(hide) {
                menuButton.hide();   
            } else {
                // A visible button is raised by the running offset, lowered by m_initReposButton,
                // and its final place is stored as its rest position m_srcPosition.
                tempButton.transform.localPosition += m_initMoveButton;
                menuButton.m_srcPosition = tempButton.transform.localPosition;
                m_initMoveButton.y += m_buttonOffset;
                menuButton.show();
                m_activeButtons.Add(menuButton);
                menuButton.m_button.transform.localPosition -= initReposButton;
                menuButton.m_srcPosition = menuButton.m_button.transform.localPosition;
                menuButton.show();
                menuButton.m_state = MenuButton.State.ACTIVE;   
            }
        }
    }

    public void onButtonDown(ButtonType type) {
        if(containsButton(type)) {
            setCurrentButton(type, true);   
        }
    }

    public void onButtonUp(ButtonType type) {

    }
    
    public void setCurrentButton(ButtonType type, bool isEnableRemove = true) {
        int a = 0;
        foreach(MenuButton menuButton in m_activeButtons) {
            // Only buttons that are not hidden or hiding can become current. Choosing the current
            // button again changes nothing, but still notifies the listener.
            if(menuButton.m_state != MenuButton.State.HIDE && menuButton.m_state != MenuButton.State.REMOVE_HIDE && menuButton.m_button.m_type == type) {
                if(m_currentButton == null) {
                    m_currentButton = menuButton;
                    m_currentButton.m_button.setCheckable(true);
                    // The index counts positions in m_activeButtons, including hidden entries.
                    m_currentIndex = a;
                    if(isEnableRemove) {
                        removeButton(a);
                    }
                } else {
                    if(m_currentButton.m_button.m_type != type) {
                        m_currentButton.m_button.setCheckable(false);
                        m_currentButton = menuButton;
                        m_currentButton.m_button.setCheckable(true);
                        m_currentIndex = a;
                        if(isEnableRemove) {
                            removeButton(a);
                        }
                    }
                }
                m_guiListener.onLMenuCurrentButton(this, m_currentButton);
                break;
            }
            ++a;
        }
    }
    
    public bool containsButton(ButtonType type) {
        foreach(MenuButton menuButton in m_activeButtons) {
            if(menuButton.m_button.m_type == type) {
                return true;
            }
        }
        return false;
    }

    public MenuButton getButton(ButtonType type) {
        foreach(MenuButton menuButton in m_activeButtons) {
            if(menuButton.m_button.m_type == type) {
                return menuButton;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends every visible button toward its rest position shifted by m_moveButton away from the
    /// chosen index: with index 2, buttons 0 and 1 go down 0.25, buttons from 3 on go up 0.25, and
    /// button 2 returns to rest.
    /// </summary>
    public void removeButton(int index) {
        for (int a = 0; a < m_activeButtons.Count; ++a) {
            MenuButton menuButton = m_activeButtons[a];
            if(menuButton.getState() != MenuButton.State.HIDE && menuButton.getState() != MenuButton.State.REMOVE_HIDE) {
                Vector3 localPosMoveButton = menuButton.m_srcPosition;
                if(a != index) {
                    if (a < index) {
                        localPosMoveButton.y -= m_moveButton;
                    } else {
                        localPosMoveButton.y += m_moveButton;
                    }
                }
                menuButton.enableRemove(localPosMoveButton, 1, 14.0f, 0.25f);
            }
        }
    }

    public void hideButton(ButtonType type) {
        int index = 0;
        foreach(MenuButton menuButton in m_activeButtons) {
            if(menuButton.m_state != MenuButton.State.HIDE && menuButton.m_state != MenuButton.State.REMOVE_HIDE && menuButton.m_button.m_type == type) {
                menuButton.m_button.setCheckable(false);
                Vector3 finalPositionOrig = menuButton.m_srcPosition;
                // Slides out sideways to local x 5 at its rest height.
                finalPositionOrig.x = 5.0f;
                    
                menuButton.enableRemoveToHide(finalPositionOrig, 0, m_hideButtonSpeed, 8.0f);
                // When the hiding button was current, a new current button is searched for from
                // that index, upward first and then downward.
                if(m_currentButton == menuButton) {
                    setNextCurrentButton(index, m_activeButtons.Count - 1);
                }
                break;
            }
            ++index;
        }
    }
    
    public void calculatePositionButtons(int indexHide) { 
        int a = 0;
        foreach(MenuButton menuButton in m_activeButtons) {
            if(menuButton.m_state != MenuButton.State.HIDE && menuButton.m_state != MenuButton.State.REMOVE_HIDE) {
                Vector3 finalPositionOrig = menuButton.m_button.transform.localPosition;   
                    
                // Buttons below the removed index move up half an offset and the rest move down
                // half, which closes the gap and keeps the column centred.
                if(a < indexHide) {
                    menuButton.m_srcPosition.y += m_buttonOffset * 0.5f; 
                    finalPositionOrig = menuButton.m_srcPosition;
                    finalPositionOrig.y = menuButton.m_button.transform.localPosition.y + m_buttonOffset * 0.5f;
                } else {
                    menuButton.m_srcPosition.y -= m_buttonOffset * 0.5f; 
                    finalPositionOrig = menuButton.m_srcPosition;
                    finalPositionOrig.y = menuButton.m_button.transform.localPosition.y - m_buttonOffset * 0.5f;
                }

                float speed = 8.0f;
                // The current button moves slightly faster than the others, at 9 against 8.
                if(m_currentButton.m_button == menuButton.m_button) {
                    speed = 9.0f;
                }
                menuButton.enableRemove(finalPositionOrig, 1, speed, 0.25f);
            }
            ++a;
        }
    }

    /// <summary>
    /// Used before a show: every active button shifts down half an offset to make room at the top
    /// of the column.
    /// </summary>
    public void calculatePositionDownButtons() {
        foreach(MenuButton menuButton in m_activeButtons) {
            menuButton.m_srcPosition.y -= m_buttonOffset * 0.5f; 
            Vector3 finalPositionOrig = menuButton.m_button.transform.localPosition; 
            finalPositionOrig.y -= m_buttonOffset * 0.5f;
            menuButton.enableRemove(finalPositionOrig, 1, 14.0f, 0.25f);
        }
    }

    public void setNextCurrentButton(int lastIndex, int buttonCount) { 
        int index = 0;
        if(buttonCount > 0) {
            MenuButton tempMenuButton = null;
            // Searches upward only while lastIndex is below buttonCount: with 4 active buttons and
            // the last one hiding, lastIndex 3 is not below 3, so only the downward search runs.
            if(lastIndex < buttonCount) {
                if(!setCurrentButtonUp(lastIndex, buttonCount)) {
                    setCurrentButtonDown(lastIndex, buttonCount);
                }
            } else {
                setCurrentButtonDown(lastIndex, buttonCount);
            }
        }
    }

    public bool setCurrentButtonUp(int lastIndex, int buttonCount) {
        int index = 0;
        MenuButton tempMenuButton = null;
        int count = m_activeButtons.Count;
        if(lastIndex < buttonCount) {
            for(int a = lastIndex; a < count; ++a) {
                tempMenuButton = m_activeButtons[a];
                if(tempMenuButton.m_state != MenuButton.State.HIDE && tempMenuButton.m_state != MenuButton.State.REMOVE_HIDE) {
                    setCurrentButton(tempMenuButton.m_button.m_type, true);
                    m_currentButton.m_button.setCheckable(true);
                    return true;
                }
            }
        }
        return false;
    }
    
    public bool setCurrentButtonDown(int lastIndex, int buttonCount) {
        int index = 0;
        MenuButton tempMenuButton = null;
        // Searches downward from lastIndex inclusive for the first button that is not hidden or
        // hiding.
        for(int a = lastIndex; a >= 0; --a) {
            tempMenuButton = m_activeButtons[a];
            if(tempMenuButton.m_state != MenuButton.State.HIDE && tempMenuButton.m_state != MenuButton.State.REMOVE_HIDE) {
                setCurrentButton(tempMenuButton.m_button.m_type, true);
                m_currentButton.m_button.setCheckable(true);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when no active button is in REMOVE or REMOVE_HIDE; buttons that have reached HIDE don't
    /// hold this up.
    /// </summary>
    public bool isRemoveComplete() {
        foreach(MenuButton menuButton in m_activeButtons) {
            if(menuButton.m_state != MenuButton.State.HIDE) {
                if(menuButton.m_state == MenuButton.State.REMOVE || menuButton.m_state == MenuButton.State.REMOVE_HIDE) {
                    return false;
                } 
            }
        }
        return true;
    }
    
    public void showButton(ButtonType type) {
        foreach(MenuButton menuButton in m_buttons) {
            // Only a registered button in HIDE can be shown, and it starts off to the side at x 5.
            if(menuButton.m_state == MenuButton.State.HIDE && menuButton.m_button.m_type == type) {

                // In an empty column the button becomes the only one, at y 0, and is made current
                // without spreading the others.
                if(m_activeButtons.Count == 0) {
                    menuButton.m_srcPosition.y = 0.0f;
                    Vector3 pos = menuButton.m_button.transform.localPosition;
                    pos.y = menuButton.m_srcPosition.y;
                    pos.x = 5.0f;
                    menuButton.m_button.transform.localPosition = pos;

                    menuButton.enableRemove(menuButton.m_srcPosition, 0, m_showButtonSpeed, 0.25f);
                    m_activeButtons.Add(menuButton);
                    m_currentButton = null;
                    
                    setCurrentButton(menuButton.m_button.m_type, false);
                    menuButton.show();
                } else {
                    MenuButton last = m_activeButtons[m_activeButtons.Count - 1];
                    // Its rest height is half an offset above the last button, and it overshoots
                    // by m_moveButton while sliding in.
                    menuButton.m_srcPosition = last.m_srcPosition;
                    menuButton.m_srcPosition.y += m_buttonOffset * 0.5f;
                    Vector3 finalPosition = menuButton.m_srcPosition;
                    finalPosition.y += m_moveButton;
                    menuButton.enableRemove(finalPosition, 0, m_showButtonSpeed, 0.25f);
                    
                    Vector3 pos = menuButton.m_button.transform.localPosition;
                    pos.y = menuButton.m_srcPosition.y;
                    pos.x = 5.0f;
                    menuButton.m_button.transform.localPosition = pos;
                    
                    calculatePositionDownButtons();
                    m_activeButtons.Add(menuButton);
                    menuButton.show();
                }
                break;
            }
        }
    }

    public Vector3 getOverPosition(bool isGlobal) {
        Vector3 result = Vector3.zero;;
        if(m_activeButtons.Count > 0) {
            MenuButton last = m_activeButtons[m_activeButtons.Count - 1];
            Vector3 lastPosition = Vector3.zero;
            if(isGlobal) {
                lastPosition = last.m_button.transform.position;
            } else {
                lastPosition = last.m_button.transform.localPosition;
            }
            // Just above the last active button, by one offset plus the m_moveButton gap, scaled
            // by 0.9 of the GUI pivot's x scale.
            float scale = GuiManager.getInstance().m_guiCorePivot.transform.localScale.x * 0.9f;
            lastPosition.y += m_buttonOffset * scale;
            lastPosition.y += m_moveButton * scale;
            result = lastPosition;
        } else {
            if(isGlobal) {
                result = transform.position;
            } else {
                result = Vector3.zero;
            }
            // With an empty column the menu origin is used, shifted 2.5 to the left.
            result.x -= 2.5f;
        }
    
        return result;
    }
}
