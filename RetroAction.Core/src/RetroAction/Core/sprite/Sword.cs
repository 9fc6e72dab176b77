/*
 * Holds the player's sword. Player.moveSword calls setSowrdType every frame, which picks the state
 * (0 none, 1 horizontal slash, 2 downward), runs the slash timer and sets position and size
 * relative to the player. Player.move counts sword_count down, and Player.damagedCheck tests the
 * downward hit box against monsters.
 */
using RetroAction.Core.core;
namespace RetroAction.Core.sprite
{
    using net.norletix.cross;
    using util;
    class Sword : Sprite {
        public int sword_type;
        public int sword_count;
        public bool buttonReleased = true;
        /// <summary>
        /// Sizes start at zero; the first setSowrdType call sets them.
        /// </summary>
        public Sword() : base(0, 0) {}
        public override void draw(CrossImage g, int startx, int starty, long fcount) {
            // Blinks every other frame while damaged.
            if (damaged_count == 0 || (fcount & 1) == 0) {
                g.FillRectangle(0xFF9ACD32,
                    (int)(posx - startx - draw_width / 2f), 
                    (int)(posy - starty - draw_height / 2), draw_width, draw_height);
                g.DrawRectangle(0xFF7FFFD4, 
                    (int)(posx - startx - draw_width / 2f), 
                    (int)(posy - starty - draw_height / 2), draw_width + 1, draw_height + 1);
                if (sword_type == 0) {
                    // Type 0 adds a vertical bar offset -12 or 9 from posx, depending on facing.
                    int spx = isFrontward ? -12 : 9;
                    g.FillRectangle(0xFF9ACD32, (int)(posx - startx + spx), 
                        (int)(posy - starty - draw_height / 2 - 9), 3, draw_height + 4);
                    g.DrawRectangle(0xFF7FFFD4, 
                        (int)(posx - startx + spx), 
                        (int)(posy - starty - draw_height / 2 - 9), 4, draw_height + 6 + 1);
                }
                else if (sword_type == 1) {
                    float spx = isFrontward ? -4: draw_width;
                    if (isFrontward)
                        g.DrawRectangle(0xFF7FFFD4, 
                            (int) (posx - startx - draw_width/2 + spx), 
                            (int) (posy - starty - draw_height/2), 4, draw_height + 1);
                    else
                        g.DrawRectangle(0xFF7FFFD4, 
                            (int)(posx - startx - draw_width / 2f + spx),
                            (int)(posy - starty - draw_height / 2), 4, draw_height + 1);
                }else if (sword_type == 2) {
                    g.DrawRectangle(0xFF7FFFD4, 
                        (int) (posx - startx - draw_width / 2f), 
                        (int) (posy - starty - draw_height / 2) - 3, draw_width + 1, 4);
                }
            }
        }



        public void setSowrdType(MainControl control, int type) {
            this.isFrontward = control.player.isFrontward;
            int lastType = sword_type;
            // While a slash runs (sword_count > 0) only a switch to type 2 is accepted; any other
            // request keeps the current type.
            if (sword_count > 0) {
                if (type == 2) sword_type = type;
            }
            else {
                sword_type = type;
                if (type == 1) {
                    // A slash starts only if the button was released since the last press, and
                    // lasts MUTEKI_TIME_MAX (20) frames. Holding past the end drops to 0, unless
                    // the last type was 2 and the player is in the air, which keeps the downward
                    // sword.
                    if (buttonReleased) {
                        sword_count = MUTEKI_TIME_MAX;
                        SoundManager.playSE("se1");
                    }
                    else {
                        sword_type = lastType == 2 ? (control.player.onGround() || control.player.onFloat() != null ? 0 : 2) : 0;
                    }
                }
                else if (type == 2 && buttonReleased) {
                    SoundManager.playSE("se1");
                }
            }
            // Only a type-0 request counts as a release.
            buttonReleased = type == 0;
            if (sword_type == 0) {
                // Sits 4 pixels ahead when facing forward, 5 behind otherwise.
                posx = (int) (control.player.posx - (control.player.isFrontward ? -4 : 5));
                posy = (int) (control.player.posy - 0);
                hit_width = 10;
                hit_height = 14;
                draw_width = hit_width - 2;
                draw_height = hit_height - 4;
            }
            else if (sword_type == 1) {
                posy = (int) (control.player.posy - 1);
                int span = 6;
                // Slash width follows sword_count, which runs 20 down to 1. It is 0 at 20 and
                // grows 3 per frame to 18 at 14. It stays 22 from 13 to 4, then shrinks to 18, 12
                // and 6.
                if (sword_count < 4) hit_width = sword_count*span;
                else if (sword_count < 14) {
                    hit_width = 22;
                }else hit_width = (20 - sword_count) * 3;
                // The slash's near end sits 3 pixels from the player's centre on the facing side.
                this.posx = (int) (control.player.posx -
                                   (control.player.isFrontward ? -(hit_width / 2) - 3 : (hit_width / 2) + 3));
                hit_height = 3;
                draw_width = hit_width;
                draw_height = hit_height;
            }
            else if (sword_type == 2) {
                posx = (int) (control.player.posx);
                // The downward hit box is centred 13 pixels below the player's centre but drawn as
                // a narrow 3-pixel-wide shape.
                posy = (int) (control.player.posy + 10) + 3;
                hit_width = 14;
                hit_height = 18;
                draw_width = 3;
                draw_height = hit_height - 2;
            }
        }
    }
}
