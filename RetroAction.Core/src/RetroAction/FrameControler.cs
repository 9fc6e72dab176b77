/*
 * Measures logic and draw rates by counting frames. On every 60th frame it turns the stopwatch
 * time since the last measurement into frames per second. It also converts Stopwatch ticks to
 * microseconds.
 */
using System;
using System.Linq;
using System.Diagnostics;

namespace RetroAction
{
    public class FrameControler
    {
        public FrameControler()
        {
            sw_logic.Start();
            sw_draw.Start();
        }

        private const int FRAME_INTERVAL = 16675;
        private long logicFrameCounter;
        private long drawFrameCounter;

        private int logic_fps;
        private int draw_fps;
        private Stopwatch sw_logic = new Stopwatch();
        private Stopwatch sw_draw = new Stopwatch();

        public void nowaitNextLogicFrame()
        {            
            logicFrameCounter++;
            // The rate stays 0 until 60 calls have been made. Example: 60 frames in 1000 ms gives
            // 60000 / 1000 = 60, using integer division.
            if (logicFrameCounter % 60 == 0)
            {
                logic_fps = (int)(60000 / sw_logic.ElapsedMilliseconds);
                sw_logic.Stop();
                sw_logic.Restart();
            }
        }

        public void nowaitNextDrawFrame()
        {
            drawFrameCounter++;
            if (drawFrameCounter % 60 == 0)
            {
                // Adding 0.9 rounds most fractions up: 1020 ms gives 58.82 + 0.9, which truncates
                // to 59. The result is then capped at 60.
                draw_fps = (int)(60000f / sw_draw.ElapsedMilliseconds + 0.9);
                draw_fps = Math.Min(draw_fps, 60);
                sw_draw.Stop();
                sw_draw.Restart();
            }
        }

        public static long microSec(long tick)
        {
            // Multiplies ticks by a million and divides by ticks per second. With a frequency of
            // 10,000,000, 10,000 ticks give 1000.
            return (long)((double)tick * 1000 * 1000 / Stopwatch.Frequency);
        }

        public int getLogicFPS()
        {
            return logic_fps;
        }

        public int getDrawFPS()
        {
            return draw_fps;
        }

        public long getFrameCount()
        {
            return logicFrameCounter;
        }
    }
}
