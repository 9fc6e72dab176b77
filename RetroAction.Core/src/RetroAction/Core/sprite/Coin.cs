/*
 * Implements the bouncing coin. The eight animation frames are shared and loaded by init. Each
 * move counts down the lifetime and re-bounces the coin on landing, with each bounce lower than
 * the last, until bound_count reaches zero.
 */
using net.norletix.cross;
using CocosSharp;

using RetroAction.util;



namespace RetroAction.Core.sprite
{
#pragma warning disable 1591

    class Coin : Sprite
    {
        /// <summary>
        /// Until init runs, the array holds only nulls, so init must run before any coin is drawn.
        /// </summary>
        private static CrossImage[] img_coins = new CrossImage[8];

		public static void init(){
			img_coins = new CrossImage[8];
			for (int i = 0; i< img_coins.Length; i++){
				img_coins[i] = CrossResourceLoader.loadImage("coin/coin_" + i + ".png");
			}
		}

        private const int LIFE_MAX = 600;
        private int bound_count = 3;
        private int anim_offset;

        public Coin(int width = 6, int height = 8)
            : base(width, height)
        {
            MAX_INERTIAL = 0.25f;
            // Acceleration is 0, 0.01 or 0.02; the bosses' setSpeed replaces it.
            ACCERATION = 0.01f * rnd.Next(3);
            lost_rest_time = LIFE_MAX;
            initialVelocity = 6 + rnd.Next(3);
            draw_width = width;
            draw_height = height + 1;

            anim_offset = rnd.Next(8);
        }

        public override void move()
        {
            lost_rest_time--;
            base.move();

            // When the coin lands with bounces left, setJump launches it again. Once bound_count
            // reaches 0 it stays on the ground.
            if (jumpcount == 0 && bound_count > 0)
            {
                setJump();
            }


            if (jumpcount > 0)
            {
                // The hit box is wider while the coin is in the air.
                hit_width = 10;
            }
            else
            {
                hit_width = 6;
            }
        }

        public void setJump()
        {
            jumpcount = 1;
            // Bounce heights shrink as the count falls: 3 gives velocity 6, then 4, then 2. After
            // generateCoin's first setJump and setSpeed, the remaining ground bounces use 4 and 2.
            initialVelocity = bound_count * 2;
            bound_count--;
        }

        public void setSpeed(float maxi, float a)
        {
            MAX_INERTIAL = maxi;
            ACCERATION = a;
            // Rolls a launch velocity from 5.0 to 7.9, replacing the one set by setJump.
            initialVelocity = 5f + 0.1f * rnd.Next(30);
        }

		public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // Advances one frame every 4 ticks. anim_offset keeps coins spawned together from
            // spinning in step.
            int an = (int)(((fcount >> 2) + anim_offset) & 7);
            g.DrawImage(img_coins[an], (int)posx - startx - 3, (int)posy - starty - 4);
        }

    }

#pragma warning restore 1591
}
