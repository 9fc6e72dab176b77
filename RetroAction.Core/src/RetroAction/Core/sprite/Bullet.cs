/*
 * Defines enemy projectiles that live in control.list_monster and remove themselves from it.
 * Bullet and its faster subclass Bullet2 fly straight along x, while Bullet3 and Bullet4 travel
 * along an angle given to setRadian; Bullet4 also speeds up and grows. Each kind's damagedCheck
 * removes the projectile when it touches the player or is blocked by the sword in sword_type 0. A
 * block clear of the player's body also spawns particles and, if the player is not already
 * damaged, shoves the player by a knockback reduced by equips[1].power.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CocosSharp;

using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    /// <summary>
    /// Straight horizontal shot, used by MonsArcher (and by Boss3 and Boss4 through Bullet2).
    /// </summary>
    class Bullet : Monster
    {
        public Bullet(int width = 7, int height = 2) : base(width, height)
        {
			MAX_INERTIAL = 1.5f;
			NOCBACK_INERTIAL = 30;

            // Lifetime in ticks; move removes the bullet when it runs out.
            lost_rest_time = 600;
            draw_height = 1;

			hp = 1;
			gold = 0;
            atack = 6;
		}

        public override void move()
        {
            // Moves MAX_INERTIAL px per tick (1.5 here), toward +x when isFrontward is true.
            float dx = isFrontward ? MAX_INERTIAL : -MAX_INERTIAL;
            shiftPosition(dx, 0);

            // The post-decrement compares before subtracting, so a start value of 600 removes the
            // bullet on the 601st move. Leaving the screen removes it sooner.
            if (lost_rest_time-- == 0 || !onScreen())
            {
                removeFromParent();
            }
        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            // Draws a black line at posy, then a second line one pixel higher, because starty++
            // shifts the drawing up.
            g.DrawLine(0xff000000, (int)posx - startx - draw_width / 2, (int)posy - starty, (int)posx - startx - draw_width / 2 - draw_width / 2 + draw_width, (int)posy - starty);
            starty++;
            g.DrawLine(0xffffffff, (int)posx - startx - draw_width / 2, (int)posy - starty, (int)posx - startx - draw_width / 2 - draw_width / 2 + draw_width, (int)posy - starty);
        }

        private void removeFromParent()
        {
            control.list_monster.Remove(this);
        }

        /// <summary>
        /// The sword can only block when the bullet and the player face opposite ways. Otherwise
        /// the check is never run.
        /// </summary>
        protected override bool damagedCollisionCheck(Sprite sp)
        {
            if (isFrontward == control.player.isFrontward) return false;

            if (spCollisionCheck(sp, 0, 0, 0, 0))
            {
                return true;
            }
            return false;
        }

        public override void damagedCheck()
        {
            // A block needs sword_type 0, the reverse of the condition bosses use for taking
            // damage.
            bool damageSword = (control.player.sword.sword_type == 0 && damagedCollisionCheck(control.player.sword));
            bool damage = spCollisionCheck(control.player , 0, 0, 0, 0);
            // The block effects only play when the bullet is not also touching the player's body.
            if (damageSword && !damage)
            {
                RetroAction.Core.core.SoundManager.playSE("se6");

                for (int i = 0; i < 10; i++)
                {
                    Particle p = new Particle();
                    p.setPosition(posx, posy);
                    p.setPopping();
                    p.setColor(0xffd3d3d3);
                    control.list_sprite.Add(p);
                }
                if (control.player.damaged_count == 0)
                {
                    // Knockback is NOCBACK_INERTIAL - 2 × power, clamped to 0..40. Examples:
                    // Bullet 30 with power 5 gives 20; Bullet2 40 with power 0 gives 40; power 20
                    // gives 0.
                    int inertial = Math.Max(0, Math.Min((NOCBACK_INERTIAL - control.player.equips[1].power * 2), 40));
                    // Pushes the player the way the bullet was travelling.
                    if (isFrontward) control.player.inertial_count += inertial;
                    else control.player.inertial_count -= inertial;
                }
            }

            // Removed after a block or a body touch, so a bullet acts at most once.
            if (damageSword || damage)
            {
                removeFromParent();
            }
        }

    }

    /// <summary>
    /// Faster (2 px per tick) variant with a harder push base of 40, drawn with a yellow top line.
    /// It keeps Bullet's move and damagedCheck.
    /// </summary>
    class Bullet2 : Bullet
    {
        public Bullet2(int width = 9, int height = 2) : base(width, height)
        {
            MAX_INERTIAL = 2f;
            NOCBACK_INERTIAL = 40;

            lost_rest_time = 600;
            draw_height = 2;

            hp = 1;
            gold = 0;
            atack = 12;
        }


        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            g.DrawLine(0xff000000, (int)posx - startx - draw_width / 2, (int)posy - starty, (int)posx - startx - draw_width / 2 - draw_width / 2 + draw_width, (int)posy - starty);
            starty++;
            g.DrawLine(0xffffff00, (int)posx - startx - draw_width / 2, (int)posy - starty, (int)posx - startx - draw_width / 2 - draw_width / 2 + draw_width, (int)posy - starty);
        }


    }




    /// <summary>
    /// Aimed orb that travels along a fixed angle.
    /// </summary>
    class Bullet3 : Monster{

        double radian;

        public Bullet3(int width = 6, int height = 6) : base(width, height)
        {

			MAX_INERTIAL = 1.5f;
			ACCERATION = 0;
			GRAVITY = 0.3f;
			INITIAL_JUMP_VELOCITY = 4f;
			MAX_FALL_SPEED = 4;
			NOCBACK_INERTIAL = 60;

			hp = maxhp = 65535;
			gold = 15;

            atack = 13;
            action_counter = randam_offset;

		}


		public override void move(){

			// Steps MAX_INERTIAL (1.5 px) along the angle. sin goes to y because screen y grows
			// downward, matching the atan2 used by the bosses' getRadian.
			posy = (float) (posy + Math.Sin(radian) * MAX_INERTIAL);
			posx = (float) (posx + Math.Cos(radian) * MAX_INERTIAL);

            // Clears these counters every tick.
            damaged_count = 0;
            muteki_count = 0;
			action_counter += 1;

		}

		public void setRadian(double r){
			radian = r;
		}

		public override void draw(CrossImage g, int startx, int starty, long fcount){
			// Switches between two colour pairs every 4 frames.
			if ((fcount & 7) < 4)
            {
                DrawingUtility.FillRectangleWithBorder(g ,0xff00ff7f, 0xff4169e1, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
            }
            else
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xfff0f8ff, 0xff98fb98, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
            }

		}


        /// <summary>
        /// Same flow as Bullet.damagedCheck, but it skips the facing test, uses 15 particles, and
        /// sets the push direction by position.
        /// </summary>
        public override void damagedCheck()
        {
            bool damageSword = (control.player.sword.sword_type == 0 && damagedCollisionCheck(control.player.sword));
            bool damage = spCollisionCheck(control.player, 0, 0, 0, 0);
            if (damageSword && !damage)
            {
                RetroAction.Core.core.SoundManager.playSE("se6");

                for (int i = 0; i < 15; i++)
                {
                    Particle p = new Particle();
                    p.setPosition(posx, posy);
                    p.setPopping();
                    p.setColor(0xffadd8e6);
                    control.list_sprite.Add(p);
                }
                if (control.player.damaged_count == 0)
                {
                    // With a base of 60 the clamp caps the push at 40 until power exceeds 10. For
                    // example, power 15 gives 30.
                    int inertial = Math.Max(0, Math.Min((NOCBACK_INERTIAL - control.player.equips[1].power * 2), 40));
                    // Pushes the player away from the orb, whichever way the orb was travelling.
                    if (posx < control.player.posx) control.player.inertial_count += inertial;
                    else control.player.inertial_count -= inertial;
                }
            }

            if (damageSword || damage)
            {
                removeFromParent();
            }

        }

        private void removeFromParent()
        {
            control.list_monster.Remove(this);
        }

	}

	/// <summary>
	/// Aimed fireball that speeds up and swells as it flies.
	/// </summary>
	class Bullet4 : Monster{

		double radian;

		public Bullet4(int width = 4, int height = 4) : base(width, height)
        {

			MAX_INERTIAL = 2f;
			ACCERATION = 0;
			GRAVITY = 0.3f;
			INITIAL_JUMP_VELOCITY = 4f;
			MAX_FALL_SPEED = 4;
			NOCBACK_INERTIAL = 60;

			hp = maxhp = 65535;
			gold = 15;

            atack = 17;
            action_counter = 0;

		}

		public override void move(){

            // Speed is 2 + min(1, c × 0.01). That is 2.5 px per tick at c = 50 and holds at 3 from
            // c = 100.
            float dv = MAX_INERTIAL + Math.Min(1f, action_counter * 0.01f);
			posy = (float) (posy + Math.Sin(radian) * dv);
			posx = (float) (posx + Math.Cos(radian) * dv);
			// Size is 4 + c/3, capped at 32 from c = 84. The hit box grows with the drawing.
			int use = Math.Min(32, 4 + action_counter / 3);
			hit_width = draw_width = use;
			hit_height = draw_height = use;
            action_counter++;

            damaged_count = 0;
            muteki_count = 0;
		}

		public void setRadian(double r){
			radian = r;
		}

		public override void draw(CrossImage g, int startx, int starty, long fcount){
			if ((fcount & 7) < 4)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xffb22222, 0xff8b0000, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
            }
            else
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xffff4500, 0xffff0000, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
            }

		}


        /// <summary>
        /// Same block, push and removal flow as Bullet3.
        /// </summary>
        public override void damagedCheck()
        {
            bool damageSword = (control.player.sword.sword_type == 0 && damagedCollisionCheck(control.player.sword));
            bool damage = spCollisionCheck(control.player, 0, 0, 0, 0);
            if (damageSword && !damage)
            {
                RetroAction.Core.core.SoundManager.playSE("se6");

                for (int i = 0; i < 15; i++)
                {
                    Particle p = new Particle();
                    p.setPosition(posx, posy);
                    p.setPopping();
                    p.setColor(0xffadd8e6);
                    control.list_sprite.Add(p);
                }
                if (control.player.damaged_count == 0)
                {
                    int inertial = Math.Max(0, Math.Min((NOCBACK_INERTIAL - control.player.equips[1].power * 2), 40));
                    if (posx < control.player.posx) control.player.inertial_count += inertial;
                    else control.player.inertial_count -= inertial;
                }
            }

            if (damageSword || damage)
            {
                removeFromParent();
            }

        }

        private void removeFromParent()
        {
            control.list_monster.Remove(this);
        }


	}

}
