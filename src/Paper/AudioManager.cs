/*
 * Paper.AudioManagerScript is a singleton front for one ItselfAudio component, and init must
 * supply it before any forwarding call, since each one dereferences it. Button, win and numbered
 * effect sounds play only when Exchange.effectSound is 1 and isDebug is false. Background playback
 * checks only isDebug, while volume, stopping, the smile sound and effect loading are forwarded
 * without checks. Exchange holds static settings shared across scenes, such as swfName.
 */
using UnityEngine;

namespace Paper
{
    public class AudioManagerScript
    {
        private AudioManagerScript() { }

        private static AudioManagerScript am = new AudioManagerScript();

        public void init(GameObject audio)
        {
            mainAudioScript = audio.GetComponent<ItselfAudio>();
        }

        public static AudioManagerScript getInstance()
        {
            return am;
        }

        bool isDebug = false;

        public ItselfAudio mainAudioScript = null;

        public void setEffectCommon(AssetBundle bundle)
        {
            mainAudioScript.setEffectCommon(bundle);
        }
        public void playEffect(int i)
        {
            if (!isDebug)
            {
                if (Exchange.effectSound == 1)
                {
                    mainAudioScript.playEffect(i);
                }
            }
        }
        public void stopEffect()
        {
            mainAudioScript.stopEffect();
        }
        public void playWin()
        {
            if (!isDebug)
            {
                if (Exchange.effectSound == 1)
                {
                    mainAudioScript.playWin();
                }
            }
        }

        public void playBG(bool isPlay)
        {
            if (!isDebug)
            {
                mainAudioScript.playBG(isPlay);
            }
        }

        public void playButton()
        {
            if (!isDebug)
            {
                if (Exchange.effectSound == 1)
                {
                    mainAudioScript.playButton();
                }
            }
        }

        public void setBGVolume(float v)
        {
            mainAudioScript.setBGVolume(v);
        }
        public void playRoleSmile()
        {
            mainAudioScript.playRoleSmile();
        }

    }

    public class Exchange
    {
        public static int bgSound = 1;
        public static int effectSound = 1;
        public static GameObject visibleGO = null;
        public static bool isFirst = true;
        public static bool isShowProductIcon = false;
        public static bool isPlayMovie = false;
        public static string all2ToB = "unity4";
        /// <summary>
        /// 0 makes the home screen show its doors; values in the 100s, 200s and 300s pick clip
        /// offsets and the finish-statistic age group in PanelGame.
        /// </summary>
        public static int swfName = 0;
        public static float map1SavePosY = 0;
        public static float map2SavePosY = 0;
        public static float map3SavePosY = 0;

        public static bool isOpenPay = false;
    }
}
