/*
 * Plays background music and sound effects through two static CocosSharp audio engines. Names such
 * as "bgm1" and "se1" map to files under /Resources/Sounds/. Music loops through update: playBGM
 * records an end time from a per-track length, and once update's time passes it, the track starts
 * again. All state is static, so every instance shares the same engines, lists and timers.
 */
using System.Collections.Generic;
using CocosSharp;

namespace net.norletix.cross.platform.mobile
{
    /// <summary>
    /// Sound class for CocosSharp
    /// </summary>
    internal class CcsSound : CrossSound
    {

        private static Dictionary<string, string> bgmList = new Dictionary<string, string>();
        private static Dictionary<string, string> seList = new Dictionary<string, string>();
        private static CCAudioEngine engineSE = null;
        private static CCAudioEngine engineBGM = null;

        private static int seCount = 0;

        private static long currentTime = 0;
        private static long loopEndTime = 0;
        private static string loopBGM = "";

        private static int[] bgmLengthSec;

        public override void init(string[] bgmPath, string[] sePath, int[] loopLength = null)
        {
            // A second init is ignored while the music engine exists, so the first lists stay in
            // use. After Dispose, init runs again.
            if (engineBGM != null)
            {
                // already set
                return;
            }
            bgmList = new Dictionary<string, string>();
            seList = new Dictionary<string, string>();
            bgmLengthSec = loopLength;
            string prefix = "/Resources/Sounds/";
            for (int i = 0; i < bgmPath.Length; i++)
            {
                // Keys are one-based, so bgmPath[0] becomes "bgm1".
                bgmList.Add("bgm" + (i + 1), prefix + bgmPath[i]);
            }
            for (int i = 0; i < sePath.Length; i++)
            {
                seList.Add("se" + (i + 1), prefix + sePath[i]);
            }

            seCount = 0;

            engineSE = new CCAudioEngine();
            foreach (string key in seList.Keys)
            {
                engineSE.PreloadEffect(seList[key]);
            }
            engineBGM = new CCAudioEngine();
            foreach (string key in bgmList.Keys)
            {
                engineBGM.PreloadBackgroundMusic(bgmList[key]);
            }
        }

        public override void update(long time)
        {
            currentTime = time;
            // This also fires on the first update before any music is set, when loopBGM is empty.
            // playBGM then only stops music and pushes the end time far ahead.
            if (currentTime > loopEndTime)
            {
                playBGM(loopBGM);
            }
        }

        public override void initSE()
        {
            // Resets the play count, then disposes and rebuilds the effects engine and preloads
            // every effect again.
            seCount = 0;
            if (engineSE != null)
            {
                engineSE.End();
                engineSE.Dispose();
                engineSE = new CCAudioEngine();
                foreach (string key in seList.Keys)
                {
                    engineSE.PreloadEffect(seList[key]);
                }
            }
        }

        public override void initBGM()
        {
            if (engineBGM != null)
            {
                engineBGM.End();
                engineBGM.Dispose();
                engineBGM = new CCAudioEngine();
                foreach (string key in bgmList.Keys)
                {
                    engineBGM.PreloadBackgroundMusic(bgmList[key]);
                }
            }
        }

        public override void pause()
        {
            if (engineBGM != null)
            {
                engineBGM.PauseBackgroundMusic();
            }
            if (engineSE != null)
            {
                engineSE.PauseAllEffects();
            }
        }

        public override void resume()
        {
            if (engineBGM != null)
            {
                engineBGM.ResumeBackgroundMusic();
            }
            if (engineSE != null)
            {
                engineSE.ResumeAllEffects();
            }
        }

        /// <summary>
        /// Class destructor for the CcsSound class
        /// </summary>
        ~CcsSound()
        {
            // Because the engines are static, finalizing any instance disposes them for all
            // instances.
            Dispose();
        }

        /// <summary>
        /// Dispose of object resources.
        /// </summary>
        public override void Dispose()
        {
            if (engineBGM != null)
            {
                engineBGM.Dispose();
                engineBGM = null;
            }
            if (engineSE != null)
            {
                engineSE.Dispose();
                engineSE = null;
            }
        }

        // BGM

        public override void playBGM(string name)
        {
            this.stopBGM();
            if (bgmList.ContainsKey(name))
            {
                loopBGM = name;
                // The digits after "bgm" index bgmLengthSec directly and are multiplied by 60. For
                // "bgm2" with bgmLengthSec[2] = 90 at time 1000, the track restarts once update
                // sees a time above 6400.
                loopEndTime = currentTime + bgmLengthSec[int.Parse(name.Substring(3))] * 60;
                engineBGM.PlayBackgroundMusic(bgmList[name],false);
            }
        }
        
        public override void stopBGM()
        {
            if (engineBGM != null)
            {
                engineBGM.StopBackgroundMusic(false);
            }
            // Pushes the restart 65535 × 60 = 3,932,100 time units ahead, so update leaves a
            // stopped track alone.
            loopEndTime = currentTime + 65535L * 60;
        }

        public override void playSE(string name)
        {
            if (seList.ContainsKey(name))
            {
                if (engineSE != null)
                {
                    engineSE.PlayEffect(seList[name],false);
                }
                // On the 1001st play, the effect starts first. The engine is then rebuilt and a
                // garbage collection is forced, which leaves the count at 1.
                if (seCount >= 1000)
                {
                    initSE();
                    System.GC.Collect();
                }
                seCount++;
            }
        }
    }
}
