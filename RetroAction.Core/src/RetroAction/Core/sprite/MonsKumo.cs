/*
 * A monster that drops straight down when the player comes within 32 pixels horizontally, then
 * climbs back at half speed. A line from initial_posy to its current position is drawn. jumpcount
 * counts the depth of the drop and isFrontward means it is going down. move does not call the base
 * method, so it runs its own damage, invincibility and action timers and never falls under
 * gravity.
 */
using net.norletix.cross;
using RetroAction.util;
using System;

namespace RetroAction.Core.sprite
{
    class MonsKumo : Monster
    {
        public MonsKumo(int width = 12, int height = 16)
            : base(width, height)
        {
            MAX_INERTIAL = 1.0f;
            ACCERATION = 0.2f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            basicColor = 0xFFC0C0C0;

            hp = maxhp = 6;
            gold = 20;
            atack = 10;
        }

        public override void move()
        {
            // The trigger is checked once every 32 frames, and only while the monster is back at
            // rest.
            if ((action_counter & 0x1F) == 0 && Math.Abs(posx - control.player.posx) < 32 && jumpcount == 0)
            {
                isFrontward = true;
                jumpcount = 1;
            }
            if (jumpcount > 0)
            {
                if (isFrontward)
                {
                    jumpcount++;
                    // jumpcount climbs from 1 to 40, which takes 39 frames of 2 pixels each: a
                    // 78-pixel drop. It then falls back from 39 to 0, moving up 2 pixels only on
                    // even ticks. That ends exactly at the start height after about 78 frames.
                    if (jumpcount == 40)
                    {
                        isFrontward = false;
                        jumpcount--;
                    }
                    posy += 2;
                }
                else
                {
                    if ((action_counter & 1) == 0)
                    {
                        jumpcount--;
                        posy -= 2;
                    }
                }
            }
            // These counters are counted down here because Monster.move and Sprite.move are
            // skipped.
            if (damaged_count > 0)
            {
                damaged_count--;
            }
            if (muteki_count > 0)
            {
                muteki_count--;
            }
            action_counter++;

        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xFFC0C0C0, 0xFF778899, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                // A pink centre marks the drop; blue marks waiting or climbing.
                if (jumpcount > 0 && isFrontward)
                {
                    g.FillRectangle(0xFFFFB6C1, (int)(posx - startx - 2), (int)(posy - starty), 4, 4);
                }
                else
                {
                    g.FillRectangle(0xFFADD8E6, (int)(posx - startx - 2), (int)(posy - starty), 4, 4);
                }
            }
            // The line is drawn even during the damage flicker.
            g.DrawLine(0xFFFFFFFF, (int)posx - startx, (int)initial_posy - starty - draw_height / 2, (int)posx - startx, (int)posy - starty - draw_height / 2);
        }
    }
}
