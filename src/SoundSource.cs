using UnityEngine;

/// <summary>
/// A named sound effect on an object. play() plays one of m_clips, picked at random, or the
/// AudioSource's own clip when m_clips is empty, at the sound volume of SoundManager, and
/// registers the AudioSource there so the effects volume, pause and resume reach it.
/// </summary>
public class SoundSource : MonoBehaviour
{
	public string m_name;
	public AudioClip[] m_clips;
	public AudioSource m_audioSource;

	void Awake()
	{
		findSource();
	}

	// Takes the AudioSource set in the inspector, else the object's own, else adds one.
	private void findSource()
	{
		if(!m_audioSource)
		{
			m_audioSource = GetComponent<AudioSource>();
		}
		if(!m_audioSource)
		{
			m_audioSource = gameObject.AddComponent<AudioSource>();
		}
	}

	public void play()
	{
		findSource();

		if(m_clips != null && m_clips.Length > 0)
		{
			m_audioSource.clip = m_clips[Random.Range(0, m_clips.Length)];
		}

		SoundManager soundManager = SoundManager.getInstance();
		m_audioSource.volume = soundManager.getSoundVolume();
		soundManager.addActiveSound(m_audioSource);

		m_audioSource.Play();
	}

	public void stop()
	{
		findSource();
		m_audioSource.Stop();
	}

	public void setPitch(float pitch)
	{
		findSource();
		m_audioSource.pitch = pitch;
	}
}
