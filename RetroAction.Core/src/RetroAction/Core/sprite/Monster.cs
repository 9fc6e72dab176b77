/*
 * The base class for enemies. It sets default physics and stats, takes damage from the player's
 * sword with knockback, and spawns death particles plus a coin or heart drop. Each frame, move
 * advances action_counter before Sprite.move, and subclasses key their timed behaviour off that
 * counter, often masked with 0x0F or 0xFF. damagedCheck applies a sword hit only while
 * muteki_count is 0, then sets the flicker and invincibility timers, so one swing cannot hit again
 * until MUTEKI_TIME_MAX frames have passed.
 */
using net.norletix.cross;
using RetroAction.util;
using RetroAction.Core.core;
using System;
using System.Linq;

namespace RetroAction.Core.sprite
{
    class Monster : Sprite
    {
        /// <summary>
        /// Set to rnd.Next(0xFF), which gives 0 to 254, so subclasses that copy it into
        /// action_counter start their cycles at different points.
        /// </summary>
        protected int randam_offset;
        protected int action_counter;
        public int setposx;
        public int setposy;
        
        public bool hitCheck = true;

        public Monster(int width = 10, int height = 14)
            : base(width, height)
        {
            MAX_INERTIAL = 0.5f;
            ACCERATION = 0.12f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 20;
            isFrontward = false;

            hp = maxhp = 1;
            gold = 10;
            atack = 5;

            randam_offset = rnd.Next(0xFF);
        }


        /// <summary>
        /// Converts tile coordinates to pixels. x becomes tile start + 8, and y places the bottom
        /// edge of the hit box on the bottom of the tile.
        /// </summary>
        public void setSetPosition(int x, int y)
        {
            setposx = x;
            setposy = y;
            setPosition(x*MainControl.TIP+8, y*MainControl.TIP+MainControl.TIP-hit_height/2);
        }
        
        public bool onScreenInitPos()
        {
            // Measured from where the monster was placed, not where it is now. It returns true
            // when that point is within 720 pixels of the player horizontally.
            return Math.Abs(control.player.posx - initial_posx) < 720;
        }

        public override void move()
        {
            action_counter++;
            base.move();
        }
        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            if (damaged_count == 0 || ((fcount >> 2) & 1) == 0)
            {
                DrawingUtility.FillRectangleWithBorder(g, 0xFF8B0000, 0xFFFF0000, (int)(posx - startx - draw_width / 2), (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.FillRectangle(0xFFFF0000, (int)(posx - startx - (isFrontward ? 0 : 4)), (int)(posy - starty - 4), 4, 4);

            }
        }

        //make damaged check overridable
        protected override bool damagedCollisionCheck(Sprite sp)
        {
            if (sp is Sword)
            {
                var n_sw = (Sword)sp;
                if (spCollisionCheck(sp, 0, 0))
                {
                    // sword_type 2 stops the monster in place. Any other type pushes it away from
                    // the sword's side by NOCBACK_INERTIAL.
                    if (n_sw.sword_type == 2)
                    {
                        inertial_count = 0;
                    }
                    else
                    {
                        inertial_count = posx < sp.posx ? -NOCBACK_INERTIAL : NOCBACK_INERTIAL;
                    }
                    return true;
                }
            }
            return false;
        }

        public void receiveDamage()
        {
            // Damage is the power of the player's first equipment slot.
            hp -= control.player.equips[0].power;

        }

        public override void damagedCheck()
        {
            // Sword type 0 is skipped entirely, so an idle sword deals no damage.
            if (muteki_count == 0 && control.player.sword.sword_type != 0)
            {
                if (damagedCollisionCheck(control.player.sword))
                {
                    if (control.player.sword.sword_type == 1)
                    {
                        control.player.atackReaction = true;

                    }
                    SoundManager.playSE("se3");
                    // damaged_count 60 drives the 60-frame flicker in draw.
                    damaged_count = 60;
                    muteki_count = MUTEKI_TIME_MAX;
                    receiveDamage();
                    if (hp <= 0)
                    {
                        SoundManager.playSE("se5");
                        generateDethEfect();
                        // The chance of a heart is min(maxhp, 5) percent. For example, maxhp 2
                        // gives 2%, and maxhp 24 gives 5%.
                        if (rnd.Next(100) < Math.Min(maxhp, 5))
                        {
                            generateHeart();
                        }
                        else
                        {
                            generateCoin();
                        }
                    }
                }

            }
        }

        protected virtual void generateDethEfect()
        {
            // The particle count equals width plus height. For example, a 10 by 14 monster throws
            // 24 particles.
            for (int i = 0; i < draw_width + draw_height; i++)
            {
                Particle particle = new Particle(2, 2);
                particle.setPosition(posx, posy);
                particle.setRandomJump();
                particle.setColor(basicColor);
                control.list_sprite.Add(particle);
            }
        }

        protected virtual void generateCoin()
        {
            Coin coin = new Coin(6,8);
            coin.setPosition(posx, posy-2);
            coin.isFrontward = rnd.Next(2) == 0;
            // The coin is worth gold or gold + 1.
            coin.gold = gold + rnd.Next(2);
            coin.setJump();
            control.list_sprite.Add(coin);
        }

        protected virtual void generateHeart()
        {
            Heart heart = new Heart();
            heart.setPosition(posx, posy);
            heart.isFrontward = rnd.Next(2) == 0;
            control.list_sprite.Add(heart);
        }


        /// <summary>
        /// After this call, isFrontward is true exactly when the player is to the right.
        /// </summary>
        protected void setDirectionToPlayer()
        {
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
}
