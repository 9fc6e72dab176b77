/*
 * Gives the Windows Forms build its GDI+ images and fonts, the shared winmm joystick and an MCI
 * sound player, with images read from Resources/Images next to the executable.
 */
using System;
using System.Drawing;
using System.IO;

namespace net.norletix.cross.platform.windows
{
    /// <summary>
    /// Platform specific ResourceLoader class for Windows Forms.
    /// </summary>
    public class WindowsResourceLoader : CrossPlatform
    {
        private static string PATH_IMAGE = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Images");

        public override CrossImage createImage(int w, int h)
        {
            return new GdiImage(new Bitmap(w, h));
        }

        public override CrossImage loadImage(string path)
        {
            try
            {
                // The file is copied into a new Bitmap and then disposed, so it is not left
                // locked; a missing or unreadable file gives null.
                using (Image file = Image.FromFile(Path.Combine(PATH_IMAGE, path)))
                {
                    return new GdiImage(new Bitmap(file));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override CrossFont getFont(int size, string fontname = "Arial")
        {
            return new GdiFont(size, fontname);
        }

        public override CrossPad getPad()
        {
            return JoyPad.getInstance();
        }

        public override CrossSound getSound()
        {
            // Returns a new object on each call, but its state is static, so all of them share one
            // set of opened sounds.
            return new WindowsSound();
        }
    }

    /// <summary>
    /// Font for GDI+; a family that is not installed is substituted by GDI+.
    /// </summary>
    public class GdiFont : CrossFont
    {
        public Font font;

        public GdiFont(int size, string fontName) : base(fontName, size)
        {
            // The size is in pixels, not points.
            font = new Font(fontName, size, GraphicsUnit.Pixel);
        }
    }
}
