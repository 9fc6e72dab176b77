/*
 * A tougher version of the small jumping enemy, with more hp, gold and attack and a higher jump
 * velocity of 5.0. It faces the player every 16 frames and jumps every 256 frames when grounded.
 */
using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    class MonsZako2 : Monster
    {
        public MonsZako2(int width = 8, int height = 10)
            : base(width, height)
        {
            MAX_INERTIAL = 0f;
            ACCERATION = 0f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 5.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            basicColor = 0xFFFFA500;

            hp = maxhp = 12;
            gold = 25;
            atack = 15;

            // The random start spreads the jumps of different instances apart.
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
                // The jump starts from the higher INITIAL_JUMP_VELOCITY set above.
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
                DrawingUtility.FillRectangleWithBorder(g, 0xFF800000, 0xFFCD5C5C, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.FillRectangle(0xFFCD5C5C, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

            }

        }
    }
}
