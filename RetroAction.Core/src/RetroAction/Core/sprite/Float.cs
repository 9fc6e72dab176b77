/*
 * Moves a platform sprite back and forth along a step vector set by setMoving, and carries the
 * player and monsters standing on it. setMoving must run before the first move, because move
 * divides by SHIFT_COUNT_MAX. A rider counts as standing on this platform when its lastOnFloat
 * field points at this instance. The bar image is static and shared, so init must load it before
 * any platform is drawn.
 */
using net.norletix.cross;

namespace RetroAction.Core.sprite
{
    class Float : Sprite
    {
        private int moveX;
        private int moveY;
        private int SHIFT_COUNT_MAX = 120;
        private int anim_offset;

        public Float(int width = 16, int height = 16)
            : base(width, height)
        {
            
        }

        /// <summary>
        /// A shiftmax of zero would make the modulo in move throw. Giving platforms different
        /// offsets shifts where each one is in its back-and-forth cycle.
        /// </summary>
        public void setMoving(int x, int y, int shiftmax, int offset)
        {
            SHIFT_COUNT_MAX = shiftmax;
            anim_offset = offset;
            moveX = x;
            moveY = y;
            isFrontward = true;
        }


        public override void move()
        {

            anim_offset++;

            if (anim_offset % SHIFT_COUNT_MAX == 0)
            {
                isFrontward = !isFrontward;
            }
            // dir is 1 only on odd frames, so the platform moves one step every other frame. For
            // example, with moveX = 2 it covers 2 pixels per two frames.
            int dir = anim_offset & 1;
            float shiftX = isFrontward ? dir * moveX : -dir * moveX;
            float shiftY = isFrontward ? dir * moveY : -dir * moveY;
            shiftPosition(shiftX, shiftY);
            //on float
            if (control.player.lastOnFloat == this)
            {
                // A rider that is on the ground is carried only while the platform rises. The
                // vertical and horizontal shifts are checked against walls separately, so a wall
                // on one axis does not cancel movement on the other.
                if (shiftY < 0 || !control.player.lastOnGround)
                {
                    if (!control.player.wallCollisionCheck(0, shiftY))
                    {
                        control.player.shiftPosition(0, shiftY);
                    }
                    if (!control.player.wallCollisionCheck(shiftX, 0))
                    {
                        control.player.shiftPosition(shiftX, 0);
                    }
                    // moveSword runs after both shifts, so it sees the player's updated position.
                    control.player.moveSword();
                }
            }
            // Monsters are carried under the same rules as the player.
            foreach (Monster monster in control.list_monster)
            {
                if (monster.lastOnFloat == this)
                {
                    if (shiftY < 0 || !monster.lastOnGround)
                    {
                        if (!monster.wallCollisionCheck(0, shiftY))
                        {
                            monster.shiftPosition(0, shiftY);
                        }
                        if (!monster.wallCollisionCheck(shiftX, 0))
                        {
                            monster.shiftPosition(shiftX, 0);
                        }
                    }
                }
            }
        }
        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // posx and posy are the centre of the sprite, so half the draw size is subtracted to
            // get the top-left corner.
            g.DrawImage(bar, (int) posx - startx - draw_width / 2, (int) posy - starty - draw_height/2);

        }

        private static CrossImage bar;
        public static void init()
        {
            bar = CrossResourceLoader.loadImage("etc/bar.png");
        }


    }
}
