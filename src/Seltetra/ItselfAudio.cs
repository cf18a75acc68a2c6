/*
 * Plays background music and click sounds from one object that survives scene loads.
 */
using UnityEngine;
using System.Collections;
namespace Seltetra{
public class ItselfAudio : MonoBehaviour 
{
	public AudioSource m_AudioBG;
	public  AudioClip button;
	
	void Start () {
	}
	void Awake()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);
	}
	private IEnumerator waitToDestroy(AudioSource au)
	{
		yield return new WaitForSeconds(au.clip.length);
		Destroy(au);
	}
	private IEnumerator waitToDestroyAdd(AudioSource au,float t)
	{
		yield return new WaitForSeconds(au.clip.length+t);
		Destroy(au);
	}
	
	public void playButton()
	{
		// A fresh AudioSource per click lets rapid clicks overlap. Each source is destroyed after
		// its clip's length.
		AudioSource au=this.gameObject.AddComponent<AudioSource>();
		au.clip=button;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}
	public void setBGVolume(float v)
	{
		m_AudioBG.volume=v;
	}
	public void playBG(bool isPlay)
	{
		if(isPlay)
		{
			// Skips Play when the track is already playing, so repeated playBG(true) calls do not
			// restart it.
			if(!m_AudioBG.isPlaying)
			{
				m_AudioBG.Play();
			}
		}
		else
		{
			m_AudioBG.Stop();
		}
	}
}
}
