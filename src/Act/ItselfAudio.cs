/*
 * Plays the game's sounds from a component kept alive across scene loads: each short cue gets its
 * own temporary AudioSource, while background music and narration reuse the two assigned sources.
 */
using System.Collections;
using UnityEngine;

namespace Act{
	//播放游戏音乐
		public class ItselfAudio : MonoBehaviour {
	
			public AudioSource m_AudioBG;
			public AudioSource m_AudioEffects;
			public AudioClip win = null;
			public AudioClip next = null;
			public AudioClip buttonPress = null;
			public AudioClip[] effects;
			
			void Start () {

			}
	
			// Update is called once per frame
			void Update () {

			}

			void Awake(){
				DontDestroyOnLoad(gameObject);
			}


			/// <summary>
			/// Waits for the clip's full length and then removes the temporary source, so
			/// overlapping cues can play together without sources piling up.
			/// </summary>
			private IEnumerator waitToDestroy(AudioSource au){
				yield return new WaitForSeconds(au.clip.length);
				Destroy(au);
			}

			public void playNext(){
				AudioSource au = gameObject.AddComponent<AudioSource>();
				au.clip = next;
				au.Play();
				StartCoroutine(waitToDestroy(au));
			}

			public void playWin(){
				AudioSource au = gameObject.AddComponent<AudioSource>();
				au.clip = win;
				au.Play();
				StartCoroutine(waitToDestroy(au));
			}

			public void playButton(){
				AudioSource au = gameObject.AddComponent<AudioSource>();
				au.clip = buttonPress;
				au.Play();
				StartCoroutine(waitToDestroy(au));
			}

			public void playBG(bool isPlay){

				if(isPlay){
					if(!m_AudioBG.isPlaying){
						m_AudioBG.Play();
					}

				}else{
					m_AudioBG.Stop();
				}
			}

			public void setEffectCommon(AssetBundle bundle){
				// Slot i-1 receives the bundle asset named after i, so three slots load "1", "2"
				// and "3"; an asset that is not an AudioClip leaves null in its slot.
				for (int i = 1;i<=effects.Length;i++)
				{
					effects [i-1] = bundle.LoadAsset (i + "") as AudioClip;
				}
			}
			public void playEffectCommon(int i){
				m_AudioEffects.Stop ();
				m_AudioEffects.clip = effects [i - 1];
				m_AudioEffects.Play ();
			}
			public void stopEffectCommon(){
				m_AudioEffects.Stop ();
			}
		}
}
