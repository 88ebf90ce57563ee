/*
 * Drives one piece of a shattered Block: it stays hidden until the block reveals it, then breaks
 * either at once or, after a bomb hit, once its DynamicMassController accepts a margin. Breaking
 * hides the piece and may play particles, and checkRemoveBlock deactivates the whole broken mesh
 * once enough sibling pieces are hidden. Pieces that are not broken are switched off when they
 * fall below the manager's deactivation height.
 */
using UnityEngine;

public class BlockFragment : MonoBehaviour
{
    [HideInInspector] private float m_contactMinMagnitude;
    [HideInInspector] private float m_contactDeltaDamage;
    [HideInInspector] public DamageController m_damageController;
    [HideInInspector] public BlockManager m_blockManager;
    [HideInInspector] public Block m_block;
    [HideInInspector] public ParticleSystemController m_particleController;

    public string m_soundImpactName;
    public string m_soundFractureName;

    private bool m_isFracture;
    private DynamicMassController m_dynMassController;
    private float m_marginMass;

    [HideInInspector] public ComboScoreObject m_scoreObject;

    private SoundSource m_soundFracture;
    private SoundSource m_soundImpact;

    private float m_delayTimeShowParticles;
    public int m_test;

    void Start() 
    {
        SoundSource[] soundArr = GetComponents<SoundSource>();
        foreach (SoundSource soundObj in soundArr)
        {
            if (soundObj.m_name == m_soundFractureName)
            {
                m_soundFracture = soundObj;
            }
            else if (soundObj.m_name == m_soundImpactName)
            {
                m_soundImpact = soundObj;
            }
        }

        m_delayTimeShowParticles = 0.3f;
        m_isFracture = false;

        m_test = 0;

        m_dynMassController = GetComponent<DynamicMassController>();
        // Margin for isReturnedToStart, e.g. multiplier 5 and mass 1.5 give 5 * 0.4 * 1.5 = 3.
        m_marginMass = m_dynMassController.m_multiplyMass * 0.4f * rigidbody.mass;
        // Hides and deactivates the piece until Block.fracture enables it.
        enable(false);

        m_damageController.notifyImpact = onImpact;
    }

    void Update() 
    {
    }
    
    void FixedUpdate() 
    {
        if (m_scoreObject)
        {
            m_scoreObject.update(false);
        }

        if (m_isFracture) 
        {
            // A bomb-broken piece stays visible until its mass controller accepts the margin; a
            // hidden broken piece is deactivated once its particles stop.
            if (((Renderer)GetComponent<Renderer>()).enabled) 
            {
                if (m_dynMassController.isReturnedToStart(m_marginMass))
                {
                    finishFracture();
                }
            }
            else 
            {
                if (m_particleController && !m_particleController.m_isPlaying)
                {
                    gameObject.active = false;
                }
            }
        }
        else 
        {
            if (!rigidbody.IsSleeping()) 
            {
                if (transform.position.y < m_blockManager.getDeactivationBodyPos())
                {
                    enable(false);

                    checkRemoveBlock();

                    gameObject.active = false;

                    rigidbody.useGravity = false;
                }
            }
        }
    }

    public void fracture(DamageController.DamageInfo damageInfo) 
    {
        m_test = 1;
        if (!m_isFracture) 
        {
            // Bomb damage defers the break; other damage breaks the piece at once.
            if (damageInfo.m_isBombSender)
            {
                fractureByBomb();
            }
            else
            {
                fractureNow();
            }
        }
    }

    public void enable(bool _enabled) 
    {
        ((Renderer)GetComponent<Renderer>()).enabled = _enabled;
        collider.enabled = _enabled;
        // Turns the renderer, collider and the whole object on or off together.
        gameObject.SetActive(_enabled);
    }

    public void fractureNow() 
    {
        if (!m_isFracture)
        {
            if (m_soundFracture)
            {
                m_soundFracture.play();
            }

            m_test = 2;
            m_isFracture = true;
            enable(false);
            BlockListener.getInstance().onBlockFragmentFractured(m_damageController);
            finishFracture();
        }
    }

    public void fractureByBomb()
    {
        if (!m_isFracture)
        {
            m_test = 3;
            m_isFracture = true;
            BlockListener.getInstance().onBlockFragmentFractured(null);
        }
    }

    private void checkRemoveBlock() 
    {
        int count = 0;
        for (int i = 0; i < m_block.m_fragList.Count; i++) 
        {
            if (m_block.m_fragList[i] != this)
            {
                BlockFragment f = m_block.m_fragList[i].GetComponent<BlockFragment>();
                // Counts the other pieces whose collider and renderer are both off; the third one
                // deactivates the broken mesh, e.g. with 5 pieces, 3 hidden siblings are enough.
                if (!f.collider.enabled && !((Renderer)f.GetComponent<Renderer>()).enabled)
                {
                    count++;
                    if (count > 2) 
                    {
                        m_block.m_meshBroken.active = false;
                        BlockListener.getInstance().onUnactiveBlockBroken(m_block);
                        return;
                    }
                }
            }
        }
    }

    private void finishFracture() 
    {
        //обработчик для кобмо очков
        if (m_scoreObject)
        {
            m_scoreObject.update(true);
        }

        // Particles play only if more than 0.3 seconds have passed since the block fractured, so
        // pieces broken during the initial scatter show none.
        if ((Time.time - m_block.m_fractureTime > m_delayTimeShowParticles) && m_particleController) 
        {
            m_particleController.play(0, transform);
        }

        enable(false);
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;

        checkRemoveBlock();
    }

    public bool checkOutPosition() 
    {
        bool retValue = true;
        Vector3 min = ((Renderer)GetComponent<Renderer>()).bounds.min;
        Vector3 max = ((Renderer)GetComponent<Renderer>()).bounds.max;
        // A piece whose bounds do not span z from -0.25 to 0.25 breaks at once and returns false;
        // one that spans that range but not -0.7 to 0.7 is moved to z = 0, e.g. bounds -0.5..0.9
        // get snapped.
        if (min.z > -0.25f || max.z < 0.25)
        {
            fractureNow();
            retValue = false;
        }
        else if (min.z > -0.7f || max.z < 0.7f) 
        {
            Vector3 w = transform.position;
            w.z = 0f;
            transform.position = w;
        }
        return retValue;
    }

    public void onImpact()
    {
        if (m_soundImpact && !m_soundImpact.audio.isPlaying)
        {
            m_soundImpact.play();
        }
    }
}
