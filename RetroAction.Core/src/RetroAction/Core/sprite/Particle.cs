/*
 * A single-pixel sprite thrown by death effects or pops, which lives for LIFE_MAX frames. draw
 * shows it on a random share of frames that shrinks with the remaining life, so it fades out.
 */
using net.norletix.cross;

namespace RetroAction.Core.sprite
{
    class Particle : Sprite
    {
        private uint color = 0xFFD3D3D3;

        const int LIFE_MAX = 100;


        public Particle(int width = 2, int height = 2) : base(width, height)
        {
            MAX_INERTIAL = 2.5F;
            ACCERATION = 0.01F;
            GRAVITY = 0.42F;
            MAX_FALL_SPEED = 6;
            NOCBACK_INERTIAL = 20;

            lost_rest_time = LIFE_MAX;

        }

        public void setRandomJump()
        {
            // The horizontal push is -15 to 14, the upward velocity 0 to 8, and the facing is
            // random.
            inertial_count = rnd.Next(30)-15;
            initialVelocity = rnd.Next(9);
            isFrontward = rnd.Next(2) == 0;
            jumpcount = 1;
        }

        /// <summary>
        /// Throws the particle opposite to the player's facing, with a softer push and half the
        /// gravity.
        /// </summary>
        public void setPopping()
        {
            initialVelocity = rnd.Next(5);
            isFrontward = !control.player.isFrontward;
            inertial_count = isFrontward ? rnd.Next(30) : -rnd.Next(30);
            jumpcount = 1;
            MAX_INERTIAL = 1.5F;
            ACCERATION = 0.05F;
            GRAVITY = 0.21F;

        }

        public override void move()
        {
            lost_rest_time--;
            if (jumpcount == 0)
            {
                // After landing, the horizontal push moves 2 closer to zero each frame.
                inertial_count = (inertial_count < 0) ? inertial_count + 2 : inertial_count - 2;
            }
            base.move();
        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // A particle is shown with probability lost_rest_time / 100. At 50 frames left it
            // appears on about half the frames, and at 0 or less it is never drawn.
            if (rnd.Next(LIFE_MAX) < lost_rest_time)
            {
                g.SetPixel((int)(posx - startx), (int)(posy - starty), color);
            }
        }

        public void setColor(uint c)
        {
            color = c;
        }

    }
}
