/*
 * Controls the player sprite. Each frame, move reads the shared CrossPad, sets movement values
 * from the equipped boots, runs Sprite.freeFall for vertical motion and applies horizontal inertia
 * with wall checks, then places the Sword through moveSword. damagedCheck tests monsters against
 * the body and against the downward sword. It either applies damage reduced by equipment or
 * bounces the player upward. The static keySwap flag, shared by all players, swaps the jump and
 * swing buttons.
 */
using System;
using RetroAction.Core.core;
using RetroAction.Core.sprite;
using RetroAction.Core.util;
using RetroAction.util;
namespace RetroAction.Core.sprite
{
    using net.norletix.cross;

    class Player : Sprite {
        public Sword sword;
        /// <summary>
        /// Slots read here: 1 defends against Bullet hits, 2 against other monsters and knockback,
        /// 3 sets movement. move and damagedCheck dereference them, so they must be filled first.
        /// </summary>
        public Equipment[] equips = new Equipment[4];
        /// <summary>
        /// Set by a downward-sword bounce. While set, the sword button also counts as holding jump;
        /// it clears once freeFall reports a landing or a ceiling.
        /// </summary>
        private bool refrection;
        /// <summary>
        /// Jump must be released before the next jump can start, so holding the button does not
        /// repeat jumps.
        /// </summary>
        private bool jumpButtonReleased = true;
        public bool atackReaction = false;
        private static bool keySwap;
        public Player(int width = 10, int height = 18) : base(width, height) {
            sword = new Sword();
            MAX_INERTIAL = 2.0f;
            ACCERATION = 0.12f;
            GRAVITY = 0.3f;
            INITIAL_JUMP_VELOCITY = 4.0f;
            MAX_FALL_SPEED = 4;
            NOCBACK_INERTIAL = 30;
            gold = 1000;
            maxhp = 50;
            hp = 50;
        }
        public static void setKeySwap(bool swap) {
            keySwap = swap;
        }
        public override void draw(CrossImage g, int startx, int starty, long fcount) {
            // Blinks while damaged: fcount >> 2 & 1 flips every 4 frames, so body and sword show
            // for 4 frames and hide for 4.
            if (damaged_count == 0 || (fcount >> 2 & 1) == 0) {
                DrawingUtility
                    .FillRectangleWithBorder(
                        g, 
                        0xFF556B2F, 
                        0xFF00FFFF,
                        (int) (posx - startx - draw_width / 2), 
                        (int) (posy - starty - draw_height / 2), 
                        draw_width,
                        draw_height);
                this.sword.draw(g, startx, starty, fcount);
            }
        }
        /// <summary>
        /// Recomputed on every move from equips[3].power, overriding the constructor values.
        /// Example: power 5 gives MAX_INERTIAL 1.8, ACCERATION 0.13 and jump velocity 4.0.
        /// inertial_count then tops out at 13, since 13 × 0.13 = 1.69 and 14 × 0.13 = 1.82.
        /// </summary>
        private void setBootsStatus() {
            int power = control.player.equips[3].power;
            MAX_INERTIAL = 1.2f + power * 0.12f;
            ACCERATION = 0.03f + power * 0.02f;
            INITIAL_JUMP_VELOCITY = 3 + power * 0.2f;
        }

        public override void move() {
            CrossPad pad = control.pad;
            bool jumpbutton = keySwap ? pad.ButtonCircle || pad.ButtonSquare : pad.ButtonCross;
            bool sowrdbutton = keySwap ? pad.ButtonCross : pad.ButtonCircle || pad.ButtonSquare;
            lastOnFloat = onFloat();
            lastOnGround = onGround();
            setBootsStatus();
            // Walking off an edge without jumping starts a fall with no upward velocity.
            if (jumpcount == 0 && lastOnFloat == null && !lastOnGround) {
                //落下していれば落下を始める
                initialVelocity = 0;
                reduceSpeed = 0;
                jumpcount = 1;
            }
            else if (jumpcount == 0 && jumpButtonReleased && jumpbutton) {
                //接地していてジャンプボタンが押下されていたらジャンプする
                initialVelocity = INITIAL_JUMP_VELOCITY;
                reduceSpeed = 0;
                jumpcount = 1;
                jumpButtonReleased = false;
                SoundManager.playSE("se4");
            }
            else if (!jumpbutton) {
                // ジャンプから離した場合ジャンプのリセット
                jumpButtonReleased = true;
            }
            // Passing the held state to freeFall keeps the rise at full speed while jump is held.
            bool jump = jumpbutton || refrection && sowrdbutton;
            bool iffree = freeFall(jump);
            if (refrection && !iffree) refrection = false;
            if (pad.ButtonLEFT || pad.LeftStickX < -0.5f) {
                inertial_count--;
                if (Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL) {
                    inertial_count++;
                }
                isFrontward = false;
            }
            else if (pad.ButtonRIGHT || pad.LeftStickX > 0.5f) {
                inertial_count++;
                if (Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL) {
                    inertial_count--;
                }
                isFrontward = true;
            }
            else {
                // With no horizontal input, inertia drops one step per frame to zero on the
                // ground, but in the air only down to half of MAX_INERTIAL, so most airborne
                // momentum is kept.
                if (jumpcount == 0) {
                    if (inertial_count>0) inertial_count--;
                    if (inertial_count<0) inertial_count++;
                }else if(jumpcount!=0){
                    if (inertial_count * ACCERATION > (MAX_INERTIAL / 2)) inertial_count--;
                    if (inertial_count * ACCERATION < -(MAX_INERTIAL / 2)) inertial_count++;
                }
            }
            // Pulls back counts still above the cap one step per frame, such as knockback or a
            // lower cap after weaker boots.
            if (Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL) {
                if (inertial_count > 0) inertial_count--;
                if (inertial_count < 0) inertial_count++;
            }
            float ix = inertial_count * ACCERATION;
            // A blocked horizontal step stops the player fully instead of moving part of the way.
            if (wallCollisionCheck(ix, 0)) {
                inertial_count = 0;
            }
            else {
                shiftPosition(ix, 0);
            }
            // moveSword runs before sword_count is decremented, so a new slash is laid out with
            // its full count on its first frame.
            moveSword();
            if (sword.sword_count>0) {
                sword.sword_count--;
            }
            if (damaged_count > 0) {
                damaged_count--;
            }
        }

        /// <summary>
        /// Requests sword type 2 when the swing button is held in the air with down or stick Y
        /// above 0.5. Any other hold requests type 1, and no hold requests 0. Sword.setSowrdType
        /// decides whether the request takes effect.
        /// </summary>
        public void moveSword() {
            CrossPad pad = control.pad;
            if (keySwap ? pad.ButtonCross : pad.ButtonCircle || pad.ButtonSquare) {
                if (jumpcount > 0 && (pad.ButtonDOWN ||pad.LeftStickY>0.5f)) {
                    sword.setSowrdType(control, 2);
                }
                else {
                    sword.setSowrdType(control, 1);
                }
            }
            else {
                sword.setSowrdType(control, 0);
            }
        }

        protected override bool damagedCollisionCheck(Sprite sp) {
            if (spCollisionCheck(sp)) {
                // Knockback strength is 30 minus equips[2].power, floored at 0, pushing away from
                // the monster's x.
                int ix = Math.Max(0, NOCBACK_INERTIAL - equips[2].power);
                if (damaged_count == 0) {
                    //ダメージを受けた時にしか後退しない
                    inertial_count = posx<sp.posx ? -ix : ix;
                    // jumpcount 10 moves past the window in freeFall where holding jump extends
                    // the rise. Upward velocity is kept at least INITIAL_JUMP_VELOCITY - 1.
                    if (jumpcount > 0) {
                        jumpcount = 10;
                        refrection = false;
                        initialVelocity = Math.Max(initialVelocity, INITIAL_JUMP_VELOCITY - 1);
                    }
                }
                else {
                    // While still invulnerable, contact pushes at only half strength.
                    inertial_count = posx < sp.posx ? -ix/2 : ix/2;
                }
                return true;
            }
            return false;
        }

        public override void damagedCheck() {
            // Loops over a snapshot of the monster list.
            Monster[] copy = control.list_monster.ToArray();
            foreach (Monster sp in copy) {
                if (sp.hitCheck && damagedCollisionCheck(sp)) {
                    // Only the first touching monster is handled each frame. During
                    // invulnerability its contact still knocks the player back through
                    // damagedCollisionCheck but does no damage.
                    if(damaged_count != 0) break;
                    damaged_count = 60;
                    SoundManager.playSE("se3");
                    int def = sp is Bullet ? control.player.equips[1].power : control.player.equips[2].power;
                    // Damage is attack minus defence, at least 1, and hp never drops below 0.
                    // Example: attack 5 against defence 2 costs 3 hp; attack 2 against defence 4
                    // still costs 1.
                    hp = Math.Max(0, hp - Math.Max(1, sp.atack - def));
                    break;
                }
                else if (!(sp is Bullet) && !(sp is Bullet4) && !(sp is MonsZirai) && sword.sword_type == 2) {
                    if (sword.spCollisionCheck(sp)) {
                        initialVelocity = INITIAL_JUMP_VELOCITY - 0.8f;
                        reduceSpeed = 0;
                        jumpcount = 1;
                        refrection = true;
                        SoundManager.playSE("se3");
                    }
                }
            }
        }
    }
}
