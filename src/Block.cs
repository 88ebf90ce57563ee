/*
 * Manages a destructible physics block: at load it builds a hidden set of fragment bodies from a
 * broken-mesh prefab, and when its DamageController reports a fracture it swaps itself for those
 * fragments and scatters them. Awake prepares the fragments and wires callbacks, and Start records
 * the rest pose. fracture fills per-fragment impulse lists that FixedUpdate applies over the next
 * two physics steps. Glass blocks wait for the DynamicMassController before finishFracture hides
 * the block, while other types finish at once. FixedUpdate also tracks displacement from the rest
 * pose and deactivates the block once it falls too low or has settled after fracturing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Block : MonoBehaviour {
    public enum BlockType 
    { 
        GLASS = 0, 
        WOOD, 
        BRICK, 
        ROCK, 
        METAL, 
        OTHER
    };

    public GameObject m_meshBrokenPrefab;
    public float m_contactDeltaForce = 0.25f;
    public bool m_isParticleDirection;

    public PhysicMaterial m_physMaterialFrag;
    public float m_localRotationBroken;
    public Vector3 m_axisRotationBroken;

    [HideInInspector] public float m_fractureTime;
    [HideInInspector] public Vector3 m_applyForce;
    [HideInInspector] public bool m_fullFracture;
    [HideInInspector] public int m_childCount;
    public float m_displacementDistance = 1f;
    public float m_displacementAngle = 1f;
    public BlockType m_blockType = BlockType.OTHER;
    public float m_deltaForceAtPosition = 5f;
    public float m_deltaForceAtCenter = 2.5f;

    public GameObject m_particleSystemFrag;
    [HideInInspector] public List<BlockFragment> m_fragList = new List<BlockFragment>();
    /// <summary>
    /// Keyed by a fragment's index in m_fragList; each list collects the impulses fracture computed
    /// for that fragment, and FixedUpdate applies them.
    /// </summary>
    private Dictionary<int, List<Vector3>> m_forceFragList = new Dictionary<int, List<Vector3>>();
    [HideInInspector] public bool m_forceCleared;

    [HideInInspector] public bool m_isFractured;
    [HideInInspector] public float m_strength;
    [HideInInspector] public DamageController m_damageController;
    [HideInInspector] public BlockManager m_blockManager;

    public bool m_isPositionBack;
    [HideInInspector] public List<Bomb> m_senderBombList = new List<Bomb>();

    [HideInInspector] public GameObject m_meshBroken;
    [HideInInspector] public bool m_isFullDestruction;

    public float m_speedFragExpBomb;
    public float m_speedFragExpBombRnd;

    public bool m_enabledFracture = true;
    /// <summary>
    /// 0 until fracture sets it to 1; FixedUpdate counts it up to 3 while applying the stored
    /// impulses, and 3 marks the scatter as done.
    /// </summary>
    private int m_applyForceFragTimer;

    public string m_soundImpactName;
    public string m_soundFractureName;

    private ParticleSystemController m_particleController;
    [HideInInspector] public ComboScoreObject m_scoreObject;

    private Vector3 m_srcPosition;
    private Quaternion m_srcRotation;
    private bool m_isDeposed;
    private bool m_isFractureDelay;

    private DynamicMassController m_dynMassController;
    /// <summary>
    /// Mass threshold for isReturnedToStart that ends the glass fracture delay, e.g. multiplier 5
    /// and body mass 2 give 5 * 0.6 * 2 = 6.
    /// </summary>
    private float m_marginMass;

    private DamageController.DamageInfo m_damageInfo;
    private Vector3 m_emitDirection;

    /// <summary>
    /// Index of the fragment kept for a later fracture near the nearest bomb; -1 means none is
    /// pending.
    /// </summary>
    private int m_fragmentDestroyedIndex;

    private SoundSource m_soundFracture;
    private SoundSource m_soundImpact;

    public AudioClip[] m_fragmentFractureClips;
    public AudioClip[] m_fragmentImpactClips;

    void Awake() {
        m_forceCleared = false;
        m_fullFracture = false;
        m_applyForceFragTimer = 0;
        m_strength = 100f;
        m_isFractured = false;
        
        m_isDeposed = false;
        m_fragmentDestroyedIndex = -1;
        m_isFullDestruction = false;

        m_dynMassController = GetComponent<DynamicMassController>();
        // Requires a DynamicMassController on the same object, since its multiplier is read
        // without a null check.
        m_marginMass = m_dynMassController.m_multiplyMass * 0.6f * rigidbody.mass;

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

        m_particleController = GetComponent<ParticleSystemController>();

        m_damageController = GetComponent<DamageController>();
        if (m_damageController)
        {
            // The damage controller calls fracture when this block breaks; blocks without one can
            // only be broken by direct calls.
            m_damageController.notifyFracture = fracture;
        }

        float deltaPositionZ = 0f;
        ParticleSystemController particleController = gameObject.GetComponent<ParticleSystemController>();
        if (particleController)
        {
            deltaPositionZ = particleController.m_reposZ;
        }

        DependingMassFromSize dependingMass = GetComponent<DependingMassFromSize>();
        if (dependingMass)
        {
            dependingMass.init();
            // A size difference of 0.5 or more on x or z turns fracture off, so no broken mesh is
            // created, m_childCount stays 0 and the block never swaps to fragments.
            if (dependingMass.m_differenceSize.x >= 0.5f || dependingMass.m_differenceSize.z >= 0.5f)
            {
                m_enabledFracture = false;
            }
        }

        //создание осколков
        if (m_meshBrokenPrefab && m_enabledFracture) 
        {
            m_meshBroken = (GameObject)Instantiate(m_meshBrokenPrefab);
        }
        if (m_meshBroken) 
        {
            m_meshBroken.transform.rotation = transform.rotation;
            Vector3 scale = transform.localScale;
            // For bricks and wood the broken mesh gets the block's y and z scale swapped.
            if (m_blockType == BlockType.BRICK || m_blockType == BlockType.WOOD)
            {
                scale.y = transform.localScale.z;
                scale.z = transform.localScale.y;
            }
            m_meshBroken.transform.localScale = scale;

            for (int i = 0; i < m_meshBroken.transform.childCount; i++) 
            {
                // Children named "damage" are destroyed, not turned into fragments; Unity defers
                // Destroy to the end of the frame, so childCount and GetChild indices stay stable
                // during this loop.
                if (m_meshBroken.transform.GetChild(i).name != "damage")
                {
                    DynamicMassController dynMassController = (DynamicMassController)(m_meshBroken.transform.GetChild(i).gameObject.AddComponent<DynamicMassController>());
                    dynMassController.m_multiplyMass = 5f;

                    Rigidbody fragBody = (Rigidbody)m_meshBroken.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
                    MeshCollider fragMeshCollider = (MeshCollider)m_meshBroken.transform.GetChild(i).gameObject.AddComponent<MeshCollider>();
                    fragMeshCollider.convex = true;
                    // Fragments start hidden, kinematic and without collision, held in the plane
                    // by frozen Z, until fracture reveals them.
                    fragMeshCollider.enabled = false;
                    fragMeshCollider.material = m_physMaterialFrag;

                    if (fragBody) 
                    {
                        fragBody.GetComponent<Renderer>().enabled = false;
                        fragBody.isKinematic = true;
                        fragBody.constraints = RigidbodyConstraints.FreezePositionZ;
                        ((Collider)fragBody.GetComponent<MeshCollider>()).enabled = false;

                        DamageController damageController = fragBody.gameObject.AddComponent<DamageController>();

                        BlockFragment fragment = (BlockFragment)fragBody.gameObject.AddComponent<BlockFragment>();
                        // A fragment's position in m_fragList is the key used for its impulse list
                        // in m_forceFragList, so both collections must be appended together.
                        m_fragList.Add(fragment);

                        fragment.m_scoreObject = (ComboScoreObject)fragment.gameObject.AddComponent<ComboScoreObject>();

                        List<Vector3> forceList = new List<Vector3>();
                        m_forceFragList.Add(m_fragList.Count - 1, forceList);

                        fragment.m_damageController = damageController;
                        // Each fragment gets its own DamageController, so it can be broken again
                        // after the block has shattered.
                        damageController.notifyFracture = fragment.fracture;

                        if (m_particleSystemFrag)
                        {
                            ParticleSystemController fragParticleController = (ParticleSystemController)fragBody.gameObject.AddComponent<ParticleSystemController>();
                            fragment.m_particleController = fragParticleController;
                            fragParticleController.m_particleSystemPrefab = new GameObject[1];
                            fragParticleController.m_particleSystemPrefab[0] = m_particleSystemFrag;
                            fragParticleController.m_isDynamicallyCreate = true;
                            fragParticleController.m_reposZ = deltaPositionZ;
                        }

                        SoundSource soundFragment = (SoundSource)fragBody.gameObject.AddComponent<SoundSource>();
                        // These names must match the names the fragment searches for in its Start,
                        // or it finds no sounds.
                        soundFragment.m_name = "fracture";
                        soundFragment.m_clips = m_fragmentFractureClips;
                        fragment.m_soundFractureName = "fracture";

                        soundFragment = (SoundSource)fragBody.gameObject.AddComponent<SoundSource>();
                        soundFragment.m_name = "impact";
                        soundFragment.m_clips = m_fragmentImpactClips;
                        fragment.m_soundImpactName = "impact";
                    }
                }
                else 
                {
                    Destroy(m_meshBroken.transform.GetChild(i).gameObject);
                }
                // Ends as the number of real fragments; children that were destroyed are not
                // counted.
                m_childCount = m_fragList.Count;
            }
        }

        //сдвиг массы осколков адекватно массе блока
        float partMass = rigidbody.mass / m_childCount;
        for (int i = 0; i < m_childCount; i++) 
        {
            m_fragList[i].rigidbody.mass = partMass;
        }

        // Called while m_isFractured is false, so it constrains the block's own body rather than
        // the fragments.
        unfreeze();
    }
    
    void Start() 
    {
        // The rest pose captured here is the reference for the displacement checks in FixedUpdate.
        m_srcPosition = transform.position;
        m_srcRotation = transform.rotation;
        // Unlike Awake, this assumes a DamageController is present.
        m_damageController.notifyImpact = onImpact;
    }
    
    void Update() 
    {
    }
    
    void FixedUpdate() 
    {
        // Glass fractures are held here until the mass controller accepts m_marginMass, then
        // finished.
        if (m_isFractureDelay && m_dynMassController.isReturnedToStart(m_marginMass))
        {
            finishFracture(m_damageInfo);
        }
        
        // While the timer is 1 or 2 it is incremented and every stored impulse is applied, so the
        // same impulses act on two consecutive physics steps before the timer reaches 3.
        if (m_applyForceFragTimer > 0 && m_applyForceFragTimer < 3) 
        {
            m_applyForceFragTimer++;

            for (int i = 0; i < m_childCount; i++)
            {
                // Fragments broken during the scatter have their collider off and receive no
                // impulse.
                if (m_fragList[i].collider.enabled)
                {
                    int normalCount = m_forceFragList[i].Count;
                    List<Vector3> forceList = m_forceFragList[i];
                    for (int n = 0; n < normalCount; n++)
                    {
                        m_fragList[i].rigidbody.AddForce(forceList[n], ForceMode.Impulse);
                    }
                }
            }
        }
        else
        {
            if (m_scoreObject)
            {
                m_scoreObject.update(false);
            }

            // The first time the block moves more than m_displacementDistance or turns more than
            // m_displacementAngle degrees from its rest pose, it counts as deposed; checks run
            // only while the body is awake.
            if (!m_isDeposed) 
            {
                if (!rigidbody.IsSleeping()) 
                {
                    //проверка на критическое отклонение от первоначального положения
                    float distance = Vector3.Distance(transform.position, m_srcPosition);
                    if (distance > m_displacementDistance)
                    {
                        deposed();
                    }
                    else
                    {
                        float angle = Quaternion.Angle(transform.rotation, m_srcRotation);
                        if (angle > m_displacementAngle)
                        {
                            deposed();
                        }
                    }
                }
            }
            else 
            {
                if (!rigidbody.IsSleeping()) 
                {
                    // A deposed block that falls below the manager's deactivation height is
                    // switched off; if it never fractured, its hidden broken mesh and fragments go
                    // with it.
                    if (transform.position.y < m_blockManager.getDeactivationBodyPos())
                    {
                        if (!m_isFractured && m_meshBroken != null)
                        {
                            m_meshBroken.active = false;
                            for (int i = 0; i < m_childCount; i++)
                            {
                                m_fragList[i].gameObject.active = false;
                            }
                            BlockListener.getInstance().onUnactiveBlockBroken(this);
                        }

                        gameObject.active = false;
                        BlockListener.getInstance().onUnactiveBlock(this);
                    }
                }
                else 
                {
                    // Cleanup after a fracture waits until the body sleeps, the impulses are done
                    // and no glass delay is pending.
                    if (m_applyForceFragTimer >= 3 && !m_isFractureDelay)
                    {
                        //блок находится в состоянии покоя и готов к удалению
                        if (m_fragmentDestroyedIndex >= 0)
                        {
                            // The fragment kept near the bomb during fracture is broken only now.
                            m_fragList[m_fragmentDestroyedIndex].fractureNow();
                            m_fragmentDestroyedIndex = -1;
                        }

                        // The block object is deactivated only after its particles and its audio
                        // source have stopped.
                        if (!m_particleController || !m_particleController.m_isPlaying)
                        {
                            bool activeTrigger = true;
                            if (audio && audio.isPlaying)
                            {
                                activeTrigger = false;
                            }

                            if (activeTrigger)
                            {
                                gameObject.active = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only once per block. It places the broken mesh on the block, picks the fragment nearest
    /// the closest bomb for a delayed break, reveals the fragments and computes their impulses and
    /// torque, then marks the block fractured and finishes at once or, for glass, after a delay.
    /// </summary>
    public void fracture(DamageController.DamageInfo damageInfo) 
    {
        if (!m_isFractured) 
        { 
            m_fractureTime = Time.time;

            if (m_soundFracture)
            {
                m_soundFracture.play();
            }

            if (m_meshBroken) 
            {
                m_meshBroken.transform.position = transform.position;
                m_meshBroken.transform.rotation = transform.rotation;
                if(m_localRotationBroken != 0f)
                {
                    m_meshBroken.transform.rotation *= Quaternion.AngleAxis(m_localRotationBroken, m_axisRotationBroken);
                }
            }

            //ищем ближайший бомбу, это определит, когда осколок стоит разрушить
            Bomb destroyedFragForBomb = null;
            // Starting at 1000 means bombs 1000 units or farther away are never chosen.
            float currentBombDistance = 1000f;
            m_damageController.checkSenderBobms();
            foreach (Bomb bomb in m_damageController.m_senderBombs)
            {
                float distance = Vector3.Distance(transform.position, bomb.transform.position);
                if (distance < currentBombDistance)
                {
                    currentBombDistance = distance;
                    destroyedFragForBomb = bomb;
                }
            }

            //раскидываем осколки
            currentBombDistance = 1000f;
            for (int i = 0; i < m_childCount; i++)
            {
                // checkOutPosition breaks fragments that do not span the play plane and returns
                // false, so those are never revealed or pushed.
                if (m_fragList[i].checkOutPosition())
                {
                    if (destroyedFragForBomb)
                    {
                        float distance = Vector3.Distance(m_fragList[i].transform.position, destroyedFragForBomb.transform.position);
                        // Among fragments within 3 units of the nearest bomb, the closest wins;
                        // its damage is disabled so it survives the blast until FixedUpdate breaks
                        // it.
                        if (distance < 3f && distance < currentBombDistance)
                        {
                            // A piece chosen before and now beaten keeps its damage.
                            if (m_fragmentDestroyedIndex >= 0)
                            {
                                m_fragList[m_fragmentDestroyedIndex].m_damageController.enabled = true;
                            }
                            currentBombDistance = distance;
                            m_fragmentDestroyedIndex = i;
                            m_fragList[m_fragmentDestroyedIndex].m_damageController.enabled = false;
                        }
                    }

                    m_fragList[i].GetComponent<Renderer>().enabled = true;
                    m_fragList[i].rigidbody.isKinematic = false;
                    m_fragList[i].enable(true);
                    m_fragList[i].enabled = true;

                    if (m_fragList[i].collider.enabled)
                    {
                        Vector3 normalForce = Vector3.zero;
                        Vector3 speedRotate = rigidbody.GetPointVelocity(m_fragList[i].transform.position);

                        if (damageInfo.m_isBombSender)
                        {
                            float powerForce = 0;
                            float powerDisValue = 0;
                            // Each bomb adds its own impulse along the direction from the bomb to
                            // the fragment, scaled by the bomb's power at that distance and a
                            // random speed in [m_speedFragExpBomb, m_speedFragExpBomb +
                            // m_speedFragExpBombRnd].
                            foreach (Bomb bomb in m_damageController.m_senderBombs)
                            {
                                //нормаль осколка относительно бомбы
                                normalForce = m_fragList[i].transform.position - bomb.transform.position;
                                normalForce.Normalize();

                                powerForce = bomb.calculatePower(Vector3.Distance(m_fragList[i].transform.position, bomb.transform.position), 8f);

                                float powerDis = 1f;
                                Vector3 forceBombExp = normalForce * powerForce * Random.Range(m_speedFragExpBomb, (m_speedFragExpBomb + m_speedFragExpBombRnd));
                                if (m_damageController.m_senderBombs.Count > 1)
                                {
                                    // With several bombs each impulse is divided by count * 0.7,
                                    // e.g. 3 bombs divide by 2.1; a single bomb is not scaled.
                                    powerDis = m_damageController.m_senderBombs.Count*0.7f;
                                    forceBombExp /= powerDis;
                                }

                                m_forceFragList[i].Add(forceBombExp);
                            }
                        }
                        else 
                        {
                            // The jitter is added to the same damageInfo on every loop pass, so it
                            // accumulates across fragments.
                            damageInfo.m_normal.x += Random.Range(-0.1f, 0.1f);
                            damageInfo.m_normal.y += Random.Range(-0.1f, 0.1f);

                            Vector3 normalCenterForce = Vector3.zero;

                            normalForce = m_fragList[i].transform.position - transform.position;
                            normalForce.Normalize();

                            Vector3 movementVector = rigidbody.velocity;
                            // A nearly still block (speed under 0.1) also pushes fragments outward
                            // from its center by a quarter of its mass; the block's own x and y
                            // velocity is added in every case.
                            if (movementVector.magnitude < 0.1f)
                            {
                                normalCenterForce = normalForce*rigidbody.mass*0.25f;
                            }
                            normalCenterForce.x += rigidbody.velocity.x;
                            normalCenterForce.y += rigidbody.velocity.y;

                            // Impulse is the contact normal times m_contactDeltaForce, plus 70% of
                            // the block's velocity at the fragment's point, plus the center push.
                            m_forceFragList[i].Add(damageInfo.m_normal*m_contactDeltaForce + speedRotate*0.7f + normalCenterForce);
                        }

                        speedRotate.y = 0f;
                        // Random.Range with ints excludes the upper bound, so the offsets are
                        // -10..9 and depthTorque is -20..19.
                        speedRotate += new Vector3(Random.Range(-10, 10), 0, Random.Range(-10, 10));
                        float depthTorque = Random.Range(-20, 20);
                        // Values between -10 and 10 are pushed out to magnitude 10, e.g. 3 becomes
                        // 10 and -4 becomes -10, while 15 stays; torque is never weak.
                        if(depthTorque < 0f && depthTorque > -10f)
                        {
                            depthTorque = -10f;
                        }
                        else if(depthTorque >= 0f && depthTorque < 10f)
                        {
                            depthTorque = 10f;
                        }
                        speedRotate *= depthTorque;

                        m_fragList[i].rigidbody.AddTorque(speedRotate, ForceMode.Acceleration);

                        if (damageInfo.m_isBombSender) 
                        {
                            DynamicMassController dmc = m_fragList[i].gameObject.GetComponent<DynamicMassController>();
                            if (dmc)
                            {
                                // Bomb-scattered fragments start their mass controller, which
                                // their FixedUpdate later checks with isReturnedToStart.
                                dmc.start(0.9f);
                            }
                        }
                    }
                }
            }
            // Arms the two-step impulse application in FixedUpdate.
            m_applyForceFragTimer = 1;

            //отключаем актив
            m_isFractured = true;
            m_damageController.enabled = false;

            //рассчитываем эмиссию партиклов
            if (m_isParticleDirection)
            {
                Vector3 resultNormal = Vector3.zero;
                if (damageInfo.m_isBombSender)
                {
                    //ищем две ближайшие бомбы
                    currentBombDistance = 1000f;
                    Bomb firstBomb = null;
                    Bomb secondBomb = null;
                    // Two passes pick the nearest bomb and then the nearest other bomb; with one
                    // bomb secondBomb stays null.
                    foreach (Bomb bomb in m_damageController.m_senderBombs)
                    {
                        float distance = Vector3.Distance(transform.position, bomb.transform.position);
                        if (currentBombDistance > distance)
                        {
                            currentBombDistance = distance;
                            firstBomb = bomb;
                        }
                    }

                    currentBombDistance = 1000f;
                    foreach (Bomb bomb in m_damageController.m_senderBombs)
                    {
                        if (firstBomb != bomb)
                        {
                            float distance = Vector3.Distance(transform.position, bomb.transform.position);
                            if (currentBombDistance > distance)
                            {
                                currentBombDistance = distance;
                                secondBomb = bomb;
                            }
                        }
                    }

                    if (firstBomb)
                    {
                        if (secondBomb)
                        {
                            Vector3 normFirst = (transform.position - firstBomb.transform.position);
                            Vector3 normSecond = (transform.position - secondBomb.transform.position);
                            normFirst.Normalize();
                            normSecond.Normalize();
                            float angleDeg = Vector3.Angle(normFirst, normSecond);
                            // The angle between the two bomb-to-block directions is halved and its
                            // cosine and sine mix the two directions' components into the emit
                            // direction.
                            float angleRad = angleDeg*0.5f*Mathf.PI/180;
                            resultNormal.x = Mathf.Cos(angleRad) * normSecond.x - Mathf.Sin(angleRad) * normFirst.y;
                            resultNormal.y = Mathf.Cos(angleRad) * normSecond.y - Mathf.Sin(angleRad) * normFirst.x;
                        }
                        else
                        {
                            // With a single bomb, particles are emitted away from it; with no
                            // bomb, resultNormal stays zero.
                            resultNormal = (transform.position - firstBomb.transform.position);
                        }
                    }
                }
                else
                {
                    if (m_meshBroken)
                        resultNormal = damageInfo.m_normal*m_contactDeltaForce;
                    else
                        resultNormal = damageInfo.m_normal;
                }
                m_emitDirection = resultNormal.normalized;
            }

            m_damageInfo = damageInfo;
            switch (m_blockType)
            {
                // Glass defers finishFracture to FixedUpdate; all other types finish immediately.
                case BlockType.GLASS:
                    m_isFractureDelay = true;
                    break;
                default:
                    finishFracture(m_damageInfo);
                    break;
            }
            
            deposed();
        }
    }

    /// <summary>
    /// Hides the intact block and turns it into a kinematic body without a collider, scores the
    /// combo, reports the fracture and plays the first particle system. It needs m_scoreObject to
    /// be set, because it is not null-checked here.
    /// </summary>
    public void finishFracture(DamageController.DamageInfo damageInfo) 
    {
        //обработчик для кобмо очков
        m_scoreObject.update(true);

        //нотификация разрушения блока
        BlockListener.getInstance().onBlockFractured(m_blockType, m_damageController);

        //финишируем фракционировку
        m_isFullDestruction = true;
        ((Renderer)GetComponent<Renderer>()).enabled = false;
        rigidbody.isKinematic = true;
        collider.enabled = false;
        m_isFractureDelay = false;

        if (m_particleController)
        {
            if (m_isParticleDirection)
            {
                m_particleController.play(0, transform.position, m_emitDirection);
            }
            else
            {
                m_particleController.play(0, transform.position);
            }

            if (!m_meshBroken)
            {
                // Without a broken mesh, the block object itself is handed over as the particle
                // emitter.
                m_particleController.setEmitterObject(gameObject);
            }
        }

        BlockListener.getInstance().onUnactiveBlock(this);
    }

    /// <summary>
    /// Before a fracture only the block's body is frozen; after it, only the fragments are.
    /// </summary>
    public void freeze() 
    {
        if (!m_isFractured) 
        {
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }
        else 
        {
            for (int i = 0; i < m_childCount; i++) 
            {
                m_fragList[i].rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }
        }
    }

    public void unfreeze()
    {
        if (!m_isFractured)
        {
            // Keeps the body moving in the XY plane with rotation about Y locked.
            rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
        }
        else
        {
            for (int i = 0; i < m_childCount; i++)
            {
                m_fragList[i].rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
            }
        }
    }

    /// <summary>
    /// Reports deposing only once; metal blocks also count as fully destroyed when deposed.
    /// </summary>
    private void deposed() 
    {
        if (!m_isDeposed)
        {
            BlockListener.getInstance().onBlockDeposed(null);
            m_isDeposed = true;

            if (m_blockType == BlockType.METAL)
            {
                m_isFullDestruction = true;
            }
        }
    }

    public void onImpact()
    {
        // A sound that is already playing is not restarted, so repeated contacts do not cut it
        // off.
        if (m_soundImpact && !m_soundImpact.audio.isPlaying)
        {
            m_soundImpact.play();
        }
    }
}
