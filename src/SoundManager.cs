/*
 * Keeps one scene-persistent object that plays a looping background track chosen per scene or per
 * bundle, and tracks the audio sources used for effects. init picks a prefab through
 * findCorrespondMusic and either loads it at once or sets CHANGE_CLIP, so LateUpdate fades the
 * current track out before loadMusic swaps the new one in. Each frame LateUpdate runs two state
 * machines. The mute channel (INCREASE/REDUCTION) scales music between m_reductionVolume and 1,
 * and the music state fades toward m_currMusicVolume only while the mute channel is DISABLED. The
 * same pass fades sources given to addReductionSound and prunes finished effect sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	public float m_speedOnVolume = 0.01f;
	public float m_speedOffVolume = 0.01f;

	public float m_speedReductionVolume = 0.1f;
	
	public float m_speedIncreaseVolume = 0.1f;
	
	public float m_reductionVolume = 0.2f;
	
	private StateMusic m_stateMusic = StateMusic.INCREASE_VOLUME;
	
	private StateMuteMusic m_stateMuteMusic = StateMuteMusic.DISABLED;
	
	/// <summary>
	/// Multiplier applied on top of m_currMusicVolume. LateUpdate ramps it between
	/// m_reductionVolume and 1.
	/// </summary>
	private float	m_muteChannelVolumeMusic	= 1.0f;
	
	/// <summary>
	/// Parallel to m_musicPrefabsForBundles: name i selects prefab i.
	/// </summary>
	public string[]			m_bundleLevelNames;
	public GameObject[]		m_musicPrefabsForBundles;
	
	public bool				m_isDelayInit		= false;
	
	// массив уровней для загрузки соответствующей музыки прописывается
	public string[]			m_levelNames;
	/// <summary>
	/// Parallel to m_levelNames by index.
	/// </summary>
	public GameObject[]		m_musicPrefabsForLevel;
	
	// текущий звук музыки
	private GameObject 		m_currPrefabMusicGO	= null;
	/// <summary>
	/// Live instance of the track. Its name is set to the prefab's name so init can tell whether
	/// the wanted track is already playing.
	/// </summary>
	private GameObject 		m_loadedMusicGO		= null;
	
	// текущий звук фоновой музыки
	private float			m_currMusicVolume;
	
	// текущая громкость игровых эффектов
	private float			m_currSoundVolume;
	
	/// <summary>
	/// Frames LateUpdate skips after loadMusic before fading starts; loadMusic sets it to 2.
	/// </summary>
	private int				m_timerFirstUpdate;
	
	// все активные аудио источники звука
	List<AudioSource>		m_soundSources;
	
	/// <summary>
	/// Sources that lose 10 volume units per second, then are stopped and removed.
	/// </summary>
	List<AudioSource>		m_soundSourceReduction;

	/// <summary>
	/// Extra speed for the INCREASE mute ramp. quietMusic sets it.
	/// </summary>
	private float	m_speedIncreaseVolumeAdditive	= 0.0f;

	// синглтон
	private static SoundManager m_Instance;
	public static SoundManager getInstance()
	{
		return m_Instance;
	}
	/// <summary>
	/// The first instance wins. A later one only logs, and its Awake still runs on.
	/// </summary>
	private void initSingleton()
	{
		if(!m_Instance) {
			m_Instance = this;
		}
		else {
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	public enum StateMusic
	{
		PLAY = 0,
		INCREASE_VOLUME,
		REDUCTION_VOLUME,
		CHANGE_CLIP
	}
	
	public enum StateMuteMusic
	{
		ENABLED = 0,
		DISABLED,
		
		INCREASE,
		REDUCTION
	}
	
	// Use this for initialization
	void Awake() {
		initSingleton();
		DontDestroyOnLoad( this );
		
		m_speedIncreaseVolumeAdditive	= 0.0f;
		m_reductionVolume	= 0.2f;
		
		m_soundSources = new List<AudioSource>();
		m_soundSourceReduction = new List<AudioSource>();
		
		m_isDelayInit			= false;
	}

	// global script LateUpdate(). После всех обновлений списка объектов
	// LateUpdate() вызывается когда все остальные отработали
	void LateUpdate () {
		// Dividing by timeScale makes fades run in real time: a deltaTime of 0.01 at timeScale 0.5
		// gives 0.02.
		float deltaTime = Time.deltaTime / Time.timeScale;
		
		// не обновляем в такой ситуации , так как скачет adios
		if(m_loadedMusicGO!=null && deltaTime < 0.5f) {
			if(m_timerFirstUpdate<=0) {
				switch(m_stateMuteMusic) {
				case StateMuteMusic.INCREASE:
					m_muteChannelVolumeMusic += (m_speedIncreaseVolume + m_speedIncreaseVolumeAdditive) * deltaTime;
					if(m_muteChannelVolumeMusic > 1.0f) {
						m_muteChannelVolumeMusic = 1.0f;
						m_stateMuteMusic = StateMuteMusic.DISABLED;
					}
					setMuteVolumeMusic(m_muteChannelVolumeMusic);
					break;
				case StateMuteMusic.REDUCTION:
					m_muteChannelVolumeMusic -= m_speedReductionVolume * deltaTime;
					if(m_muteChannelVolumeMusic < m_reductionVolume) {
						m_muteChannelVolumeMusic = m_reductionVolume;
						m_stateMuteMusic = StateMuteMusic.DISABLED;
					}
					setMuteVolumeMusic(m_muteChannelVolumeMusic);
					break;
				// The music state advances only while the mute ramp is idle.
				case StateMuteMusic.DISABLED:
					switch(m_stateMusic) {
					case StateMusic.INCREASE_VOLUME:
						
						// Lerping toward a target 1 above m_currMusicVolume crosses it in finite
						// time. For example, volume 0, target 0.8, speed 0.01 and step 0.02 give t
						// 0.0002 and 1.8*0.0002 = 0.00036.
						float volume = Mathf.Lerp(m_loadedMusicGO.audio.volume, m_currMusicVolume + 1.0f, m_speedOnVolume * deltaTime);
						if(volume >= m_currMusicVolume) {
							m_stateMusic = StateMusic.PLAY;
							volume = m_currMusicVolume;
						}
						
						m_loadedMusicGO.audio.volume = volume * m_muteChannelVolumeMusic;
						break;
					case StateMusic.CHANGE_CLIP:
						// Aiming below zero makes the volume cross 0, which loads the queued
						// prefab.
						volume = Mathf.Lerp(m_loadedMusicGO.audio.volume, -1.2f, m_speedOffVolume * deltaTime);
						if(volume < 0.0f) {
							loadMusic(m_currPrefabMusicGO);
						}
						else {
							m_loadedMusicGO.audio.volume = volume * m_muteChannelVolumeMusic;
						}
						break;
					
					case StateMusic.REDUCTION_VOLUME:
						// Aims 0.5 below the target so the fade down reaches it.
						volume = Mathf.Lerp(m_loadedMusicGO.audio.volume, m_currMusicVolume - 0.5f, m_speedOnVolume * deltaTime);
						if(volume <= m_currMusicVolume) {
							m_stateMusic = StateMusic.PLAY;
							volume = m_currMusicVolume;
						}
						
						m_loadedMusicGO.audio.volume = volume * m_muteChannelVolumeMusic;
						break;
					}
					break;
				}
			}
			else {
				m_timerFirstUpdate--;
			}
		}
		
		// After each Remove, i is stepped back so the element that shifts into slot i is not
		// skipped.
		for(int i=0; i<m_soundSourceReduction.Count; i++) {
			AudioSource source = m_soundSourceReduction[i];
			if(source.volume > 0.0f && source.isPlaying)
			{
				float volume = source.volume - 10.0f * deltaTime;
				
				if(volume < 0.0f) {
					volume = 0.0f;
				}
				
				source.volume = volume;
			}
			else {
				source.Stop();
				i--;
				m_soundSourceReduction.Remove(source);
			}
		}
		
		// Drops null sources and sources that stopped while unmuted. Sources muted by soundPause
		// stay so soundResume can restart them.
		for(int i=0; i<m_soundSources.Count; i++) {
			AudioSource source = m_soundSources[i];
			
			if(source!=null) {
				if(!source.isPlaying && !source.mute) {
					i--;
					m_soundSources.Remove(source);
				}
			}
			else {
				i--;
				m_soundSources.Remove(source);
			}
		}
	}
	
	public void init() {
		// Does nothing while m_isDelayInit is true. With no track loaded, it loads the found
		// prefab. With a different name, it queues a fade-out. With the same name, the track plays
		// on.
		if(m_isDelayInit==false) {
			// поиск музыкального трека
			m_currPrefabMusicGO = findCorrespondMusic();
			
			if(m_loadedMusicGO == null) {
				if(m_currPrefabMusicGO != null)
					loadMusic(m_currPrefabMusicGO);
			}
			else if(m_currPrefabMusicGO != null && m_currPrefabMusicGO.name != m_loadedMusicGO.name) {
				m_stateMusic = StateMusic.CHANGE_CLIP;
			}
			
			// чистка списков
			m_soundSourceReduction.Clear();
			m_soundSources.Clear();
		}
	}
	
	// находим музыку в списке в соответствии с текущим уровнем
	public GameObject findCorrespondMusic() {
		// Level names are checked first, then bundle names. The first match wins, and null means
		// none matched.
		int i = 0;
		foreach(string name in m_levelNames) {
			if(name == Application.loadedLevelName) {
				return m_musicPrefabsForLevel[i];
			}
			i++;
		}
		
		i = 0;
		foreach(string name in m_bundleLevelNames) {
			if(name == LevelSystem.getInstance().getCurrentBundleName()) {
				return m_musicPrefabsForBundles[i];
			}
			i++;
		}
		
		return null;
	}
	
	// загрузка музыки по префабу
	public void loadMusic(GameObject musicObject) {
		// Replaces any current instance. The new one starts playing at volume 0, and
		// INCREASE_VOLUME fades it in.
		if(m_loadedMusicGO != null) {
			Destroy(m_loadedMusicGO);
		}
		
		m_loadedMusicGO = (GameObject) Instantiate(musicObject);
		DontDestroyOnLoad(m_loadedMusicGO);
		
		m_loadedMusicGO.audio.loop = true;
		m_loadedMusicGO.name = musicObject.name;
		
		m_loadedMusicGO.audio.Play();
		m_loadedMusicGO.audio.volume = 0.0f;
		
		m_stateMusic = StateMusic.INCREASE_VOLUME;
		
		m_timerFirstUpdate = 2;
	}
	
	/// <summary>
	/// true ramps down to m_reductionVolume, not silence. false restarts playback and ramps back to
	/// 1.
	/// </summary>
	public void muteMusic(bool _enabled) {
		if(_enabled) {
			m_stateMuteMusic = StateMuteMusic.REDUCTION;
		}
		else {
			m_loadedMusicGO.audio.Play();
			m_stateMuteMusic = StateMuteMusic.INCREASE;
		}
	}
	
	/// <summary>
	/// Updates both the multiplier and the live source volume.
	/// </summary>
	private void setMuteVolumeMusic(float volume) {
		m_muteChannelVolumeMusic = volume;
		m_loadedMusicGO.audio.volume = m_currMusicVolume * m_muteChannelVolumeMusic;
	}
	
	// громкость фоновой музыки
	public void setMusicVolume(float volume) {
		m_currMusicVolume = volume;
		if(m_loadedMusicGO) {
			m_loadedMusicGO.audio.volume = m_currMusicVolume * m_muteChannelVolumeMusic;
		}
	}
	
	// громкость ффектов звука
	public void setSoundVolume(float volume) {
		m_currSoundVolume = volume;
		
		foreach(AudioSource source in m_soundSources) {
			source.volume = volume;
		}
	}
	
	public float getSoundVolume() {
		return m_currSoundVolume;
	}
	
	public float getMusicVolume() {
		return m_currMusicVolume;
	}
	
	// добавляем новый  источник в список активных аудио звуков
	public void addActiveSound(AudioSource source) {
		// Keeps the list free of duplicates.
		if(m_soundSources.Contains(source) == false) {
			m_soundSources.Add(source);
		}
	}
	
	public void removeActiveSound(AudioSource source) {
		m_soundSources.Remove(source);
	}
	
	// сделаем паузу звука эффектов
	public void soundPause() {
		for(int i=0; i<m_soundSources.Count; i++) {
			AudioSource source = m_soundSources[i];
			if((source.isPlaying) && (source.enabled == true)) {
				source.Pause();
				source.mute = true;
			}
			else {
				m_soundSources.Remove(source);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Calls Play on every enabled source, not only on paused ones.
	/// </summary>
	public void soundResume() {
		for(int i=0; i<m_soundSources.Count; i++) {
			AudioSource source = m_soundSources[i];
			if(source.enabled == true) {
				source.Play();
				source.mute = false;
			}
			else {
				m_soundSources.Remove(source);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Works like muteMusic without calling Play, and sets the extra speed for the INCREASE ramp.
	/// </summary>
	public void quietMusic(bool enable, float speedIncreaseVolumeAdditive = 0.0f) {
		if(enable) {
			m_stateMuteMusic = StateMuteMusic.REDUCTION;
		}
		else {
			m_stateMuteMusic = StateMuteMusic.INCREASE;
		}
		
		m_speedIncreaseVolumeAdditive = speedIncreaseVolumeAdditive;
	}
	
	/// <summary>
	/// No duplicate check, unlike addActiveSound.
	/// </summary>
	public void addReductionSound(AudioSource source) {
		m_soundSourceReduction.Add(source);
	}
	
	public StateMuteMusic getStateMuteMusic() {
		return m_stateMuteMusic;
	}
}
