/*
 * Defines a small ranged enemy that hops and shoots. move makes it hop every 256 ticks of
 * action_counter while grounded and fire a Bullet at tick 60 of that cycle if it is on screen.
 * After base.move it turns toward the player every 16 ticks.
 */
using CocosSharp;

using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    class MonsArcher : Monster
    {
        public MonsArcher(int width = 10, int height = 14) : base(width, height)
        {

			MAX_INERTIAL = 0.2f;
			ACCERATION = 0.12f;
			GRAVITY = 0.3f;
			INITIAL_JUMP_VELOCITY = 4f;
			MAX_FALL_SPEED = 4;
			NOCBACK_INERTIAL = 20;

			basicColor = 0xffffb6c1;

			hp = maxhp = 5;
			gold = 12;
			atack = 5;
            action_counter = randam_offset;

		}

		public override void move(){
			if ((action_counter & 0xff) == 0 && jumpcount == 0)
            {

				initialVelocity = INITIAL_JUMP_VELOCITY;
				reduceSpeed = 0;
				jumpcount = 1;
			}

            // The shot travels toward +x when isFrontward is true. Since the archer faces the
            // player, the shot heads at where the player was at the last turn.
            if ((action_counter & 0xff) == 60 && onScreen())
            {
                generateBullet();
            }

			base.move();
			if((action_counter & 15) == 0){
				// Facing changes only every 16 ticks, so a player who crosses over quickly is not
				// tracked at once.
				isFrontward = (posx  < control.player.posx);
			}
		}

		protected void generateBullet(){

			Bullet p2 = new Bullet(7, 2);

			p2.setPosition(posx , posy);
			p2.isFrontward = isFrontward;
            control.list_monster.Add(p2);
		}

		public override void draw(CrossImage g, int startx, int starty, long fcount){
            if (damaged_count == 0 || (fcount >> 2 & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xff9400d3, 0xffee82ee, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.FillRectangle(0xffdb7093, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);
            }
		}

    }
}
