/*
 * A single shared CrossPad whose JoyInfoEx state is set to fixed starting values by Clear.
 */
using net.norletix.cross;

namespace net.norletix.cross.platform.mobile
{ 
    public class VirtualPad : CrossPad
    {
        /// <summary>
        /// The constructor is private, so the static instance from getInstance is the only one.
        /// </summary>
        private VirtualPad()
        {
            Clear();
        }

        ~VirtualPad()
        {

        }

        private static VirtualPad pad = new VirtualPad();
        public static VirtualPad getInstance()
        {
            return pad;
        }
        
        public void Clear()
        {
            // Clears all buttons and sets the POV and every axis back to the same fixed values
            // used at creation.
            JoyInfoEx.dwButtons = 0;
            JoyInfoEx.dwPOV = 16777215;
            JoyInfoEx.dwRpos = 32767;
            JoyInfoEx.dwUpos = 32767;
            JoyInfoEx.dwXpos = 32767;
            JoyInfoEx.dwYpos = 32767;
            JoyInfoEx.dwVpos = 32767;
            JoyInfoEx.dwZpos = 32767;
        }
    }
}
