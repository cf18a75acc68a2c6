/*
 * Owns the sound sources and survives scene loads through DontDestroyOnLoad in Awake. Background
 * music and numbered effects each use one fixed AudioSource, so a new effect stops the previous
 * one. Win, button and smile sounds each add a fresh AudioSource, which a coroutine destroys once
 * the clip length has passed, so overlapping presses play side by side.
 */
using UnityEngine;
using System.Collections;

namespace Paper
{
    public class ItselfAudio : MonoBehaviour
    {
        public AudioSource m_AudioBG;
        public AudioSource m_AudioEffect;

        public AudioClip win;
        public AudioClip buttonPress;
        public AudioClip smile;
        
        public AudioClip[] effects;

        void Start()
        {

        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        IEnumerator waitToDestroy(AudioSource au)
        {
            yield return new WaitForSeconds(au.clip.length);
            Destroy(au);
        }

        IEnumerator waitToDestroyAdd(AudioSource au, float t)
        {
            yield return new WaitForSeconds(au.clip.length + t);
            Destroy(au);
        }
        public void setEffectCommon(AssetBundle bundle)
        {
            for (int i = 1;i <= 2; i++)
            {
				// Loads the assets named 1 and 2 into effects[0] and effects[1], so the array
				// needs at least two slots.
				effects[i-1] = bundle.LoadAsset(i +"") as AudioClip;
            }
        }
        public void playWin()
        {
            AudioSource au = gameObject.AddComponent<AudioSource>();
            au.clip = win;
            au.Play();
            StartCoroutine(waitToDestroy(au));
        }
        public void playButton()
        {
            AudioSource au = gameObject.AddComponent<AudioSource>();
            au.clip = buttonPress;
            au.Play();
            StartCoroutine(waitToDestroy(au));
        }
        public void setBGVolume(float v)
        {
            m_AudioBG.volume = v;
        }
        public void playBG(bool isPlay)
        {
            if (isPlay)
            {
                // Skipping Play when the track is already playing keeps it from restarting at the
                // beginning.
                if (!m_AudioBG.isPlaying)
                {
                    m_AudioBG.Play();
                }
            }
            else
            {
                m_AudioBG.Stop();
            }
        }
        public void playRoleSmile()
        {
            AudioSource au = gameObject.AddComponent<AudioSource>();
            au.clip = smile;
            au.Play();
            StartCoroutine(waitToDestroy(au));
        }
        public void playEffect(int i)
        {
            m_AudioEffect.Stop();
            m_AudioEffect.clip = null;
            // Effects are numbered from 1: playEffect(2) plays effects[1].
            m_AudioEffect.clip = effects[i-1];
            m_AudioEffect.Play();
        }
        public void stopEffect()
        {
            m_AudioEffect.Stop();
            m_AudioEffect.clip = null;
        }

    }

}
