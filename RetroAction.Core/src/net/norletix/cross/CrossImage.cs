/*
 * Defines the drawing surface every platform implements. The translation is kept here, and
 * implementations add it to destination positions. Also holds the font description and the
 * 0xAARRGGBB colour packing that the game passes to the surface.
 */
namespace net.norletix.cross
{
    /// <summary>
    /// Platform independent image: each platform draws on its own surface.
    /// </summary>
    public abstract class CrossImage
    {
        public int Width { get; protected set; }
        public int Height { get; protected set; }

        // translate offsets added to every drawing position
        protected int tx;
        protected int ty;

        /// <summary>
        /// Offsets add up: TranslateTransform(5, 3) followed by (-5, -3) returns to the
        /// untranslated origin.
        /// </summary>
        public virtual void TranslateTransform(int dx, int dy)
        {
            tx += dx;
            ty += dy;
        }

        public abstract void DrawImage(CrossImage img, int posx, int posy);
        public abstract void DrawImage(CrossImage img, int posx, int posy, int sposx, int sposy, int sw, int sh);
        /// <summary>
        /// The destination size w, h comes before the source rectangle, so the source part is
        /// scaled to fit.
        /// </summary>
        public abstract void DrawImage(CrossImage img, int posx, int posy, int w, int h, int sx, int sy, int sw, int sh);
        public abstract void DrawImageHReverse(CrossImage img, int posx, int posy);
        public abstract void DrawLine(uint color, int sx, int sy, int dx, int dy);
        public abstract void DrawRectangle(uint color, int sx, int sy, int w, int h);
        public abstract void FillRectangle(uint color, int sx, int sy, int w, int h);
        public abstract void SetPixel(int x, int y, uint color);

        /// <summary>horizontal: 0 left, 1 centre, 2 right; vertical: 0 top, 1 centre, 2 bottom</summary>
        public abstract void DrawString(string st, CrossFont font, uint color, int posx, int posy, int horizontal = 1, int vertical = 1);
        /// <summary>
        /// The text is placed within the w by h rectangle, and the alignment defaults to top-left
        /// here instead of centred.
        /// </summary>
        public abstract void DrawString(string st, CrossFont font, uint color, int posx, int posy, int w, int h, int horizontal = 0, int vertical = 0);
    }

    public class CrossFont
    {
        public string fontName;
        public int size;

        public CrossFont(string fontName, int size)
        {
            this.fontName = fontName;
            this.size = size;
        }
    }

    public class CrossColor
    {
        /// <summary>0xAARRGGBB</summary>
        public static uint getColor(int r, int g, int b, int a = 255)
        {
            // Each component is masked to 8 bits, so 300 becomes 44; r 255, g 128, b 0 gives
            // 0xFFFF8000.
            return (uint)((a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF));
        }
    }
}
