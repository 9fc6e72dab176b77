/*
 * A large, heavy monster that otherwise moves like the base Monster. It picks a direction toward
 * the player only once every 256 frames, and only when grounded.
 */
using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    class MonsBigman : Monster
    {
        public MonsBigman(int width = 18, int height = 22)
            : base(width, height)
        {
            MAX_INERTIAL = 0.4f;
            ACCERATION = 0.12f;
            GRAVITY = 0.42f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            hp = maxhp = 10;
            gold = 30;
            atack = 5;

            // The random start spreads different bigmen across different points of the 256-frame
            // cycle.
            action_counter = randam_offset;
        }

        public override void move()
        {
            if ((action_counter & 0xFF) == 0 && jumpcount == 0)
            {
                // The chosen direction lasts up to 256 frames, so the monster can walk past the
                // player before it turns.
                isFrontward = posx < control.player.posx;
            }

            base.move();

        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // While damaged, the drawing is hidden in alternate 4-frame periods.
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xFF0000FF, 0xFFADD8E6, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.FillRectangle(0xFFADD8E6, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);
            }
        }
    }
}
