/*
 * Drives the level result window. playCompleted or playFailed picks the final sound and quiets the
 * music. enable then starts a real-time timer and turns on Update, which reveals up to three stars
 * one at a time and may play an animated new-best element. Update restores the music once the
 * final sound passes a set time. Awake disables the component, and init must run before the
 * new-best element is used. Timing uses Time.realtimeSinceStartup, so it does not depend on
 * timeScale.
 */
using UnityEngine;

public class UpdateWindowComplete : MonoBehaviour
{
	public float m_delayShowFirstStar = 1;
	public float m_delayShowStar = 0.5f;
	public float m_delayShowHeightScore = 0.4f;
	public GameObject m_prefabParticleStars;
	public string m_guiAnimElmNewHeightScoreName;

	[HideInInspector]
	public GuiElement[] m_elementStarActive = new GuiElement[3];

	[HideInInspector]
	public GuiElement[] m_elementStarInactive = new GuiElement[3];
	
	// sounds
	public float m_timeFinalSoundCompleted;
	public float m_timeFinalSoundFailed;
	

	private GuiElement m_guiElement;
	private float m_startTime;
	private DestructionSystem m_destructionSystem;
	private int m_starCount;
	
	public class ParticleStar
	{
		public ParticleSystem m_particle;
		public int m_time;		// start miliseconds
	}
	
	private ParticleStar[] m_particleStars;	
	
	// show new result, animated <best>	
	private int m_showNewHeightScore;
	private GuiElement m_guiAnimElmNewHeightScore;
	private float m_nhsAnimTime;
	private float m_nhsSpeedAnim;
	private AnimationState m_animStateNHS;

	// sound controll
	SoundSource m_soundStar;
	SoundSource m_soundCompleted;
	SoundSource m_soundFailed;
	SoundSource m_soundFinal;
	float m_timeFinalSound;
	

	bool m_levelComplete;
	
	bool m_reportIncreaseScoreToGC;
	
	void Awake()
	{
		enabled = false;
		m_showNewHeightScore = 0;
		m_levelComplete = false;
		m_reportIncreaseScoreToGC = false;
		
		// Sources are matched by m_name; other names are ignored, and a missing one leaves its
		// field null.
		SoundSource[] sources = GetComponents<SoundSource>();
		foreach( SoundSource source in sources )
		{
			switch( source.m_name )
			{
			case "star": m_soundStar = source; break;
			case "completed": m_soundCompleted = source; break;
			case "failed": m_soundFailed = source; break;
			}
		}
	}
		
	// Use this for initialization
	void Start () 
	{	
		m_guiElement = (GuiElement)GetComponent( typeof( GuiElement ) );

		m_destructionSystem = DestructionSystem.getInstance();
		
		m_starCount = 0;
		m_nhsAnimTime = 0;		
		m_nhsSpeedAnim = 1.0f;		
	}
	
	void OnDestroy()
	{
		if( m_reportIncreaseScoreToGC )
			UnityGameCenter.getInstance().ReportScore( ScoreSystem.getInstance().getOverallScore() );			
	}
	
	public void init()
	{	
		m_guiAnimElmNewHeightScore = GuiManager.getInstance().getElement( m_guiAnimElmNewHeightScoreName );
		if( m_guiAnimElmNewHeightScore )
		{			
			m_animStateNHS = m_guiAnimElmNewHeightScore.animation["Take 001"];
			m_guiAnimElmNewHeightScore.activate( false, true, true );
		}
	}
	
	// Update is called once per frame
	void Update () 
	{	
		// calculate delta time
		float dt = Time.deltaTime / Time.timeScale;
		
		if( m_levelComplete )
		{					
			// activate stars
			if( m_starCount < 3 )
			{
				// The first star waits m_delayShowFirstStar and later ones wait m_delayShowStar,
				// with the timer reset at each step. With the defaults, stars appear 1.0, 1.5 and
				// 2.0 seconds after enable.
				float delay = m_delayShowStar;
				if( m_starCount == 0 )
					delay = m_delayShowFirstStar;
				
				if( delay < Time.realtimeSinceStartup - m_startTime )
				{
					m_startTime = Time.realtimeSinceStartup;	
					
					// If a star's limit is not reached, m_starCount becomes 3 and then 4, ending
					// the reveal. Active stars are therefore always a run starting at index 0.
					if( m_destructionSystem.isReachedLimitStar( m_starCount ) )
					{
						m_elementStarActive[ m_starCount ].activate( true, true, true );
						m_elementStarInactive[ m_starCount ].activate( false, true, true );
						
						// Pitch rises per star: 0.95, 1.0, 1.05.
						float pitch = 0.95f;
						if( m_starCount == 1 )
							pitch = 1.0f;
						else if( m_starCount == 2 )
							pitch = 1.05f;
												
						m_soundStar.setPitch( pitch );
						m_soundStar.play();	
					}
					else
						m_starCount = 3;		// stop count show new Star	
					++m_starCount;
				}
			}					
			
			switch( m_showNewHeightScore )
			{
			case 1:
				// Counts from m_startTime, which star reveals also reset.
				if( m_delayShowHeightScore < Time.realtimeSinceStartup - m_startTime )
				{
					m_showNewHeightScore = 2;
					m_guiAnimElmNewHeightScore.activate( true, true, true );	
					m_guiAnimElmNewHeightScore.animation.Play();
					
					// Play sound
					SoundSource newScore = m_guiAnimElmNewHeightScore.GetComponent<SoundSource>();
					newScore.play();
				}
				break;
			case 2:
				// Returns to idle once the animation stops.
				if( !m_guiAnimElmNewHeightScore.animation.isPlaying )
					m_showNewHeightScore = 0;
				break;
			}
		}
		
		// Once the final sound passes its threshold, music is restored on every later frame while
		// the component is enabled.
		if( m_soundFinal && m_soundFinal.m_audioSource.time > m_timeFinalSound )
		{
			SoundManager.getInstance().quietMusic(false, 0);			
		}
		
	}
	
	/// <summary>
	/// Resets the timer that the star and new-best delays count from.
	/// </summary>
	public void enable( bool isShowNewHeightScore )
	{
		m_startTime = Time.realtimeSinceStartup;
		enabled = true;
		if( isShowNewHeightScore ) 
		{
			m_showNewHeightScore = 1;	
			m_reportIncreaseScoreToGC = true;
		}
	}
	
	public void playFailed()
	{
		m_timeFinalSound = m_timeFinalSoundFailed;		
		m_soundFinal = m_soundFailed;
		m_soundFailed.play();	
		SoundManager.getInstance().quietMusic(true, 0);
		// Keeps Update from revealing stars or the new-best element.
		m_levelComplete = false;
	}
	public void playCompleted()
	{		
		m_timeFinalSound = m_timeFinalSoundCompleted;
		m_soundFinal = m_soundCompleted;
		m_soundCompleted.play();
		SoundManager.getInstance().quietMusic(true, 0);
		m_levelComplete = true;
	}
	
	public SoundSource getFinalSource()
	{ return m_soundFinal; }
	
	
	public void hideHighScoreTable()
	{
		m_guiAnimElmNewHeightScore.activate( false, true, true );
	}
}
