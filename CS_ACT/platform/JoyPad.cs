using System;
using System.Runtime.InteropServices;

namespace net.norletix.cross.platform.windows
{
    /// <summary>
    /// Keys of the keyboard that stand for pad buttons.
    /// </summary>
    public class Keyboard
    {
        public enum KEY { z, x, c, space, f, d, s, g }
    }

    /// <summary>
    /// Joystick padNumber through winmm, merged with the keyboard.
    /// </summary>
    public class JoyPad : CrossPad
    {
        public static uint padNumber;

        // bit of each Keyboard.KEY: z Cross, x Circle, c Square, space L1, f up, d down, s left, g right
        private static readonly int[] KEY_BITS = { 1, 2, 0, 4, 27, 29, 30, 28 };
        private const uint JOY_RETURNALL = 0xFF;

        [DllImport("winmm.dll")]
        private static extern int joyGetPosEx(uint uJoyID, ref JOYINFOEX pji);

        private static JoyPad pad = new JoyPad();
        private bool[] keys = new bool[KEY_BITS.Length];
        private bool joystickAvailable = true;

        private JoyPad()
        {
            StickClear();
        }

        public static JoyPad getInstance()
        {
            return pad;
        }

        public void KeyboardSet(int key, bool down)
        {
            // key is a Keyboard.KEY value, 0 to 7, and indexes KEY_BITS.
            keys[key] = down;
        }

        public void StickClear()
        {
            JoyInfoEx = new JOYINFOEX();
            // Neutral state: POV 0xFFFF is centered, and 32767 is the middle of the 0 to 65535
            // axis range.
            JoyInfoEx.dwPOV = 0xFFFF;
            JoyInfoEx.dwXpos = 32767;
            JoyInfoEx.dwYpos = 32767;
        }

        public override void Update()
        {
            // Cleared each frame so a failed read leaves a neutral stick; the keyboard bits are
            // ORed in afterwards, merging both sources.
            StickClear();
            if (joystickAvailable)
            {
                try
                {
                    // Set before every call, since StickClear replaces the whole struct.
                    JoyInfoEx.dwSize = (uint)Marshal.SizeOf(typeof(JOYINFOEX));
                    JoyInfoEx.dwFlags = JOY_RETURNALL;
                    if (joyGetPosEx(padNumber, ref JoyInfoEx) != 0)
                    {
                        StickClear();
                    }
                }
                catch (Exception e)
                {
                    // no joystick driver (winmm): the keyboard alone drives the pad
                    joystickAvailable = false;
                    // The joystick is never tried again after this.
                    StickClear();
                    Console.WriteLine("[JoyPad] joystick not available: " + e.GetType().Name);
                }
            }
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i])
                {
                    JoyInfoEx.dwButtons |= 1u << KEY_BITS[i];
                }
            }
        }
    }
}
