/*
 * Eagerly created singleton that forwards every sound request to one ItselfAudio component; init
 * must run with the GameObject carrying that component before any play, stop or set call, because
 * the reference stays null until then.
 */
using UnityEngine;

namespace Act{
	public class AudioManagerScript {
		
		private bool isDebug = false;
		
		private AudioManagerScript(){

		}
		 
		/// <summary>
		/// Built once when the class is first used, and getInstance always returns this same
		/// object.
		/// </summary>
		private static AudioManagerScript am = new AudioManagerScript();

		public ItselfAudio mainAudioScript = null;
		
		public void init(GameObject audio){
			mainAudioScript = audio.GetComponent<ItselfAudio>();
		}
		
		public static AudioManagerScript getInstance(){
			return am;
		}
		
		//播放购买下一个道具音效
		public void playNext(){
			mainAudioScript.playNext();
		}
		
		//游戏中获胜播放音效
		public void playWin(){
			mainAudioScript.playWin();
		}
		
		//播放游戏背景音乐
		public void playBG(bool isPlay){
			mainAudioScript.playBG(isPlay);		
		}
		//点击按钮播放音效
		public void playButton(){
			mainAudioScript.playButton();		
		}
		/**
		 * 公共有声绘本播放音效
		 */
		public void playEffectCommon(int i){
			mainAudioScript.playEffectCommon(i);
		}
		/**
		 * 停止公共有声绘本音效
		 */
		public void stopEffectCommon(){
			mainAudioScript.stopEffectCommon();
		}
		/**
		 * 设置公共有声绘本音效
		 */
		public void setEffectCommon(AssetBundle bundle){
			mainAudioScript.setEffectCommon (bundle);
		}
	}
}
