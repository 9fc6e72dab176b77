/*
 * A small, weak enemy. Every 16 frames it faces the player, and every 256 frames it jumps if it is
 * grounded. MAX_INERTIAL and ACCERATION are zero, the same settings the other sprites use to stop
 * moving.
 */
using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    class MonsZako : Monster
    {
        public MonsZako(int width = 8, int height = 10)
            : base(width, height)
        {
            MAX_INERTIAL = 0f;
            ACCERATION = 0f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            basicColor = 0xFFFFA500;

            hp = maxhp = 1;
            gold = 5;
            atack = 4;

            // The random start means several of these jump at different times.
            action_counter = randam_offset;
        }


        public override void move()
        {

            if ((action_counter & 0x0F) == 0)
            {
                setDirectionToPlayer();
            }
            if ((action_counter & 0xFF) == 0 && jumpcount == 0)
            {
                // reduceSpeed is cleared and jumpcount set to 1 to start a jump from
                // INITIAL_JUMP_VELOCITY.
                initialVelocity = INITIAL_JUMP_VELOCITY;
                reduceSpeed = 0;
                jumpcount = 1;
            }


            base.move();

        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // While damaged, it is hidden in alternate 4-frame periods.
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xFFA52A2A, 0xFFFFA500, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.FillRectangle(0xFFFFA500, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

            }
        }
    }
}
