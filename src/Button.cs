/*
 * Drives a GUI button's press animation, its optional sign child and an optional slider.
 * onMouseDown, onMouseUp and setCheckable only set a State; Update then grows the local scale
 * while DOWN until m_currentScale reaches m_limitScale, and shrinks it while UP until
 * m_currentScale is back at zero. A checkable button stays in CHECKABLED after release and goes
 * back up on the next release unless m_disabledUncheckable is set. enable with animMaterial fades
 * the material alpha toward 0.3 or 1. A slider maps its clamped x position to a value from 0 to 1
 * and reports it to GuiListener. init must run first, as it caches the GuiElement and the per-axis
 * scale speeds.
 */
using UnityEngine;

public class Button : MonoBehaviour {

    /// <summary>
    /// Scale units per second added while pressed; init copies these speeds into m_scaleDown and
    /// m_scaleBack.
    /// </summary>
    public float m_speedScaleDown = 0.02f;
    public float m_speedScaleBack = 0.02f;
    /// <summary>
    /// How far m_currentScale may grow above the resting scale before the press animation stops.
    /// </summary>
    public float m_limitScale;
    
    public ButtonType m_type;

    public bool m_isCheckable;
    public bool m_isUpWhenMouseUp;
    public bool m_disabledUncheckable;
    public bool m_isEnabledSign;
    public int m_indexChildCheckableSign = -1;
    public bool m_isSignManual = true;
    public bool m_isEnableFeedback = true;
    public bool m_soundEnabled;
    public bool m_isSlider;
    public float m_sliderLenght;
    public float m_sliderValue;
    
    [HideInInspector]
    public Vector3 m_scaleDown;
    [HideInInspector]
    public Vector3 m_scaleBack;
    [HideInInspector]
    public float m_currentScale;
    [HideInInspector]
    public GuiElement m_guiElement;
    [HideInInspector]
    public bool m_enabledPressEvent;
    [HideInInspector]
    public int m_userDataInt;

    private State m_state;
    private Vector3 m_vecLimitScale;

    private bool m_enabledAnim;
    private StateAnim m_stateAnim;
    private float m_materialAlpha = 1.0f;

    private float m_sliderStartPosition;
    
    public enum State {
        UNACTIVE,
        DOWN,
        DOWN_SCALE_ENDED,
        UP,
        UP_SCALE_ENDED,
        CHECKABLED,
        CHECKABLED_LIMIT
    }

    public enum StateAnim {
        UNACTIVE,
        ANIMATE
    }
    
    void Update () 
    {   
        // Dividing by Time.timeScale keeps the animation speed independent of the game's time
        // scale.
        float deltaTime = Time.deltaTime / Time.timeScale;
        
        switch(m_state) {
            case State.DOWN: {
                    float currentScale = m_currentScale;
                    float tempsSpeedScaleDown = m_speedScaleDown * deltaTime;

                    currentScale += tempsSpeedScaleDown;
                        
                    float tempSpeedScaleDown = tempsSpeedScaleDown;
                    Vector3 scaleDown = m_scaleDown * deltaTime;
                    // The last step is trimmed so the scale lands on the limit: with limit 0.1,
                    // current 0.09 and step 0.02, only 0.01 is added, on all three axes.
                    if(currentScale > m_limitScale) {
                        tempSpeedScaleDown = tempsSpeedScaleDown - (currentScale - m_limitScale);
                        scaleDown.Set(tempSpeedScaleDown, tempSpeedScaleDown, tempSpeedScaleDown);
                        // A checkable button stops in CHECKABLED_LIMIT rather than
                        // DOWN_SCALE_ENDED, which marks it as checked and fully grown.
                        if(!m_isCheckable) {
                            m_state = State.DOWN_SCALE_ENDED;
                        } else {
                            m_state = State.CHECKABLED_LIMIT;
                        }
                    }
                    
                    m_currentScale += tempSpeedScaleDown;
                    transform.localScale += scaleDown;
                    break;
                }
            case State.UP: {
                    float tempSpeedScaleBack = m_speedScaleBack * deltaTime;
                    float currentScale = m_currentScale;
                    currentScale -= tempSpeedScaleBack;
                    
                    float doneScale = tempSpeedScaleBack;
                    Vector3 scaleBack = m_scaleBack * deltaTime;
                    // Trimmed in the same way, so m_currentScale ends at exactly 0 and the scale
                    // removed matches the scale added.
                    if(currentScale < 0) {
                        doneScale = tempSpeedScaleBack - (0 - currentScale);
                        scaleBack.Set(doneScale, doneScale, doneScale);
                        m_state = State.UP_SCALE_ENDED;
                    } 
                    
                    m_currentScale -= doneScale;
                    transform.localScale -= scaleBack;
                    break;
            } 
            // UP_SCALE_ENDED lasts a single frame before the button goes back to UNACTIVE.
            case State.UP_SCALE_ENDED: {
                    m_state = State.UNACTIVE;
                    break;
            }
        }

        if(m_enabledAnim) {
            switch(m_stateAnim) {
                case StateAnim.ANIMATE: {

                        // A disabled element fades its alpha down toward 0.3 and an enabled one up
                        // toward 1; the animation flag clears once that target is reached.
                        if(!m_guiElement.m_enabled) {
                            Color mat = m_guiElement.renderer.material.color;
                            float finalColor = 0.3f;
                            bool combineColors = true;
                            if (combineColors) {
                                mat.a = Utils.smoothStaticStep(mat.a, finalColor, 4.0f * deltaTime);
                            } else {
                                float finalCol = Utils.smoothStaticStep(mat.r, finalColor, 4.0f * deltaTime);
                                mat.r = finalCol;
                                mat.g = finalCol;
                                mat.b = finalCol;        
                            }
                            m_guiElement.renderer.material.color = mat;
                            
                            if(mat.a <= finalColor) {
                                m_stateAnim = StateAnim.UNACTIVE;
                                m_enabledAnim = false;   
                            }
                        } else {

                            Color mat = m_guiElement.renderer.material.color;
                            float finalColor = 1.0f;
                            bool combineColors = true;
                            if (combineColors) {
                                mat.a = Utils.smoothStaticStep(mat.a, finalColor, 4.0f * deltaTime);
                            } else {
                                float finalCol = Utils.smoothStaticStep(mat.r, finalColor, 4.0f * deltaTime);
                                mat.r = finalCol;
                                mat.g = finalCol;
                                mat.b = finalCol;        
                            }
                            m_guiElement.renderer.material.color = mat;
                            if(mat.a >= finalColor) {
                                m_stateAnim = StateAnim.UNACTIVE;
                                m_enabledAnim = false;   
                            }
                        }
                        
                        break;
                    }
            }
        }
    }

    void FixedUpdate() {
     
    }

    public void init() {
        m_state = State.UNACTIVE;
       
        m_guiElement = (GuiElement)GetComponent(typeof(GuiElement));
        m_guiElement.m_type = GuiElement.ElementType.BUTTON;
        
        m_scaleDown = new Vector3(m_speedScaleDown, m_speedScaleDown, m_speedScaleDown);
        m_scaleBack = new Vector3(m_speedScaleBack, m_speedScaleBack, m_speedScaleBack);
        
        m_currentScale = 0.0f;
        m_vecLimitScale = new Vector3(m_limitScale, m_limitScale, m_limitScale);
        
        m_enabledPressEvent = true;
        
        // The sign child is shown or hidden to match m_isEnabledSign only when its index points at
        // an existing child.
        if(m_isSignManual && m_indexChildCheckableSign >= 0 && transform.childCount > m_indexChildCheckableSign) {
            if(m_isEnabledSign) {
                transform.GetChild(m_indexChildCheckableSign).renderer.enabled = true;
            } else {
                transform.GetChild(m_indexChildCheckableSign).renderer.enabled = false;
            }
        }

        if(m_isSlider) {
            // Left end of the slider track, taking the rest position as its centre: at x 0 with
            // length 1 the track runs from -1 to 1.
            m_sliderStartPosition = transform.localPosition.x - m_sliderLenght;
        }
    }
    
    public void onMouseDown() {
        if(m_enabledPressEvent) {
            if(m_isCheckable) {
                // Pressing a checked button doesn't restart the grow animation; the state change
                // happens on release.
                if(m_state != State.CHECKABLED) { 
                    m_state = State.DOWN;
                }
            } else { 
                if(m_state != State.DOWN) {
                    m_state = State.DOWN;   
                }
            }
        }
    }

    public void onMouseUp(bool isMouseUp = true) {
        if(m_enabledPressEvent) {
            if(m_isCheckable) {
                // An unchecked button becomes CHECKABLED; a checked one goes back UP. Releasing
                // before the limit leaves the scale where it stopped, since Update has no case for
                // CHECKABLED.
                if(m_state != State.CHECKABLED || m_state == State.CHECKABLED_LIMIT) {
                    m_state = State.CHECKABLED;
                } else {
                    if(!m_disabledUncheckable) {
                        m_state = State.UP;   
                    }
                }   
            } else {
                if(m_state != State.UP) {
                    m_state = State.UP;
                }
            }
            // Each release with isMouseUp true flips the sign child, but only when this button
            // manages its own sign.
            if(isMouseUp && m_isSignManual && m_indexChildCheckableSign >= 0) {
                if(m_isEnabledSign) {
                    enableSing(false);
                } else {
                    enableSing(true);
                }
            }
        }
    }

    /// <summary>
    /// Applies onMouseUp only when m_isUpWhenMouseUp is false, and returns whether it did.
    /// </summary>
    public bool onMouseUpCutsorOut(bool isMouseUp = true) {
        if(!m_isUpWhenMouseUp) {
            onMouseUp(isMouseUp);
            return true;
        }
        return false;
    }

    /// <summary>
    /// true starts the grow animation on a button not yet checked, which ends in CHECKABLED_LIMIT
    /// for a checkable button; false sends a checked button back UP.
    /// </summary>
    public void setCheckable(bool enabled) {
        if(enabled) {
            if(m_state != State.CHECKABLED && m_state != State.CHECKABLED_LIMIT) {
                m_state = State.DOWN;
            } 
        } else {
            if(m_state == State.CHECKABLED || m_state == State.CHECKABLED_LIMIT) {
                m_state = State.UP;
            } 
        }
    }

    public bool isCheckabled() {
        if(m_state == State.CHECKABLED||m_state == State.CHECKABLED_LIMIT) {
            return true;
        }
        return false;
    }

    public bool isPressed() {
        // Growing, fully grown and checked states all count as pressed.
        if(m_state == State.DOWN || m_state == State.DOWN_SCALE_ENDED || m_state == State.CHECKABLED || m_state == State.CHECKABLED_LIMIT) {
            return true;
        }
        return false;
    }

    public State getState() {
        return m_state;
    }

    public void setState(State state) {
        m_state = state;
    }

    public void enable(bool _enabled, bool animMaterial) {
        m_guiElement.m_enabled = _enabled;
        m_enabledAnim = animMaterial;
        if(m_enabledAnim) {
            m_stateAnim = StateAnim.ANIMATE;
        }
    }

    public void enableSing(bool enabled) {
        if(m_indexChildCheckableSign >= 0 && transform.childCount > m_indexChildCheckableSign) {
            // Toggles the whole child object rather than only its renderer, stores the state and
            // reports it to GuiListener.
            transform.GetChild(m_indexChildCheckableSign).gameObject.active = enabled;
            m_isEnabledSign = enabled;
            GuiListener.getInstance().onButtonSingChanged(this, m_isEnabledSign);
        }
    }

    /// <summary>
    /// Re-applies the stored sign state, which also fires the listener again.
    /// </summary>
    public void updateSing() {
        enableSing(m_isEnabledSign);
    }

    public void update(Vector3 relPos, Vector3 worldPos) {
        if(m_isSlider) {
            // The button follows the pointer's world x, then its local x is clamped to the range
            // from -m_sliderLenght to m_sliderLenght.
            Vector3 pos = transform.position;
            pos.x = worldPos.x;
            transform.position = pos;
            pos = transform.localPosition;
            if(pos.x < 0) {
                if(pos.x < -m_sliderLenght) {
                    pos.x = -m_sliderLenght;
                    transform.localPosition = pos;
                }
            } else {
                if(pos.x > m_sliderLenght) {
                    pos.x = m_sliderLenght;
                    transform.localPosition = pos;
                }
            }

            // Maps local x onto 0..1 across a track twice the length: with length 1, start -1 and
            // x 0.5, the value is 1.5 / 2 = 0.75.
            float finalPos = transform.localPosition.x - m_sliderStartPosition;
            m_sliderValue = finalPos / (m_sliderLenght * 2.0f);
            GuiListener.getInstance().onButtonSliderChanged(this, m_sliderValue);
        }
    }

    public void setSliderValue(float sliderValue) {
        if(sliderValue > 1.0f) {
            sliderValue = 1.0f;
        } else if(sliderValue < 0.0f) {
            sliderValue = 0.0f;
        }
            
        m_sliderValue = sliderValue;
        // Reverse of the mapping in update: a value of 0.25 with length 1 places x at 0.5 - 1 =
        // -0.5. The clamped value is reported through a separate init listener call.
        float finalPos = m_sliderLenght * 2.0f * sliderValue;
        finalPos -= m_sliderLenght;
        Vector3 pos = transform.localPosition;
        pos.x = finalPos;
        transform.localPosition = pos;
    
        GuiListener.getInstance().onButtonSliderInitChanged(this, m_sliderValue);
    }
}
