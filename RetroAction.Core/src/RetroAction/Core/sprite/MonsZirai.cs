/*
 * A stationary one-hit monster that pulses in size. move is empty, so it skips gravity and the
 * action timer.
 */
using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    class MonsZirai : Monster
    {
        public MonsZirai(int width = 10, int height = 10)
            : base(width, height)
        {
            MAX_INERTIAL = 0f;
            ACCERATION = 0f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            basicColor = 0xFFFFB6C1;

            hp = maxhp = 1;
            gold = 15;
            atack = 15;

            action_counter = randam_offset;
        }

        /// <summary>
        /// Doing nothing here keeps the sprite fixed where it was placed.
        /// </summary>
        public override void move()
        {
        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                // The size alternates every 4 frames. For example, with a 10 by 10 hit box, frames
                // 0 to 3 draw 10 by 10 and frames 4 to 7 draw 12 by 12.
                draw_width = hit_width + (int)((fcount >> 2) & 1) * 2;
                draw_height = hit_height + (int)((fcount >> 2) & 1) * 2;

                DrawingUtility.FillRectangleWithBorder(g, 0xFFFF00FF, 0xFFFFB6C1, (int)(posx - startx - draw_width/2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.FillRectangle(0xFFFF6347, (int)(posx - startx - 2), (int)(posy - starty - 2), 4, 4);

            }
        }
    }
}
