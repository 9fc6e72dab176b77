/*
 * A walker that bounces off the player on contact like the basic walker. Every 16 frames it faces
 * the player, but when it is within 50 pixels it turns away half the time, so it keeps backing off
 * and coming back.
 */
using net.norletix.cross;
using RetroAction.util;
using System;

namespace RetroAction.Core.sprite
{
    class MonsReturn : Monster
    {
        public MonsReturn(int width = 18, int height = 12)
            : base(width, height)
        {
            MAX_INERTIAL = 1.0f;
            ACCERATION = 0.2f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            basicColor = 0xFFFFFFE0;

            hp = maxhp = 9;
            gold = 15;
            atack = 8;

        }

        public override void move()
        {
            // Reverses when overlapping the player while facing them.
            if (control.player.spCollisionCheck(this, 0, 0) && isFrontward == (posx < control.player.posx))
            {
                isFrontward = !isFrontward;
            }

            if ((action_counter & 0x0F) == 0)
            {
                setDirectionToPlayer();

                // For example, at 40 pixels away there is a 50% chance each 16-frame check that it
                // faces away from the player.
                if (Math.Abs(posx - control.player.posx) < 50 && rnd.Next(2) == 0)
                {
                    isFrontward = !(posx < control.player.posx);
                }

            }


            base.move();

        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // While damaged, it is hidden in alternate 4-frame periods.
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xFF808000, 0xFFFFFF00, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.FillRectangle(0xFF00BFFF, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

            }
        }
    }
}
