/*
 * Keeps the bomb buttons of one ButtonLMenu in step with BombManager's bomb counts. init must run
 * with the menu before the other calls, since they walk m_buttonMenu.m_buttons. When a count falls
 * to zero the button is queued for hiding, and when it rises from zero it is queued for showing.
 * FixedUpdate hands one queued move at a time to the menu, hides before shows, and only once
 * isRemoveComplete reports no button moving. After enableGetScore, FixedUpdate also spends the
 * remaining bombs for score, one about every 0.51 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombButtonController : MonoBehaviour {

    /// <summary>
    /// Only the first instance is kept; a later one logs an error and is not registered.
    /// </summary>
    private static BombButtonController m_Instance;

    public GameObject m_prefabFrameOfButton;
    
    [HideInInspector]
    public GameObject m_goFrameOfButton;
    [HideInInspector]
    public FrameBombButton m_frameBombButton;

    private int m_maxPointCount;
    private ButtonLMenu m_buttonMenu;
    /// <summary>
    /// Pending menu moves; while any hide is waiting, no show is started.
    /// </summary>
    private List<MenuButton> m_hideButtons = new List<MenuButton>();
    private List<MenuButton> m_showButtons = new List<MenuButton>();
    
    private bool m_isReached100Precent;
    private float m_reached100PrecentTime;
    /// <summary>
    /// Bomb buttons that still had bombs when enableGetScore ran; entries stay until their
    /// BombManager count reaches zero.
    /// </summary>
    private List<BombButton> m_addScoreCheckBombs;

    public static BombButtonController getInstance() {
        return m_Instance;
    }
    
    private void initSingleton() {
        if(!m_Instance) { 
            m_Instance = this;
        } else {
            Debug.Log("Error! Create duplicate singleton");
        }
    }

    void Awake() {
        initSingleton();
        
        m_isReached100Precent = false;
        m_addScoreCheckBombs = new List<BombButton>();

        // The frame prefab is optional; its instance is parented under this object.
        if (m_prefabFrameOfButton) {
            m_goFrameOfButton = (GameObject)Instantiate(m_prefabFrameOfButton);
            m_frameBombButton = m_goFrameOfButton.GetComponent<FrameBombButton>();
            m_goFrameOfButton.transform.parent = transform;
        }
    }
    
    void FixedUpdate () {
        if(m_hideButtons.Count > 0) {
            // Waits until no active menu button is mid-move, so only one slide starts at a time.
            if(m_buttonMenu.isRemoveComplete()) {
                m_buttonMenu.hideButton(m_hideButtons[0].m_button.m_type);
                m_hideButtons.Remove(m_hideButtons[0]);
            }
        } else if(m_showButtons.Count > 0) {
            if(m_buttonMenu.isRemoveComplete()) {
                // A show waits until the button has fully hidden; until then it stays at the head
                // of the queue and blocks later entries.
                if (m_showButtons[0].getState() == MenuButton.State.HIDE) {
                    
                    m_buttonMenu.showButton(m_showButtons[0].m_button.m_type);
                    BombButton bombButton = (BombButton)m_showButtons[0].m_button.GetComponent(typeof(BombButton));
                    // Repaints the points from the index that incrementWithoutRender moved while
                    // the button was hidden.
                    bombButton.updateRendererPoint();
                    m_showButtons.Remove(m_showButtons[0]);
                }
            }
        }

        if(m_isReached100Precent) {
            // The last entry in the list is paid out first, one bomb per pass; a button with two
            // bombs gives two payouts about 0.51 seconds apart before it is removed.
            if(m_reached100PrecentTime < Time.time - 0.51f && m_addScoreCheckBombs.Count > 0) {
                m_reached100PrecentTime = Time.time;
                int v = m_addScoreCheckBombs.Count - 1;
                
                BombManager.getInstance().decrementBombCount(m_addScoreCheckBombs[v].m_bombType);
                AddScore addScore = (AddScore)m_addScoreCheckBombs[v].GetComponent(typeof(AddScore));
                // The score popup gets a random x offset between -2 and 0.
                Vector3 localCount = new Vector3(Random.Range(-2.0f, 0.0f), 0.0f, 0.0f);
                AddScoreShow.getInstance().create(addScore, localCount, true);

                SoundSource soundSource = (SoundSource)m_addScoreCheckBombs[v].GetComponent(typeof(SoundSource));
                soundSource.play();

                if(BombManager.getInstance().getCount(m_addScoreCheckBombs[v].m_bombType) <= 0) {
                    m_addScoreCheckBombs.Remove(m_addScoreCheckBombs[v]);
                }
            }
        }
    }

    public void init(ButtonLMenu menu) {
        m_buttonMenu = menu;
        
        foreach (MenuButton menuButton in m_buttonMenu.m_buttons) {
            BombButton bombButton = (BombButton)menuButton.m_button.GetComponent(typeof(BombButton));
            if (bombButton) {
                // The bomb count is clamped to the child count, then turned into an index: 5 bombs
                // on 3 children give index 2, and 0 bombs give -1, hiding every child.
                int point = BombManager.getInstance().getCount(Convert.convert(menuButton.m_button.m_type));
                menuButton.m_srcPosition.x = bombButton.m_startLocalPosition.x;
                if(point >= bombButton.transform.childCount) {
                    point = bombButton.transform.childCount;
                }
                bombButton.setCurrentPoint(point - 1);

                RenderQueueGroups.getInstance().setRenderQueue(bombButton.m_guiElement.gameObject, RenderQueueGroups.QueueGroup.BOMB_BUTTON, true);
            }
        }
    }

    public void increment(ButtonType type, int count) {
        foreach (MenuButton menuButton in m_buttonMenu.m_buttons) {
            if(menuButton.m_button.m_type == type) {
                BombButton bombButton = (BombButton)menuButton.m_button.GetComponent(typeof(BombButton));
                if (bombButton) {
                    // A button at zero points is out of the menu, so its index moves without
                    // drawing and the button is queued to be shown.
                    if(bombButton.getCurrentPoint() <= 0) {
                        bombButton.incrementWithoutRender(count);
                        m_showButtons.Add(menuButton);
                    } else {
                        bombButton.increment(count);
                    }
                }
                // Only the first menu button of the given type is touched.
                return;
            }
        }
    }

    public void decrement(ButtonType type, int count) {
        foreach (MenuButton menuButton in m_buttonMenu.m_buttons) {
            if(menuButton.m_button.m_type == type) {
                BombButton bombButton = (BombButton)menuButton.m_button.GetComponent(typeof(BombButton));
                if (bombButton) {
                    bombButton.decrement(count);
                    // Reaching zero points queues the button to slide out of the menu.
                    if(bombButton.getCurrentPoint() <= 0) {
                        m_hideButtons.Add(menuButton);
                    }
                }
                return;
            }
        }
    }

    public void increment(BombType type, int count) {
        increment(Convert.convert(type), count);
    }
    
    public void decrement(BombType type, int count) {
        decrement(Convert.convert(type), count);   
    }
    
    public void setCount(ButtonType type, int count) {
        foreach (MenuButton menuButton in m_buttonMenu.m_buttons) {
            if(menuButton.m_button.m_type == type) {
                BombButton bombButton = (BombButton)menuButton.m_button.GetComponent(typeof(BombButton));
                if (bombButton) {
                    // Takes an index, not a count, as in init.
                    bombButton.setCurrentPoint(count - 1);
                }
                return;
            }
        }
    }

    public ButtonLMenu getMenu() {
        return m_buttonMenu;
    }

    /// <summary>
    /// Starts the score payout timer and collects every bomb button with bombs left.
    /// </summary>
    public void enableGetScore() {
        m_isReached100Precent = true;
        m_reached100PrecentTime = Time.time;
        
        BombButton bombButton;
        foreach (MenuButton menuButton in m_buttonMenu.m_buttons) {
            bombButton = (BombButton)menuButton.m_button.GetComponent(typeof(BombButton));
            if(bombButton && BombManager.getInstance().getCount(bombButton.m_bombType) > 0) {
                m_addScoreCheckBombs.Add(bombButton);
            }
        }
    }

    /// <summary>
    /// True while any bomb is still to be paid out.
    /// </summary>
    public bool isAddScore() {
        if(m_addScoreCheckBombs.Count > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns the colliders of every menu button on or off, bomb buttons or not.
    /// </summary>
    public void enableColliderButtons(bool _enabled) {
        foreach (MenuButton menuButton in m_buttonMenu.m_buttons) {
            menuButton.m_button.collider.enabled = _enabled;
        }
    }

}
