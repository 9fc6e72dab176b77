/*
 * Implements CrossImage on CocosSharp. An image is either an off-screen render texture created
 * from a size or a sprite loaded from a file, and it is drawn by positioning that node and calling
 * Visit. Lines, rectangles and pixels are batched into a static pool of 16 CCDrawNode objects.
 * Each image or text draw first calls DNodeNext, which flushes pending shapes so they end up
 * beneath what follows. The static init must run before DrawString, and loadFont must run after
 * init for the overload that takes a box size.
 */
using System.Collections.Generic;
using CocosSharp;

namespace net.norletix.cross.platform.mobile
{
    /// <summary>
    /// Image class for CocosSharp
    /// </summary>
    internal class CcsImage : CrossImage
    {

        public CCRenderTexture texture;
        public CCSprite sprite;

        public CcsImage(int w, int h)
        {
            CCSizeI size = new CCSizeI(w, h);
            // Creates a w×h render target with no depth buffer. Its sprite becomes this image's
            // drawable, so drawing this image into another one works the same way as drawing a
            // loaded image.
            texture = new CCRenderTexture(
                new CCSize(size.Width, size.Height),
                new CCSize(size.Width, size.Height),
                CCSurfaceFormat.Color,
                CCDepthFormat.None,
                CCRenderTargetUsage.DiscardContents
            );
            Width = w;
            Height = h;
            texture.Sprite.IgnoreAnchorPointForPosition = true;
            texture.Sprite.ScaleY = -1;
            texture.Sprite.IsAntialiased = false;
            sprite = texture.Sprite;

            // The draw node pool is built on the first sized image after init has set it to null.
            // All images share it.
            if (gdnode == null)
            {
                gdnode = new CCDrawNode[16];
                for (int i = 0; i < gdnode.Length; i++)
                {
                    gdnode[i] = new CCDrawNode();
                }
            }
        }

        public CcsImage(string path)
        {
            sprite = new CCSprite(path);
            Width = (int)sprite.ContentSize.Width;
            Height = (int)sprite.ContentSize.Height;
            sprite.IgnoreAnchorPointForPosition = true;
            sprite.ScaleY = -1;
            sprite.IsAntialiased = false;
        }

        /// <summary>
        /// Class destructor for the CcsImage class
        /// </summary>
        ~CcsImage()
        {
            texture = null;
            sprite = null;
        }

        private CCPoint getPoint(int x, int y)
        {
            // Adds tx and ty plus a half-pixel shift. With tx and ty at 0, (10, 20) becomes (9.5,
            // 20.5).
            return new CCPoint(x + tx - 0.5f, y + ty + 0.5f);
        }

        private CCPoint getPointOrg(int x, int y)
        {
            return new CCPoint(x + tx, y + ty);
        }

        private CCRect getRect(int x, int y, int w, int h)
        {
            return new CCRect(x + tx, y + ty, w, h);
        }

        public override void DrawImage(CrossImage img, int posx, int posy)
        {
            DNodeNext();
            // The source image's own sprite is moved and visited, so a single sprite serves every
            // draw of that image.
            CCNode drawn = (img as CcsImage).sprite;
            drawn.Position = getPoint(posx, posy);
            drawn.Visit();
        }

        public override void DrawImageHReverse(CrossImage img, int posx, int posy)
        {
            DNodeNext();
            CCNode drawn = (img as CcsImage).sprite;
            // The mirror is reset to 1 after the visit, because later draws reuse the same sprite.
            drawn.ScaleX = -1;
            drawn.Position = getPoint(posx, posy);
            drawn.Visit();
            drawn.ScaleX = 1;
        }

        public override void DrawImage(CrossImage img, int posx, int posy, int sposx, int sposy, int sw, int sh)
        {
            DNodeNext();
            CCSprite drawn = (img as CcsImage).sprite;
            drawn.Position = getPoint(posx, posy);
            // The sprite is narrowed to the source rectangle for this one visit. It is then
            // restored to the full image size, because every later draw of the image reuses it.
            drawn.TextureRectInPixels = new CCRect(sposx, sposy, sw, sh);
            drawn.ContentSize = new CCSize(sw, sh);
            drawn.Visit();
            drawn.TextureRectInPixels = new CCRect(0, 0, img.Width, img.Height);
            drawn.ContentSize = new CCSize(img.Width, img.Height);
        }

        public override void DrawImage(CrossImage img, int posx, int posy, int w, int h, int sx, int sy, int sw, int sh)
        {
            DNodeNext();
            CCSprite drawn = (img as CcsImage).sprite;
            drawn.Position = getPoint(posx, posy);
            drawn.TextureRectInPixels = new CCRect(sx, sy, sw, sh);
            // Shows the source rectangle sx, sy, sw, sh with a content size of w×h, then restores
            // the full-image rectangle and size.
            drawn.ContentSize = new CCSize(w, h);
            drawn.Visit();
            drawn.TextureRectInPixels = new CCRect(0, 0, img.Width, img.Height);
            drawn.ContentSize = new CCSize(img.Width, img.Height);
        }

        private static CCDrawNode[] gdnode;
        private static int gdnodeCount;
        // Draw node for drawing line or rectangle.
        private static CCDrawNode currentGDNode;
        private static bool gnodeDrawn;

        private CCColor4B convertColor4(uint c)
        {
            // Reads the colour as 0xAARRGGBB. For example, 0x80FF0000 gives red 255, green 0, blue
            // 0 and alpha 128.
            return new CCColor4B((byte)(c >> 16), (byte)(c >> 8), (byte)(c), (byte)(c >> 24));
        }

        private CCColor3B convertColor3(uint c)
        {
            return new CCColor3B((byte)(c >> 16), (byte)(c >> 8), (byte)c);
        }

        public override void DrawLine(uint color, int sx, int sy, int dx, int dy)
        {
            currentGDNode.DrawLine(getPoint(sx,sy),getPoint(dx,dy), 0.9f, convertColor4(color), CCLineCap.Butt);
            gnodeDrawn = true;
        }

        public override void DrawRectangle(uint color, int sx, int sy, int w,int h)
        {
            // The outline is moved down 1 and shrunk by 1 in each direction, with a transparent
            // fill. For example, (0, 0, 10, 5) becomes x 0, y 1, 9 by 4 before tx and ty are
            // added.
            currentGDNode.DrawRect(getRect(sx,sy+1,w-1,h-1), CCColor4B.Transparent, 0.1f, convertColor4(color));
            gnodeDrawn = true;
        }

        public override void FillRectangle(uint color, int sx, int sy, int w, int h)
        {
            currentGDNode.DrawRect(getRect(sx, sy, w, h), convertColor4(color));
            gnodeDrawn = true;
        }

        public override void SetPixel(int x, int y, uint color)
        {
            currentGDNode.DrawRect(getRect(x, y, 1, 1), convertColor4(color));
            gnodeDrawn = true;
        }
        public void DNodeReset()
        {
            // Starts a frame's batching at the first node. It must run before any shape call,
            // because currentGDNode stays null until then.
            gdnodeCount = 0;
            currentGDNode = gdnode[gdnodeCount];
            currentGDNode.Clear();
            gnodeDrawn = false;
        }
        public void DNodeNext()
        {
            // Runs only when shapes were added since the last flush. It visits them, moves to the
            // next of the 16 nodes (wrapping from 15 back to 0), and clears that node for new
            // shapes.
            if (gnodeDrawn)
            {
                currentGDNode.Visit();
                gdnodeCount = (gdnodeCount + 1) % gdnode.Length;
                currentGDNode = gdnode[gdnodeCount]; 
                currentGDNode.Clear();
                gnodeDrawn = false;
            }
        }

        private static Dictionary<string, CCLabel> labelDic;
        public static CCLabel label;

        public override void DrawString(string st, CrossFont font, uint color, int posx, int posy, int horizontal = 0, int vertical = 0)
        {
            DNodeNext();
            CCLabel drawn = null;
            // One label is cached per position, so text drawn again at the same spot reuses the
            // same node. The font name is fixed when that label is created; later calls change
            // only the text, size, anchor and colour.
            string key = "f" + posx + ":" + posy;
            if (labelDic.ContainsKey(key))
            {
                drawn = labelDic[key];
            }
            else
            {
                drawn = new CCLabel("init", font.fontName, font.size);
            }

            CCPoint anchor = new CCPoint();
            // horizontal 0, 1 and 2 map to anchor X 0, 0.5 and 1. vertical 0, 1 and 2 map to
            // anchor Y 1, 0.5 and 0. Any other value leaves the coordinate at 0.
            if (horizontal == 0) { anchor.X = 0; }
            else if (horizontal == 1) { anchor.X = 0.5f; }
            else if (horizontal == 2) { anchor.X = 1; }
            if (vertical == 0) { anchor.Y = 1; }
            else if (vertical == 1) { anchor.Y = 0.5f; }
            else if (vertical == 2) { anchor.Y = 0; }
            drawn.Text = st;
            drawn.SystemFontSize = font.size;
            drawn.AnchorPoint = anchor;
            drawn.Color = convertColor3(color);
            drawn.Position = getPoint(posx, posy);
            drawn.ScaleY = -1;
            drawn.Visit();
            if (!labelDic.ContainsKey(key))
            {
                labelDic.Add(key,drawn);
            }
        }

        public static void loadFont()
        {
            // Creates the single label used by the box-sized DrawString, with a fixed font file at
            // size 10.
            label = new CCLabel("init", "PixelMplus10-Regular.ttf", 10);
        }

        public static void init()
        {
            label = null;
            gdnode = null;
            labelDic = new Dictionary<string, CCLabel>();
        }

        public override void DrawString(string st, CrossFont font, uint color, int posx, int posy, int w, int h, int horizontal = 0, int vertical = 0)
        {
            DNodeNext();
            CCPoint anchor = new CCPoint();
            if (horizontal == 0) { anchor.X = 0; }
            else if (horizontal == 1) { anchor.X = 0.5f; }
            else if (horizontal == 2) { anchor.X = 1; }
            if (vertical == 0) { anchor.Y = 1; }
            else if (vertical == 1) { anchor.Y = 0.5f; }
            else if (vertical == 2) { anchor.Y = 0; }
            // Uses the shared label from loadFont, so font.fontName has no effect here. The text
            // is laid out inside a w×h box.
            label.Text = st;
            label.SystemFontSize = font.size;
            label.AnchorPoint = anchor;
            label.Color = convertColor3(color);
            label.Position = getPoint(posx, posy);
            label.Dimensions = new CCSize(w, h);
            label.IsAntialiased = false;
            label.ScaleY = -1;
            label.Visit();
        }
    }
}
