/*
 * Plays background music and effects through MCI command strings. init opens each file once under
 * the aliases bgm1..bgmN and se1..seN, and the other methods refer to those aliases by name. All
 * state is static, so every instance shares it. The music loops by time rather than by MCI
 * notification: update must be fed the game clock at 60 units per second, and it restarts the
 * current track once the track's length has passed.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace net.norletix.cross.platform.windows
{
    /// <summary>
    /// Sound class for Windows: the files under Resources/Sounds played through winmm's MCI.
    /// </summary>
    public class WindowsSound : CrossSound
    {
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        private static extern int mciSendString(string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback);

        private static bool available = true;
        private static bool initialized = false;
        private static int bgmCount;
        private static int seCount;

        private static long currentTime = 0;
        private static long loopEndTime = 0;
        private static string loopBGM = "";

        private static int[] bgmLengthSec;

        private static void mci(string command)
        {
            if (!available)
            {
                return;
            }
            try
            {
                mciSendString(command, null, 0, IntPtr.Zero);
            }
            catch (Exception e)
            {
                // After the first failed call, for example with no winmm on the system, every
                // later command is skipped.
                available = false;
                Console.WriteLine("[Sound] winmm not available, no sound: " + e.GetType().Name);
            }
        }

        public override void init(string[] bgmPath, string[] sePath, int[] loopLength = null)
        {
            if (initialized)
            {
                // already set
                return;
            }
            initialized = true;
            // Indexed by the 1-based alias number, so entry 0 goes unused and playBGM needs
            // bgmCount + 1 entries.
            bgmLengthSec = loopLength;
            bgmCount = bgmPath.Length;
            seCount = sePath.Length;
            string prefix = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Sounds");
            for (int i = 0; i < bgmPath.Length; i++)
            {
                mci("open \"" + Path.Combine(prefix, bgmPath[i]) + "\" type mpegvideo alias bgm" + (i + 1));
            }
            for (int i = 0; i < sePath.Length; i++)
            {
                mci("open \"" + Path.Combine(prefix, sePath[i]) + "\" type mpegvideo alias se" + (i + 1));
            }
        }

        private static int number(string name, string kind, int count)
        {
            int n;
            // With count 5, "bgm3" gives 3, while "bgm0", "bgm6" or "bgmx" give 0, which callers
            // treat as no such sound.
            if (name.StartsWith(kind) && int.TryParse(name.Substring(kind.Length), out n) && n >= 1 && n <= count)
            {
                return n;
            }
            return 0;
        }

        public override void update(long time)
        {
            currentTime = time;
            if (currentTime > loopEndTime)
            {
                // Replays the same track from the start once time passes its end.
                playBGM(loopBGM);
            }
        }

        public override void initSE()
        {
            for (int i = 1; i <= seCount; i++)
            {
                mci("stop se" + i);
            }
        }

        public override void initBGM()
        {
            stopBGM();
        }

        public override void pause()
        {
            mci("pause " + loopBGM);
        }

        public override void resume()
        {
            mci("resume " + loopBGM);
        }

        public override void Dispose()
        {
            mci("close all");
            // Lets a later init open the files again.
            initialized = false;
        }

        public override void playBGM(string name)
        {
            this.stopBGM();
            int n = number(name, "bgm", bgmCount);
            if (n > 0)
            {
                loopBGM = name;
                // Converts seconds to clock units: a 90 s track started at time 1000 ends at 6400,
                // so the update with 6401 replays it.
                loopEndTime = currentTime + bgmLengthSec[n] * 60L;
                mci("play " + name + " from 0");
            }
        }

        public override void stopBGM()
        {
            if (loopBGM != "")
            {
                mci("stop " + loopBGM);
            }
            // Pushes the loop end 65535 s ahead so update does not restart the stopped track;
            // loopBGM keeps its name for pause and resume.
            loopEndTime = currentTime + 65535L * 60;
        }

        public override void playSE(string name)
        {
            if (number(name, "se", seCount) > 0)
            {
                // from 0 restarts an effect that is already playing rather than overlapping it.
                mci("play " + name + " from 0");
            }
        }
    }
}
