/*
 * A monster on a 180-frame cycle. At the start of each cycle it reverses direction. For the first
 * 60 frames its hit box is 10 by 24, and for the remaining 120 it is flat at 10 by 4.
 */
using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    class MonsSlime : Monster
    {
        public MonsSlime(int width = 18, int height = 12)
            : base(width, height)
        {
            MAX_INERTIAL = 0.5f;
            ACCERATION = 0.05f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            basicColor = 0xFF90EE90;

            hp = maxhp = 12;
            gold = 22;
            atack = 12;

        }

        /// <summary>
        /// dh takes 10 pixels off the drawn height in the tall phase. The box is then drawn 14 tall
        /// while the hit box is 24.
        /// </summary>
        private int dh = 0;
        public override void move()
        {
            if (action_counter % 180 == 0)
            {
                isFrontward = (!isFrontward);
            }
            if (action_counter % 180 < 60)
            {
                // The size is set before base.move, so this frame's movement and collisions use
                // the current shape.
                hit_width = draw_width = 10;
                hit_height = draw_height = 24;
                dh = 10;
            }
            else
            {
                hit_width = draw_width = 10;
                hit_height = draw_height = 4;
                dh = 0;
            }

            base.move();

        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                // While damaged, it is hidden in alternate 4-frame periods.
                DrawingUtility.FillRectangleWithBorder(g, 0xFF556B2F, 0xFFADFF2F, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height - dh);
                g.FillRectangle(0xFF00BFFF, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

            }
        }
    }
}
