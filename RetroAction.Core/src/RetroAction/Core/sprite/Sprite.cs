/*
 * Base class for everything placed on the tile map. It keeps a centred position with separate hit
 * and draw sizes. Horizontal motion is integer inertia steps scaled by ACCERATION, and a jump
 * counter drives gravity. move, freeFall and the collision helpers check control.maps for walls,
 * one-way tiles and water, and control.list_float for Float sprites to stand on. Subclasses
 * override the constants, move, draw and the damage hooks.
 */
using System;
using RetroAction.Core.core;
using RetroAction.util;
namespace RetroAction.Core.sprite
{
    using RetroAction.Core.util;
    using net.norletix.cross;
    using Rectangle = RetroAction.Core.util.Rectangle;
    using util;
    class Sprite {
        public float posx = 0;
        public float posy = 0;
        public float initial_posx = 0;
        public float initial_posy = 0;
        /// <summary>
        /// 0 means standing; in the air it counts frames up from 1 and feeds the gravity term in
        /// freeFall.
        /// </summary>
        public int jumpcount = 0;
        public float initialVelocity = 0;
        /// <summary>
        /// Subtracted from jumpcount in the gravity term; freeFall raises it while jump is held.
        /// </summary>
        public int reduceSpeed = 0;
        /// <summary>
        /// Signed horizontal speed in steps; actual pixels per frame are inertial_count ×
        /// ACCERATION.
        /// </summary>
        public int inertial_count = 0;
        public int damaged_count = 0;
        public int muteki_count = 0;
        public bool lastOnGround = false;
        public Float lastOnFloat = null;
        protected MainControl control;
        protected float MAX_INERTIAL = 2.0f;
        protected float ACCERATION = 0.12f;
        protected float GRAVITY = 0.42f;
        protected float INITIAL_JUMP_VELOCITY = 5.0f;
        protected int MAX_FALL_SPEED = 6;
        protected int NOCBACK_INERTIAL = 30;
        protected int MUTEKI_TIME_MAX = 20;
        public uint basicColor = 0xffff0000;
        public int lost_rest_time = 1;
        public int hit_width = 10;
        public int hit_height = 16;
        public int draw_width = 10;
        public int draw_height = 16;
        public int maxhp = 5;
        public int hp = 5;
        public int gold = 1;
        public int atack = 1;
        public bool isFrontward = true;
        protected static Random rnd = new Random();
        public Sprite(int width, int height) {
            this.hit_width = width;
            this.hit_height = height;
            this.draw_width = width;
            this.draw_height = height;
            this.control = MainControl.getControl();
        }

        /// <summary>
        /// True when within 272 pixels horizontally and 180 vertically of the player.
        /// </summary>
        public bool onScreen() {
            return Math.Abs(control.player.posx - posx) < 272 &&
                   Math.Abs(control.player.posy - posy) < 180;
        }

        public virtual void setPosition(float x, float y) {
            this.posx = x;
            this.posy = y;
            this.initial_posx = x;
            this.initial_posy = y;
        }

        public virtual void shiftPosition(float x, float y) {
            this.posx += x;
            this.posy += y;
        }

        /// <summary>
        /// Default walker: speeds up one step per frame in the facing direction until
        /// inertial_count × ACCERATION would pass MAX_INERTIAL, and turns around at walls. With the
        /// defaults 2.0 and 0.12 the count stops at 16, since 16 × 0.12 = 1.92 and 17 would give
        /// 2.04.
        /// </summary>
        public virtual void move() {
            lastOnFloat = onFloat();
            lastOnGround = onGround();
            if (jumpcount == 0 && lastOnFloat == null && !lastOnGround) {
                //落下していれば落下を始める
                initialVelocity = 0;
                jumpcount = 1;
            }
            freeFall();
            if (!isFrontward) {
                inertial_count--;
                if (Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL) inertial_count++;
            }else if (isFrontward) {
                inertial_count++;
                if (Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL) inertial_count--;
            }
            if (Math.Abs(inertial_count * ACCERATION) > MAX_INERTIAL) {
                if (inertial_count > 0) inertial_count--;
                if (inertial_count < 0) inertial_count++;
            }
            float ix = inertial_count * ACCERATION;
            if (wallCollisionCheck(ix, 0)) {
                // Hitting a wall reverses direction and restarts from rest.
                isFrontward = !isFrontward;
                inertial_count = 0;
            }
            else {
                shiftPosition(ix, 0);
            }
            if (damaged_count > 0) {
                damaged_count--;
            }
            if (muteki_count > 0) {
                muteki_count--;
            }
        }

        /// <summary>
        /// Applies one frame of vertical motion while jumpcount &gt; 0. It returns true only when
        /// the sprite moved freely; false means it landed, hit a ceiling, or was not in the air.
        /// Speed is -initialVelocity + (jumpcount - reduceSpeed) × GRAVITY, capped at the fall
        /// limit.
        /// </summary>
        public bool freeFall(bool buttonCross=false) {
            if (jumpcount > 0) {
                lastOnFloat = null;
                int span = MainControl.TIP;
                // While jump is held in frames 1 to 9, reduceSpeed follows jumpcount, so the
                // gravity term stays 0. Example with velocity 3, GRAVITY 0.3 and jump held: iy is
                // -3 through jumpcount 9, -2.7 at 10, and reaches 0 at 19.
                if (initialVelocity > 0 && jumpcount < 10 && buttonCross) reduceSpeed = jumpcount;
                float iy = -initialVelocity + (jumpcount - reduceSpeed) * GRAVITY;
                // Falling through water caps speed at a third of MAX_FALL_SPEED, by integer
                // division: 4 gives 1, 6 gives 2.
                int max = (iy > 0 && control.maps.isWater((int) posx / span, (int) posy/span))? MAX_FALL_SPEED/3 : MAX_FALL_SPEED;
                if (iy > max) iy = max;
                if (wallCollisionCheck(0, iy) || lineCrossCheck(0, iy)) {
                    if (iy < 0) {
                        // Rising into a wall puts the top edge at the start of the tile row below
                        // the one hit.
                        posy = ((int)(posy + iy - (hit_height / 2)) / span + 1) * span + (hit_height / 2);
                    } else {
                        // On landing, rounds down so the hit box's bottom pixel ends just above
                        // the tile row it would enter, then ends the jump.
                        posy = (int)(posy + iy - (hit_height / 2) + hit_height + 1) / span * span - (hit_height / 2);
                        jumpcount = 0;
                    }
                    initialVelocity = 0;
                    return false;
                }
                // Looks at least 4 pixels down so slow early falls still catch a Float's top edge;
                // a hit puts this sprite's bottom on that edge.
                if (iy > 0) {
                    //float-down-check
                    Float @float = floatCollisionCheck(0, Math.Max(4f, iy));
                    if (@float != null) {
                        lastOnFloat = @float;
                        posy = @float.posy - (@float.hit_height/2) - hit_height + hit_height / 2;
                        initialVelocity = 0;
                        jumpcount = 0;
                        return false;
                    }
                }
                posy += iy;
                jumpcount++;
                return true;
            }
            return false;
        }

        public virtual void draw(CrossImage g, int startx, int starty, long fcount) {
            DrawingUtility
                .FillRectangleWithBorder(
                    g,
                    0xFFFFE4C4,
                    0xFF00FFFF,
                    (int) (posx - startx - draw_width / 2), 
                    (int) (posy - starty - draw_height / 2), 
                    draw_width,
                    draw_height);
        }
        /// <summary>
        /// Returns the hit box centred on posx/posy, enlarged by w and h and shifted by dx and dy;
        /// Sprite-to-Sprite overlap tests compare these.
        /// </summary>
        public Rectangle getRect(float dx = 0, float dy = 0, int w = 0, int h = 0) {
            return new Rectangle((int) (posx - (hit_width + w) / 2 + dx),
                (int) (posy - (hit_height + h) / 2 + dy),
                hit_width + w,
                hit_height + h);
        }

        public bool spCollisionCheck(Sprite sp,float dx = 0,float dy = 0,int w = 0,int h = 0) {
            return getRect(dx, dy, w, h).IntersectsWith(sp.getRect());
        }

        /// <summary>
        /// Default push-back on contact: full NOCBACK_INERTIAL away from the other sprite's x.
        /// </summary>
        protected virtual bool damagedCollisionCheck(Sprite sp) {
            if (spCollisionCheck(sp)) {
                inertial_count = posx < sp.posx ? -NOCBACK_INERTIAL : NOCBACK_INERTIAL;
                return true;
            }
            return false;
        }

        public virtual void damagedCheck() {
        }

        public virtual void dispose() {
        }

        /// <summary>
        /// True when a wall or one-way tile lies one pixel below.
        /// </summary>
        public bool onGround() {
            return wallCollisionCheck(0, 1) || lineCrossCheck(0, 1);
        }

        /// <summary>
        /// Converts the hit box, shifted by dx and dy, to tile ranges and reports whether any
        /// covered tile is a wall. The -1 keeps the right and bottom edges on the box's last
        /// pixels: posx 20 with hit_width 10 spans pixels 15 to 24.
        /// </summary>
        public bool wallCollisionCheck(float dx, float dy) {
            int left = (int) ((this.posx - (this.hit_width / 2) + dx) / MainControl.TIP);
            int right = (int) ((this.posx - (this.hit_width / 2) + this.hit_width - 1 + dx) / MainControl.TIP);
            int top = (int) ((this.posy - (this.hit_height / 2) + dy) / MainControl.TIP);
            int bottom = (int) ((this.posy - (this.hit_height / 2) + this.hit_height - 1 + dy) / MainControl.TIP);
            for (int y = top; y <= bottom; y++) {
                for (int x = left; x <= right; x++) {
                    if (control.maps.isWall(x, y)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public Float onFloat() {
            return floatCollisionCheck(0, 1);
        }
        /// <summary>
        /// Returns the first Float, in list order, whose top edge the moved bottom corners cross,
        /// or null.
        /// </summary>
        public Float floatCollisionCheck(float dx, float dy) {
            foreach (Float @float in control.list_float) {
                if (lineCrossCheck(dx, dy, @float)) {
                    return @float;
                }
            }
            return null;
        }

        /// <summary>
        /// One-way tiles block only downward moves into a new tile row, and only under the left and
        /// right bottom corners; rising or sideways motion passes through.
        /// </summary>
        public bool lineCrossCheck(float dx, float dy) {
            int left = (int) ((this.posx - (this.hit_width / 2) + dx) / MainControl.TIP);
            int right = (int) ((this.posx - (this.hit_width / 2) + this.hit_width - 1 + dx) / MainControl.TIP);
            int oldBottom = (int) ((this.posy - (this.hit_height / 2) + this.hit_height - 1) / MainControl.TIP);
            int bottom = (int) ((this.posy - (this.hit_height / 2) + this.hit_height - 1 + dy) / MainControl.TIP);
            
            if (bottom > oldBottom) {
                    if (control.maps.isTransWall(left, bottom) || control.maps.isTransWall(right, bottom)) {
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// Tests the paths of this sprite's two bottom corners, from now to now + (dix, diy),
        /// against sp2's top edge.
        /// </summary>
        public bool lineCrossCheck(float dix,float diy,Sprite sp2) {
            var sp1 = this;
            int ax1 = (int)(sp1.posx - (sp1.hit_width / 2));
            int ax2 = ax1 + sp1.hit_width;
            int ax1d = (int)(ax1 + dix);
            int ax2d = (int)(ax2 + dix);
            int ay = (int)(sp1.posy - (sp1.hit_height / 2) + sp1.hit_height - 1);
            int ayd = (int)(ay + diy);
            int bx1 = (int)(sp2.posx - (sp2.hit_width / 2));
            int by1 = (int)(sp2.posy - (sp2.hit_height / 2));
            int bx2 = bx1 + sp2.hit_width;
            int by2 = by1;
            return isCross(ax1, ay, ax1d, ayd, bx1, by1, bx2, by2) || isCross(ax2, ay, ax2d, ayd, bx1, by1, bx2, by2);
        }

        /// <summary>
        /// Segment intersection by cross-product signs: each segment's endpoints must lie on
        /// opposite sides of, or on, the other's line, so touching counts as crossing.
        /// </summary>
        private bool isCross(int ax, int ay,int bx,int by,int cx,int cy,int dx,int dy) {
            int s, t, u;
            s = (cx - dx) * (ay - cy) + (cy - dy) * (cx - ax);
            t = (cx - dx) * (by - cy) + (cy - dy) * (cx - bx);
            u = (ax - bx) * (cy - ay) + (ay - by) * (ax - cx);
            int v = (ax - bx) * (dy - ay) + (ay - by) * (ax - dx);
            return (u * v <= 0.000001 && s * t <= 0.000001);
        }
    }
}
