/*
 * Provides the CocosSharp-backed objects behind CrossPlatform: images, fonts, the shared virtual
 * pad and sound players.
 */
using System;
using net.norletix.cross;
using RetroAction.util;
using RetroAction.Core;

namespace net.norletix.cross.platform.mobile
{
    /// <summary>
    /// Platform specific ResourceLoader class for Cocos2d.
    /// </summary>
    internal class MobileResourceLoader : CrossPlatform
    {

        private static string PATH_IMAGE = "/Resources/Images/";

        public override CrossImage createImage(int w, int h)
        {
            return new CcsImage(w,h);
        }

        public override CrossImage loadImage(string path)
        {
            try
            {
                // Paths are relative to /Resources/Images/. Any exception while creating the
                // sprite returns null instead.
                return new CcsImage(PATH_IMAGE + path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override CrossFont getFont(int size, string fontname = "Arial")
        {
            return new CcsFont(size,fontname);
        }

        public override CrossPad getPad()
        {
            // Every call returns the same pad instance.
            return VirtualPad.getInstance();
        }

        public override CrossSound getSound()
        {
            // Returns a new object on each call, but all of them share CcsSound's static engines
            // and lists.
            return new CcsSound();
        }
    }
}
