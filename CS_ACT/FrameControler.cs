/*
 * Paces a game loop on the UI thread to about 60 frames per second while keeping window messages
 * flowing, and measures the rate it actually reaches. start must be called before the first
 * waitNextFrame. Each waitNextFrame then blocks until the next deadline in nextTime, which is
 * compared in microseconds of the stopwatch.
 */
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace RetroAction.Windows
{
    class FrameControler
    {
        private Stopwatch sw = new Stopwatch();

        /// <summary>
        /// Microseconds per frame: 1,000,000 / 16675 is about 59.97 frames per second.
        /// </summary>
        private const int FRAME_INTERVAL = 16675; // 60Hz

        private long frameCounter;
        private long nextTime; // 次のフレームまで待つべき時間

        private int fps;

        public void start()
        {
            sw.Start();
            this.nextTime = sw.ElapsedTicks + FRAME_INTERVAL;
        }

        public void waitNextFrame()
        {
            this.frameCounter++;

            // 解像度によるけどsleepが1msとかかかることがあるのでDoEventsに置き換えて待つ
            Application.DoEvents();
            while (microSec(sw.ElapsedTicks) < nextTime) {
                // Sleeps only when more than 2 ms remain, because one Sleep(1) can overshoot;
                // nearer the deadline it spins on DoEvents.
                if (nextTime - microSec(sw.ElapsedTicks) > 2000) {
                    Thread.Sleep(1);
                }
                Application.DoEvents();
            }

            // 処理落ちしていた場合に速くなるのを防ぐためにずれを丸める
            if (this.frameCounter % 60 == 0)
            {
                // Every 60 frames the rate comes from the time since the last restart, e.g. 60 *
                // 1000 / 1000 ms = 60; the restart and reset then discard accumulated drift.
                this.fps = (int)(60 * 1000 / sw.ElapsedMilliseconds);
                this.sw.Restart();
                this.nextTime = 0;
            }

            this.nextTime += FRAME_INTERVAL;
            if (microSec(sw.ElapsedTicks) > nextTime) { // nextTimeは目標値だけど、もう実経過時間が目標値を超えていたら無理やり進める。
                nextTime = microSec(sw.ElapsedTicks);
            }
        }

        /// <summary>ティックを1/1,000,000秒単位に変換します</summary>
        public static long microSec(long tick)
        {
            // Uses double so that tick * 1,000,000 cannot overflow long; with Frequency
            // 10,000,000, 166750 ticks give 16675.
            return (long)(tick * 1000.0 * 1000.0 / Stopwatch.Frequency);
        }

        public int getFPS()
        {
            return this.fps;
        }

        public long getFrameCount()
        {
            return this.frameCounter;
        }
    }
}
