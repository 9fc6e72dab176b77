/*
 * Draws on a GDI+ Bitmap for the cross-platform game code. Every drawing call adds the inherited
 * tx/ty translation to its destination and goes through one Graphics object, which is created on
 * first use and kept for the image's life. Colours arrive as 0xAARRGGBB and map straight to
 * Color.FromArgb. Pens, brushes and string formats are made per call and disposed at once. Source
 * images must also be GdiImage, since each draw reads their Bitmap.
 */
using System.Drawing;

namespace net.norletix.cross.platform.windows
{
    /// <summary>
    /// Image class for GDI+: draws on its bitmap.
    /// </summary>
    public class GdiImage : CrossImage
    {
        public Bitmap image;
        private Graphics graphics;

        public GdiImage(Bitmap bitmap)
        {
            image = bitmap;
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        /// <summary>
        /// Created lazily, so an image that is only ever drawn from never gets a Graphics.
        /// </summary>
        private Graphics g
        {
            get
            {
                if (graphics == null)
                {
                    graphics = Graphics.FromImage(image);
                }
                return graphics;
            }
        }

        private static Color convertColor(uint c)
        {
            // The unchecked cast keeps the bits: 0xFF0000FF becomes -16776961, which is opaque
            // blue.
            return Color.FromArgb((int)c);
        }

        private static StringFormat getFormat(int horizontal, int vertical)
        {
            // Index 0 is Near, 1 is Center and 2 is Far; any other value throws
            // IndexOutOfRangeException.
            StringAlignment[] align = { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
            return new StringFormat { Alignment = align[horizontal], LineAlignment = align[vertical] };
        }

        public override void DrawImage(CrossImage img, int posx, int posy)
        {
            // The destination has the source's own size, so nothing is scaled; an img that is not
            // a GdiImage gives null here and the access throws.
            g.DrawImage((img as GdiImage).image, new Rectangle(posx + tx, posy + ty, img.Width, img.Height));
        }

        public override void DrawImage(CrossImage img, int posx, int posy, int sposx, int sposy, int sw, int sh)
        {
            // Copies the source rectangle unscaled by giving sw, sh as both the destination and
            // the source size; here the source position comes before the size, unlike the
            // nine-argument form.
            DrawImage(img, posx, posy, sw, sh, sposx, sposy, sw, sh);
        }

        public override void DrawImage(CrossImage img, int posx, int posy, int w, int h, int sx, int sy, int sw, int sh)
        {
            g.DrawImage((img as GdiImage).image, new Rectangle(posx + tx, posy + ty, w, h), new Rectangle(sx, sy, sw, sh), GraphicsUnit.Pixel);
        }

        public override void DrawImageHReverse(CrossImage img, int posx, int posy)
        {
            int x = posx + tx;
            int y = posy + ty;
            // The three points are where the source's upper-left, upper-right and lower-left
            // corners go, so swapping the first two mirrors the image within the same box: width
            // 16 at x 10 puts the source's left edge at 26 and its right edge at 10.
            Point[] dest = { new Point(x + img.Width, y), new Point(x, y), new Point(x + img.Width, y + img.Height) };
            g.DrawImage((img as GdiImage).image, dest);
        }

        public override void DrawLine(uint color, int sx, int sy, int dx, int dy)
        {
            using (Pen pen = new Pen(convertColor(color)))
            {
                g.DrawLine(pen, sx + tx, sy + ty, dx + tx, dy + ty);
            }
        }

        public override void DrawRectangle(uint color, int sx, int sy, int w, int h)
        {
            using (Pen pen = new Pen(convertColor(color)))
            {
                // GDI+ outlines a rectangle one pixel wider and taller than asked, so w-1, h-1
                // makes the outline cover the same w by h pixels as FillRectangle.
                g.DrawRectangle(pen, sx + tx, sy + ty, w - 1, h - 1);
            }
        }

        public override void FillRectangle(uint color, int sx, int sy, int w, int h)
        {
            using (SolidBrush brush = new SolidBrush(convertColor(color)))
            {
                g.FillRectangle(brush, sx + tx, sy + ty, w, h);
            }
        }

        public override void SetPixel(int x, int y, uint color)
        {
            // Uses a 1x1 fill rather than Bitmap.SetPixel, so the translation applies and alpha is
            // blended as in the other calls.
            FillRectangle(color, x, y, 1, 1);
        }

        public override void DrawString(string st, CrossFont font, uint color, int posx, int posy, int horizontal = 1, int vertical = 1)
        {
            using (SolidBrush brush = new SolidBrush(convertColor(color)))
            using (StringFormat format = getFormat(horizontal, vertical))
            {
                // With the defaults 1, 1 the text is centred on the point.
                g.DrawString(st, (font as GdiFont).font, brush, new PointF(posx + tx, posy + ty), format);
            }
        }

        public override void DrawString(string st, CrossFont font, uint color, int posx, int posy, int w, int h, int horizontal = 0, int vertical = 0)
        {
            using (SolidBrush brush = new SolidBrush(convertColor(color)))
            using (StringFormat format = getFormat(horizontal, vertical))
            {
                // With the defaults 0, 0 the text starts at the rectangle's top-left and wraps
                // within it.
                g.DrawString(st, (font as GdiFont).font, brush, new RectangleF(posx + tx, posy + ty, w, h), format);
            }
        }
    }
}
