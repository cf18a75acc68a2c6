/*
 * Eager singleton that forwards background music and click calls to one ItselfAudio component.
 */
using UnityEngine;


namespace Seltetra
{
public class AudioManagerScript
{
	private bool isDebug=false;

	public ItselfAudio mainAudioScript;
	
	private AudioManagerScript()
	{
		mainAudioScript=GameObject.FindGameObjectWithTag("audio").GetComponent<ItselfAudio>();
	}
	/// <summary>
	/// The instance is built when the class is first used, so an object tagged audio must exist by
	/// then. init can later swap in another component.
	/// </summary>
	private static AudioManagerScript am=new AudioManagerScript(); 
	public void init(GameObject audio)
	{
		mainAudioScript=audio.GetComponent<ItselfAudio>();
	}

	public static AudioManagerScript getInstance()
	{
		return am;
	}
	
	public void playBG(bool isPlay)
	{
		mainAudioScript.playBG(isPlay);
	}
	public void playButton()
	{
		mainAudioScript.playButton();
	}
	public void setBGVolume(float v)
	{
		mainAudioScript.setBGVolume(v);
	}

	/// <summary>
	/// true enables the listener, false disables it, despite the method's name.
	/// </summary>
	public void dispose(bool isEnable)
	{
		mainAudioScript.gameObject.GetComponent<AudioListener>().enabled=isEnable;
	}
}
}
