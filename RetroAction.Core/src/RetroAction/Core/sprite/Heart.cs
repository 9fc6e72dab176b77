/*
 * A pickup that bounces with shrinking height, then stops and blinks before its lifetime ends. The
 * constructor reads img_hart.Width, so init must run before the first Heart is created.
 */
using net.norletix.cross;
using RetroAction.util;
using System.Linq;

namespace RetroAction.Core.sprite
{
    class Heart : Sprite
    {
        private static CrossImage img_hart;
        public const int LIFE_MAX = 600;

        private int bound_count = 3;
        private int anim_offset;

        public Heart(int width = 8, int height = 8)
            : base(width, height)
        {
            MAX_INERTIAL = 0.25f;
            ACCERATION = 0.02f;

            // lost_rest_time counts down one per frame in move, starting from LIFE_MAX.
            lost_rest_time = LIFE_MAX;
            initialVelocity = 6 + rnd.Next(3);

            draw_width = img_hart.Width;
            draw_height = img_hart.Height;
            hp = 10;
        }

        public override void move()
        {
            lost_rest_time--;

            base.move();
            // After each landing the heart bounces again with a smaller velocity: bound_count 3, 2
            // and 1 give 6, 4 and 2.
            if (jumpcount == 0 && bound_count > 0)
            {
                jumpcount = 1;
                initialVelocity = bound_count * 2;
                bound_count--;
            }
            //stop from 2nd bound
            if (jumpcount == 0)
            {
                // Once the bounces are used up, horizontal motion is zeroed, so the heart stays
                // where it lands.
                inertial_count = 0;

                MAX_INERTIAL = 0f;
                ACCERATION = 0f;
            }
        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            fcount += anim_offset;
            // In the last 50 frames the heart is drawn only on even frames, so it blinks.
            if (lost_rest_time > 50 || ((fcount & 1) == 0))
            {
                g.DrawImage(img_hart, (int)posx - startx - draw_width / 2, (int)posy - starty - draw_height / 2);
            }
        }

        public static void init()
        {
            img_hart = CrossResourceLoader.loadImage("etc/hart.png");
        }
    }
}
