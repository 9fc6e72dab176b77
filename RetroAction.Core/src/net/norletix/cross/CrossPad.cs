/*
 * Holds one pad state in winmm's JOYINFOEX layout, so that a platform's Update can have
 * joyGetPosEx fill it directly. It decodes buttons, the POV hat and the stick from that state. The
 * base Update leaves the state as it is.
 */
using System.Runtime.InteropServices;

namespace net.norletix.cross
{
    /// <summary>
    /// Game pad state in the layout of winmm's JOYINFOEX.
    /// </summary>
    public class CrossPad
    {
        /// <summary>
        /// The fields are sequential and in native order so the struct can be passed by reference
        /// to winmm.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct JOYINFOEX
        {
            public uint dwSize;
            public uint dwFlags;
            public uint dwXpos;
            public uint dwYpos;
            public uint dwZpos;
            public uint dwRpos;
            public uint dwUpos;
            public uint dwVpos;
            public uint dwButtons;
            public uint dwButtonNumber;
            public uint dwPOV;
            public uint dwReserved1;
            public uint dwReserved2;
        }

        public JOYINFOEX JoyInfoEx;

        public virtual void Update()
        {
        }

        private bool Button(int bit)
        {
            return (JoyInfoEx.dwButtons & (1u << bit)) != 0;
        }

        // POV hat in hundredths of degrees, clockwise from up; other values are centred
        private bool Pov(uint from, uint to)
        {
            uint pov = JoyInfoEx.dwPOV;
            // A range that wraps past zero is taken as from..36000 plus 0..to, so UP (27000, 9000)
            // accepts 31500, 0 and 4500. The bounds themselves are excluded, so exactly 9000 is
            // not UP.
            return pov < 36000 && (from < to ? pov > from && pov < to : pov > from || pov < to);
        }

        public bool ButtonSquare { get { return Button(0); } }
        public bool ButtonCross { get { return Button(1); } }
        public bool ButtonCircle { get { return Button(2); } }
        public bool ButtonTriangle { get { return Button(3); } }
        public bool ButtonL1 { get { return Button(4); } }
        public bool ButtonL2 { get { return Button(6); } }
        public bool ButtonPANEL { get { return Button(13); } }
        public bool Button15 { get { return Button(14); } }
        public bool Button16 { get { return Button(15); } }
        public bool ButtonUP { get { return Button(27) || Pov(27000, 9000); } }
        public bool ButtonRIGHT { get { return Button(28) || Pov(0, 18000); } }
        public bool ButtonDOWN { get { return Button(29) || Pov(9000, 27000); } }
        public bool ButtonLEFT { get { return Button(30) || Pov(18000, 36000); } }
        /// <summary>
        /// The centre value 32767 gives 0, 0 gives about -1, and 65535 gives exactly 1.
        /// </summary>
        public float LeftStickX { get { return ((int)JoyInfoEx.dwXpos - 32767) / 32768f; } }
        public float LeftStickY { get { return ((int)JoyInfoEx.dwYpos - 32767) / 32768f; } }
    }
}
