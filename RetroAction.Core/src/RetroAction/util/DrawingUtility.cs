/*
 * Draws numbers from small bitmap digit images and fills rectangles with a border on a CrossImage.
 * init must load the images before drawNumber runs.
 */
using System;
using net.norletix.cross;
using RetroAction.Core;

namespace RetroAction.util
{
    class DrawingUtility
    {
        private static CrossImage img_colon;
        private static CrossImage[] img_nums = new CrossImage[10];

        public static CrossImage img_fps;

        public static void FillRectangleWithBorder(CrossImage g, uint fill, uint border, int x, int y, int w, int h)
        {
            g.FillRectangle(fill, x, y, w, h);
            g.DrawRectangle(border, x, y, w, h);
        }
        
        public static void init()
        {
            img_colon = CrossResourceLoader.loadImage("num/num_10.png");
            img_fps = CrossResourceLoader.loadImage("num/fps.png");
            for (int i = 0; i < img_nums.Length; i++)
            {
                img_nums[i] = CrossResourceLoader.loadImage("num/num_" + i + ".png");
            }
        }

        public static void drawNumber(CrossImage g, int posx, int posy, string st, bool right = true)
        {
            // Each character advances 6 pixels, and when right is true the text ends at posx.
            // Example: "12:3" at posx 100 is drawn at 76, 82, 88 and 94.
            int start = (right ? st.Length * 6 : 0);

            for (int i = 0; i < st.Length; i++)
            {
                if (Char.IsNumber(st[i]))
                {
                    g.DrawImage(img_nums[int.Parse(st[i] + "")], posx + i * 6 - start, posy);
                }
                else
                {
                    // Any character that is not a digit is drawn with the colon image.
                    g.DrawImage(img_colon, posx + i * 6 - start, posy);
                }
            }
        }
    }
}
