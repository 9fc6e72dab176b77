/*
 * A ranged monster on a 256-frame cycle. At tick 0 it jumps if it is grounded, at tick 60 it fires
 * a Bullet2 if it is on screen, and every 16 frames it turns to face the player. action_counter
 * starts at a random offset, so several archers do not act together. Monster.move advances the
 * counter.
 */
using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    class MonsArcher2 : Monster
    {
        public MonsArcher2(int width = 10, int height = 14)
            : base(width, height)
        {
            MAX_INERTIAL = 0.2f;
            ACCERATION = 0.12f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;

            basicColor = 0xFF20B2AA;

            hp = maxhp = 24;
            gold = 35;
            atack = 16;

            action_counter = randam_offset;
        }

        public override void move()
        {
            // Masking with 0xFF is action_counter modulo 256.
            if ((action_counter & 0xFF) == 0 && jumpcount == 0)
            {
                initialVelocity = INITIAL_JUMP_VELOCITY;
                reduceSpeed = 0;
                jumpcount = 1;
            }
            //shoot
            if ((action_counter & 0xFF) == 60 && onScreen())
            {
                // The bullet goes into list_monster, so it is updated and drawn along with the
                // monsters.
                generateBullet();
            }

            base.move();

            //turn around
            if ((action_counter & 0x0F) == 0)
            {
                // Facing is updated after base.move, so the new direction applies from the next
                // frame's movement.
                if (posx < control.player.posx)
                {
                    isFrontward = true;
                }
                else
                {
                    isFrontward = false;
                }
            }

        }

        protected void generateBullet()
        {
            Bullet bullet2 = new Bullet2(9, 2);
            bullet2.setPosition(posx, posy);
            bullet2.isFrontward = isFrontward;
            control.list_monster.Add(bullet2);
        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // While damaged, the sprite is hidden in alternate 4-frame periods, which makes it
            // flicker.
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xFF20B2AA, 0xFF90EE90, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                // The 4-pixel eye sits on whichever side the monster is facing.
                g.FillRectangle(0xFF228B22, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

            }
        }
    }
}
