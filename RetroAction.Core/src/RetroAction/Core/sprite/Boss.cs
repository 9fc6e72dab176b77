/*
 * Defines the boss enemies, which share Boss's sword-hit handling and coin drop. A sword hit while
 * muteki_count is zero costs hp, starts a 60-tick blink counted down through damaged_count, and at
 * zero hp spawns a death effect and twelve coins into control.list_sprite. Each subclass tunes the
 * inherited movement fields in its constructor and scripts its attacks from action_counter, mostly
 * from its low byte, so those patterns repeat every 256 ticks. Boss1, Boss3 and Boss4 set
 * jumpcount and initialVelocity and leave the motion to base.move. Boss2, Boss2x and Boss6 fly by
 * stepping their own x and y inertia and update their counters themselves, and Boss5 never moves.
 * All of them add their bullets to a monster list.
 */
using System;
using CocosSharp;

using net.norletix.cross;
using RetroAction.util;

namespace RetroAction.Core.sprite
{
    /// <summary>
    /// Base for the bosses: replaces Monster's hit check and coin spawn, so every subclass that
    /// does not override them gets the hit reaction and the twelve-coin drop.
    /// </summary>
    class Boss : Monster
    {

        public Boss(int width = 18, int height = 22) : base(width, height)
        {
        }

        public override void damagedCheck()
        {
            // A hit needs three things: the invincibility window has run out, the sword is in a
            // nonzero sword_type (Bullet.cs treats sword_type 0 as the blocking state), and the
            // sword overlaps this boss.
            if (muteki_count == 0 && control.player.sword.sword_type != 0 && damagedCollisionCheck(control.player.sword))
            {

                // Only sword_type 1 sets the player's atackReaction; Boss3's own damagedCheck
                // leaves this step out.
                if(control.player.sword.sword_type == 1)
                {
                    control.player.atackReaction = true;
                }

                RetroAction.Core.core.SoundManager.playSE("se3");
                // The draw methods skip drawing whenever damaged_count is nonzero and bit 2 of
                // fcount is set, so for 60 ticks the boss blinks 4 frames on and 4 frames off.
                damaged_count = 60;
                // While muteki_count is nonzero, the first condition above fails, so a sword that
                // keeps overlapping cannot hit again until the count has run down.
                muteki_count = MUTEKI_TIME_MAX;
                receiveDamage();
                // Checked after receiveDamage has lowered hp. Here the code only plays the sound,
                // spawns the effect and drops twelve coins; the boss is not removed from any list
                // in this method.
                if (hp <= 0)
                {
                    RetroAction.Core.core.SoundManager.playSE("se5");
                    generateDethEfect();
                    for (int i = 0; i < 12; i++)
                    {
                        generateCoin();
                    }
                }
            }
        }

        /// <summary>
        /// Spawns one coin that pops out of the boss and travels away from the player.
        /// </summary>
        protected override void generateCoin()
        {

            Coin p2 = new Coin();

            p2.setPosition(posx, posy);
            // The chained assignment also sets the boss's own isFrontward. Example: boss at x 200,
            // player at x 120, so the flag is true and the coin drifts toward +x, away from the
            // player.
            p2.isFrontward = isFrontward = posx > control.player.posx;
            p2.gold = gold;
            p2.setJump();
            // Gives a top horizontal speed from 0 to 0.49 with acceleration 0.1. setSpeed also
            // rolls a new initialVelocity, replacing the one that setJump just set.
            p2.setSpeed(0.01f * rnd.Next(50), 0.1f);
            // Starts the coin with 0 to 29 units of inertia in its travel direction, so the twelve
            // coins spread out.
            p2.inertial_count = p2.isFrontward ? rnd.Next(30) : -rnd.Next(30);
            control.list_sprite.Add(p2);
        }

    }

	/// <summary>
	/// Hopping boss that jumps at the player once every 256 ticks.
	/// </summary>
	class Boss1 : Boss{
		public Boss1(int width = 18, int height = 22) : base(width, height)
        {

			MAX_INERTIAL = 2.5f;		
			ACCERATION = 0.03f;			
			GRAVITY = 0.3f;				
			INITIAL_JUMP_VELOCITY = 7f;		
			MAX_FALL_SPEED = 4;			 
			NOCBACK_INERTIAL = 10;

			basicColor = 0xffadd8e6;

			hp = maxhp = 12;
			gold = 10;
			atack = 5;
            // Starting from randam_offset shifts where this boss sits in its 256-tick cycle.
            action_counter = randam_offset;

		}

		public override void move(){
			// Fires only when the low byte wraps to 0 and the boss is on the ground. If it is
			// still airborne at that tick, it waits for the next wrap.
			if ((action_counter & 0xff) == 0 && jumpcount == 0)
            {
                setDirectionToPlayer();
                jumpcount = 1;
				initialVelocity = INITIAL_JUMP_VELOCITY;
			}
			base.move();
        }

		public override void draw(CrossImage g, int startx, int starty, long fcount){
			if (damaged_count == 0 || (fcount >> 2 & 1) == 0)
            {
				DrawingUtility.FillRectangleWithBorder(g ,0xff0000ff, 0xffadd8e6, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
				// A low byte above 225 means the last 30 ticks before it wraps to 0. The eye turns
				// red as a warning before the jump.
				if((action_counter & 0xff) > 0xff - 30){
					// Puts the 4x4 eye on the side the boss faces: it starts at posx when
					// isFrontward is true, and 4 px to the left otherwise.
					g.FillRectangle(0xffff0000, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);
				}else{
					g.FillRectangle(0xffadd8e6, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);
				}
			}
		}


	}

	/// <summary>
	/// Flying boss that chases the player sideways and drifts up and down inside a fixed box.
	/// </summary>
	class Boss2 : Boss{

		/// <summary>
		/// Vertical counterpart of inertial_count; a positive value moves the boss down the screen.
		/// </summary>
		int yinertial_count;
        /// <summary>
        /// Target vertical direction. It only changes when the retarget condition below fires, so
        /// the boss overshoots and swings back.
        /// </summary>
        bool isDown = true;

		public Boss2(int width = 24, int height = 24) : base(width, height)
        {

			MAX_INERTIAL = 1.2f;		
			ACCERATION = 0.03f;			
			GRAVITY = 0.3f;				
			INITIAL_JUMP_VELOCITY = 7f;		
			MAX_FALL_SPEED = 4;			
			NOCBACK_INERTIAL = 20;

			basicColor = 0xff90ee90;

			hp = maxhp = 25;
			gold = 15;
			atack = 8;
            action_counter = randam_offset;

		}


		public override void move(){

			// Retargets every 256 ticks, when the boss is more than 32 px from the player
			// horizontally, or when it leaves the box x 16..256, y 64..144.
			if((action_counter & 0xff) == 0 || Math.Abs(posx - control.player.posx) > 32 || posx < 16 || posx > 256 || posy < 64 || posy > 144){
				setDirectionToPlayer();
				// Heads down while above y 128 and up while below it, so it bobs around that line.
				isDown = posy < 128;
			}

			// Moves inertia one step per tick toward the facing side and takes back any step that
			// exceeds the cap. With 0.03 and 1.2 the count stops near ±40, so a full reversal
			// takes about 80 ticks.
			if(!isFrontward){	//目標を行くぞ
				inertial_count -= 1;
				if( Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL){
					inertial_count += 1;
				}
			}else if(isFrontward){	//目標を行くぞ
				inertial_count += 1;
				if( Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL){
					inertial_count -= 1;
				}
			}

			// Same stepping and cap applied to the vertical inertia.
			if(!isDown){	//目標を行くぞ
				yinertial_count -= 1;
				if( Math.Abs(yinertial_count * ACCERATION) > MAX_INERTIAL){
					yinertial_count += 1;
				}
			}else if(isDown){	//目標を行くぞ
				yinertial_count += 1;
				if( Math.Abs(yinertial_count * ACCERATION) > MAX_INERTIAL){
					yinertial_count -= 1;
				}
			}

			// Per-tick displacement. For example, 40 × 0.03 gives 1.2 px.
			float dx = inertial_count * ACCERATION;
			float dy = yinertial_count * ACCERATION;

			// base.move is never called, so no gravity applies. The counter updates below stand in
			// for whatever the base would do.
			shiftPosition(dx, dy);

			action_counter++;

			if(damaged_count > 0) damaged_count--;
			if(muteki_count > 0) muteki_count--;

		}


		public override void draw(CrossImage g, int startx, int starty, long fcount){
			if (damaged_count == 0 || (fcount >> 2 & 1) == 0)
            {
				DrawingUtility.FillRectangleWithBorder(g ,0xff008000, 0xffadd8e6, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
				g.FillRectangle(0xffadd8e6, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

			}
		}


	}

	/// <summary>
	/// Flying boss like Boss2, but it follows the player's height and has no bounding box. Its cap
	/// of 1.0 limits the counts to ±33.
	/// </summary>
	class Boss2x : Boss{

		int yinertial_count;
        bool isDown = true;

		public Boss2x(int width = 20, int height = 20) : base(width, height)
        {

			MAX_INERTIAL = 1.0f;		
			ACCERATION = 0.03f;			
			GRAVITY = 0.3f;				
			INITIAL_JUMP_VELOCITY = 7f;		
			MAX_FALL_SPEED = 4;			
			NOCBACK_INERTIAL = 20;

			basicColor = 0xff90ee90;

			hp = maxhp = 15;
			gold = 15;
			atack = 14;
            action_counter = randam_offset;
		}


		public override void move(){

			if((action_counter & 0xff) == 0 || Math.Abs(posx - control.player.posx) > 32){
				setDirectionToPlayer();
				// Heads down while above the player and up while below, so it homes in vertically.
				isDown = posy < control.player.posy;
			}

			if(!isFrontward){	//目標を行くぞ
				inertial_count -= 1;
				if( Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL){
					inertial_count += 1;
				}
			}else if(isFrontward){	//目標を行くぞ
				inertial_count += 1;
				if( Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL){
					inertial_count -= 1;
				}
			}

			if(!isDown){	//目標を行くぞ
				yinertial_count -= 1;
				if( Math.Abs(yinertial_count * ACCERATION) > MAX_INERTIAL){
					yinertial_count += 1;
				}
			}else if(isDown){	//目標を行くぞ
				yinertial_count += 1;
				if( Math.Abs(yinertial_count * ACCERATION) > MAX_INERTIAL){
					yinertial_count -= 1;
				}
			}

			float dx = inertial_count * ACCERATION;
			float dy = yinertial_count * ACCERATION;

			shiftPosition(dx, dy);

			action_counter++;

			if(damaged_count > 0) damaged_count--;
			if(muteki_count > 0) muteki_count--;

		}


		public override void draw(CrossImage g, int startx, int starty, long fcount){
			if (damaged_count == 0 || (fcount >> 2 & 1) == 0)
            {
				DrawingUtility.FillRectangleWithBorder(g ,0xff008000, 0xffadd8e6, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
				g.FillRectangle(0xffadd8e6, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

			}
		}


	}

	/// <summary>
	/// Cannon boss: it stands still, fires three volleys of rising height, and jumps once every 390
	/// ticks.
	/// </summary>
	class Boss3 : Boss
    {

        /// <summary>
        /// Set by the first volley and cleared once the boss is airborne; draw shows the red eye
        /// while it is set.
        /// </summary>
        bool isLunch;

        public Boss3(int width = 24, int height = 48) : base(width, height)
        {

			MAX_INERTIAL = 3.5f;		
			ACCERATION = 0.1f;			
			GRAVITY = 0.3f;				
			INITIAL_JUMP_VELOCITY = 7f;		
			MAX_FALL_SPEED = 4;			
			NOCBACK_INERTIAL = 0;		

			basicColor = 0xffffb6c1;

			hp = maxhp = 42;
			gold = 20;
			atack = 12;
            // Starting at 1 keeps counter away from 0 on the first tick, so the boss does not jump
            // at once.
            action_counter = 1;

		}


		public override void move(){

            int loopCycle = 390;
            int distanceToPlayerCycle = 60;
			int counter = (action_counter % loopCycle);

            // Horizontal speed exists only in the air. On the ground the boss faces the player,
            // and its speed and inertia are zeroed, so it stops dead on landing.
            if (jumpcount > 0)
            {
                MAX_INERTIAL = 3.5f;
                ACCERATION = 0.1f;
                isLunch = false;
            }
            else
            {
                setDirectionToPlayer();
                MAX_INERTIAL = 0f;
                ACCERATION = 0f;
                inertial_count = 0;
            }

            // Jumps each time the 390-tick loop wraps.
            if (counter == 0)
            {
                jumpcount = 1;
                initialVelocity = INITIAL_JUMP_VELOCITY;
            }

            // Volleys at ticks 60, 90 and 120 (offset 0), 180, 210 and 240 (raised 8 px), and 300,
            // 330 and 360 (raised 16 px). Only the first volley sets isLunch.
            if (counter == distanceToPlayerCycle || counter == distanceToPlayerCycle + 30 || counter == distanceToPlayerCycle + 30 + 30)
            {
                generateBullet(0);
                isLunch = true;
            }
            else if (counter == distanceToPlayerCycle + 120 || counter == distanceToPlayerCycle + 120 + 30 || counter == distanceToPlayerCycle + 120 + 30 + 30)
            {
                generateBullet(-8);
            }
            else if (counter == distanceToPlayerCycle + 120 + 120 || counter == distanceToPlayerCycle + 120 + 120 + 30 || counter == distanceToPlayerCycle + 120 + 120 + 30 + 30)
            {
                generateBullet(-16);
            }

			base.move();
        }

        /// <summary>
        /// Spawns a Bullet2 heading the way the boss faces, hit_height/2 - 6 below the boss's
        /// centre. A negative y lifts it, because screen y grows downward.
        /// </summary>
        protected void generateBullet(int y)
        {
            Bullet2 p2 = new Bullet2();
            p2.setPosition(posx , posy+ hit_height/2 - 6 + y);
            p2.isFrontward = isFrontward;
            // Added to the monster list, so the shot is updated and checked against the player
            // like an enemy.
            control.list_monster.Add(p2);
        }


		public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
			if (damaged_count == 0 || (fcount >> 2 & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g ,0xffba55d3, 0xffee82ee, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);


                if (isLunch)
                {
                    g.FillRectangle(0xffff0000, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);
                }
                else
                {
                    g.FillRectangle(0xffadd8e6, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);
                }

			}
		}

        /// <summary>
        /// Same hit handling as Boss.damagedCheck, except that it never sets the player's
        /// atackReaction.
        /// </summary>
        public override void damagedCheck()
        {
            if (muteki_count == 0 && control.player.sword.sword_type != 0 && damagedCollisionCheck(control.player.sword))
            {
                RetroAction.Core.core.SoundManager.playSE("se3");
                damaged_count = 60;
                muteki_count = MUTEKI_TIME_MAX;
                receiveDamage();
                if (hp <= 0)
                {
                    RetroAction.Core.core.SoundManager.playSE("se5");
                    generateDethEfect();
                    for (int i = 0; i < 12; i++)
                    {
                        generateCoin();
                    }
                }
            }
        }

		protected override void generateCoin(){

			Coin p2 = new Coin();

			p2.setPosition(posx , posy);
			p2.isFrontward = isFrontward = (posx  > control.player.posx);
			p2.gold = gold;
			p2.setJump();
			p2.setSpeed(0.01f * rnd.Next(50), 0.1f);
			p2.inertial_count = (p2.isFrontward ? rnd.Next(30) : -rnd.Next(30));
			control.list_sprite.Add(p2);
		}

	}

	/// <summary>
	/// Ground boss that leaps away when the player's sword is out and fires as it takes off.
	/// </summary>
	class Boss4 : Boss{

		public Boss4(int width = 18, int height = 22) : base(width, height)
        {

			MAX_INERTIAL = 3.5f;		
			ACCERATION = 0.06f;			
			GRAVITY = 0.3f;				
			INITIAL_JUMP_VELOCITY = 6f;		
			MAX_FALL_SPEED = 4;			
			NOCBACK_INERTIAL = 10;

			basicColor = 0xffadd8e6;

			hp = maxhp = 52;
			gold = 33;
			atack = 14;
            action_counter = randam_offset;

		}

		public override void move(){
			if((action_counter & 0xff) == 0 && jumpcount == 0){
				setDirectionToPlayer();
			}

			// Reacts when it is grounded, the sword_type is nonzero, and the player is within 64
			// px. power is 30 to 39. Example: player at x 100, boss at x 140, so inertial_count
			// becomes +power and the boss leaps toward +x, away from the player.
			if(jumpcount == 0 && control.player.sword.sword_type != 0 && Math.Abs(posx - control.player.posx) < 64){
				int power = 30 + rnd.Next(10);
				inertial_count = control.player.posx < posx  ? power : -power;
				// While still blinking from a hit, it leaps toward the player instead.
				if(damaged_count > 0) inertial_count = -inertial_count;
				jumpcount = 1;
				initialVelocity = INITIAL_JUMP_VELOCITY;

				// Fires a Bullet2 8 px higher than Boss3's lowest shot, once per leap.
				generateBullet(-8);
			}

			base.move();
        }

		public override void draw(CrossImage g, int startx, int starty, long fcount){
			if (damaged_count == 0 || (fcount >> 2 & 1) == 0 )
            {
				DrawingUtility.FillRectangleWithBorder(g ,0xfff4a460, 0xff87ceeb, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);

				// The eye stays red for the whole time the boss is airborne.
				if(jumpcount > 0){
					 g.FillRectangle(0xffff0000, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);
				}else{
					 g.FillRectangle(0xffadd8e6, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);
				}
			}
		}

        protected void generateBullet(int y)
        {
            Bullet2 p2 = new Bullet2();
            p2.setPosition(posx , posy+ hit_height/2 - 6 + y);
            p2.isFrontward = isFrontward;
            control.list_monster.Add(p2);
        }

	}

	/// <summary>
	/// Turret boss that never changes position and fires aimed orbs in two bursts each 256-tick
	/// cycle.
	/// </summary>
	class Boss5 : Boss{

        /// <summary>
        /// Angle shared from getRadian to createBullet. Every shot uses whatever angle was stored
        /// last.
        /// </summary>
        double currentRadian;

		public Boss5(int width = 20, int height = 20) : base(width, height)
        {

			MAX_INERTIAL = 1.2f;
			ACCERATION = 0.03f;
			GRAVITY = 0.3f;
			INITIAL_JUMP_VELOCITY = 7f;
			MAX_FALL_SPEED = 4;
			NOCBACK_INERTIAL = 20;

			basicColor = 0xff90ee90;
            hitCheck = false;

			hp = maxhp = 49;
			gold = 42;
			atack = 18;
			action_counter = 0;

		}



		public override void move(){

            // Low byte of action_counter, so the pattern below repeats every 256 ticks.
            int counter = (action_counter & 0xff);

            // Aims once at tick 0. The four shots at 0, 15, 30 and 45 all use that angle, so they
            // fly down one line.
            if(counter == 0)
            {
                currentRadian = getRadian(control.player);
            }

            switch (counter)
            {
                case (0 + 0):
                case (0 + 15):
                case (0 + 30):
                case (0 + 45):
                    createBullet();
                    break;
            }

            // Second burst: six shots from tick 150 to 225, each aimed again, so they track the
            // player's movement.
            const int cycle2 = 150;
            switch (counter)
            {
                case (cycle2 + 0):
                case (cycle2 + 15):
                case (cycle2 + 30):
                case (cycle2 + 45):
                case (cycle2 + 60):
                case (cycle2 + 75):
                    currentRadian = getRadian(control.player);
                    createBullet();
                    break;
            }

			// There is no base.move and no shiftPosition call, so the boss stays where it was
			// placed.
			if(damaged_count > 0) damaged_count--;
			if(muteki_count > 0) muteki_count--;

			action_counter++;
        }

		protected void createBullet(){
			Bullet3 p2 = new Bullet3();
			p2.setPosition(posx , posy);
			p2.setRadian(currentRadian);
            MainControl.getControl().list_monster.Add(p2);
		}

		/// <summary>
		/// Angle from the boss to a point 5 px below the sprite's position. Example: boss at
		/// (100,100), player at (140,95) gives sx 40 and sy 0, which is 0 rad, pointing straight
		/// toward +x.
		/// </summary>
		protected double getRadian(Sprite sp){
			double sx = sp.posx - posx;
			double sy = sp.posy + 5f - posy;
            return Math.Atan2(sy, sx);
		}


		public override void draw(CrossImage g, int startx, int starty, long fcount){
			if (damaged_count == 0 || (fcount >> 2 & 1) == 0)
            {

				// Grows by 2 px on alternate 4-frame spans while staying centred, to make a pulse.
				// draw itself rewrites draw_width and draw_height.
				draw_width = hit_width + ((int)(fcount >> 2 & 1)) * 2;
				draw_height = hit_height + ((int)(fcount >> 2 & 1)) * 2;

				DrawingUtility.FillRectangleWithBorder(g ,0xff008000, 0xffffb6c1, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
				g.FillRectangle(0xffff6347, (int)(posx - startx - 2), (int)(posy - starty - 2), 4, 4);
			}
		}


	}



	/// <summary>
	/// 中ボス 最終 ドラゴン
	/// </summary>
	class Boss6 : Boss{

        /// <summary>
        /// Angle shared from getRadian to createBullet.
        /// </summary>
        double currentRadian;
        /// <summary>
        /// Each Boss6 instance loads its own copy of the image when it is constructed.
        /// </summary>
        CrossImage imgDragon = CrossResourceLoader.loadImage("etc/dragon.png");
        bool isDown = true;
		int yinertial_count;

		public Boss6(int width = 40, int height = 40) : base(width, height)
        {

			MAX_INERTIAL = 1.4f;
			ACCERATION = 0.04f;
			GRAVITY = 0.3f;
			INITIAL_JUMP_VELOCITY = 7f;
			MAX_FALL_SPEED = 4;
			NOCBACK_INERTIAL = 20;

			basicColor = 0xff90ee90;


			hp = maxhp = 300;
			gold = 100;
			atack = 20;
			action_counter = 0;

		}



		public override void move(){

			// Same retarget triggers and box as Boss2, but the boss hovers around y 90.
			if((action_counter & 0xff) == 0 || Math.Abs(posx - control.player.posx) > 32 || posx < 16 || posx > 256 || posy < 64 || posy > 144){
				setDirectionToPlayer();
                isDown = posy < 90;
			}

            // When sword_type is 1 and the player is within 64 px, inertia is set to 20 to 29 away
            // from the player. That is under this boss's cap of about 35, so the stepping below
            // carries on from there.
            if(control.player.sword.sword_type == 1 && Math.Abs(posx - control.player.posx) < 64){
				int power = 20 + rnd.Next(10);
				inertial_count = control.player.posx < posx  ? power : -power;
			}

            // When the player is jumping above the boss within 40 px and the boss is above y 160,
            // it sets downward inertia of 32 (about 1.28 px per tick) to drop out from under the
            // player.
            if (control.player.jumpcount > 0 && 
                posy > control.player.posy && 
                posy < 160
                && Math.Abs(posx - control.player.posx) < 40
               )
            {
                yinertial_count = 32;
            }
            else if(control.player.jumpcount > 0 && 
                posy > control.player.posy && 
                Math.Abs(posx - control.player.posx) < 40
                && (action_counter & 3) == 0
               )
			{
				currentRadian = getRadian(control.player);
				createBullet();
			}

			if(!isFrontward){	//目標を行くぞ
				inertial_count -= 1;
				if( Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL){
					inertial_count += 1;
				}
			}else if(isFrontward){	//目標を行くぞ
				inertial_count += 1;
				if( Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL){
					inertial_count -= 1;
				}
			}

			if(!isDown){	//目標を行くぞ
				yinertial_count -= 1;
				if( Math.Abs(yinertial_count * ACCERATION) > MAX_INERTIAL){
					yinertial_count += 1;
				}
			}else if(isDown){	//目標を行くぞ
				yinertial_count += 1;
				if( Math.Abs(yinertial_count * ACCERATION) > MAX_INERTIAL){
					yinertial_count -= 1;
				}
			}

			float dx = inertial_count * ACCERATION;
			float dy = yinertial_count * ACCERATION;

			shiftPosition(dx, dy);
			// Burst from ticks 20 to 80 of each 256-tick cycle, on ticks that are multiples of 3
			// (21, 24 … 78). That gives 20 re-aimed shots.
			int tbm = action_counter & 0xff;
			int cycle2 = 20;
			int wait2 = 3;
			int bcc = 20;
			if(tbm >= cycle2 && tbm <= cycle2 + wait2 * bcc && tbm % wait2 == 0){
				currentRadian = getRadian(control.player);
				createBullet();
			}

			action_counter++;

			if(damaged_count > 0) damaged_count--;
			if(muteki_count > 0) muteki_count--;

		}

		/// <summary>
		/// Shots leave 20 px to the facing side and 28 px below centre, which is the mouth of the
		/// drawn dragon, moving along currentRadian.
		/// </summary>
		protected void createBullet(){
			Bullet4 p2 = new Bullet4();
			p2.setPosition(posx + (isFrontward ? 20 : -20), posy + 28);
			p2.setRadian(currentRadian);
            MainControl.getControl().list_monster.Add(p2);
		}

		protected double getRadian(Sprite sp){
			double sx = sp.posx - posx;
			double sy = sp.posy + 5f - posy;
            return Math.Atan2(sy, sx);
		}


		public override void draw(CrossImage g, int startx, int starty, long fcount){
			if (damaged_count == 0 || (fcount >> 2 & 1) == 0)
            {

                // The image is drawn as is when isFrontward is true and mirrored otherwise,
                // centred on the position.
                if (isFrontward)
                {
                    g.DrawImage(imgDragon, (int)posx - imgDragon.Width / 2 - startx, (int)posy - imgDragon.Height / 2 - starty);
                }
                else
                {
                    g.DrawImageHReverse(imgDragon, (int)posx - imgDragon.Width / 2 - startx, (int)posy - imgDragon.Height / 2 - starty);
                }
			}
		}


	}

}
