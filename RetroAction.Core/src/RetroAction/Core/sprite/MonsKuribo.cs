/*
 * A basic walker that uses the base Monster movement. It turns around when it touches the player
 * while facing them.
 */
using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    class MonsKuribo : Monster
    {
        public MonsKuribo(int width = 10, int height = 14)
            : base(width, height)
        {
            MAX_INERTIAL = 0.35f;
            ACCERATION = 0.12f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            basicColor = 0xFFFF0000;

            hp = maxhp = 2;
            gold = 8;
            atack = 5;

        }

        public override void move()
        {
            // isFrontward matching posx < player.posx means the monster faces the player. If it is
            // overlapping the player in that state, it reverses, which makes it bounce away on
            // contact.
            if (control.player.spCollisionCheck(this, 0, 0) && isFrontward == (posx < control.player.posx))
            {
                isFrontward = !isFrontward;
            }

            base.move();

        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // While damaged, it is hidden in alternate 4-frame periods.
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xFF8B0000, 0xFFFF0000, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.FillRectangle(0xFFFF0000, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

            }
        }
    }
}
