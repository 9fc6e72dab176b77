/*
 * An invisible, stationary block that releases coins or hearts when the player hits it, and
 * removes itself after the number of hits given to set. muteki_count works as a state machine: 0
 * waits for contact; MUTEKI_TIME_MAX marks a touch and counts down in move until it reaches 2; a
 * release sets it to 1, which holds until the player lands and then goes back to 0.
 */
using net.norletix.cross;
using RetroAction.Core.core;

namespace RetroAction.Core.sprite
{
    class ItemGenerater : Monster
    {
        public enum GENERATE_TYPE
        {
            COIN = 0,HEART=1
        }

        private GENERATE_TYPE item_type;
        private int level;

        public ItemGenerater(int width = 12, int height = 12)
            : base(width, height)
        {
            MUTEKI_TIME_MAX = 40;

            //no move
            MAX_INERTIAL = 0f;
            ACCERATION = 0f;

            hp = maxhp = 1;
            level = 1;
            // Keeping this at 1 keeps the block alive. It drops to 0 only after the last hit.
            lost_rest_time = 1;

        }

        /// <summary>
        /// move does not call the base method, so the block never moves. It only runs the contact
        /// countdown, which stops at 2.
        /// </summary>
        public override void move()
        {
            if (muteki_count > 2)
            {
                muteki_count--;
            }
        }



        /// <summary>
        /// num is the number of hits before the block disappears. lv raises the coin value.
        /// </summary>
        public void set(GENERATE_TYPE type, int lv, int num)
        {
            item_type = type;
            hp = num;
            level = lv;
            muteki_count = 0;
        }

        public override void damagedCheck()
        {
            bool hit = spCollisionCheck(control.player, 0, 0);

            if (muteki_count == 0 &  hit)
            {
                muteki_count = MUTEKI_TIME_MAX;
            }
            else if(muteki_count > 0)
            {
                // A release happens when the player leaves contact after the countdown has reached
                // 2, or, while the counter is above 1, when the player's posy is at or past posy +
                // hit_height.
                if (((!hit && muteki_count == 2) || (muteki_count > 1 && control.player.posy>=posy + hit_height))){

                    SoundManager.playSE("se8");
                    if(item_type == GENERATE_TYPE.COIN)
                    {
                        // For example, level 1 gives 20 gold. generateCoin adds 0 or 1 more, so
                        // the coin holds 20 or 21.
                        gold = 10 + level * 10;
                        generateCoin();
                    }
                    else if (item_type == GENERATE_TYPE.HEART)
                    {
                        generateHeart();
                    }
            

                    hp--;
                    if (hp == 0)
                    {
                        lost_rest_time = 0;
                    }
                    // The block stays at 1 until the player's jumpcount is 0. This stops it from
                    // firing again during the same jump.
                    muteki_count = 1;
                }
                else if (muteki_count == 1 && control.player.jumpcount == 0)
                {
                    muteki_count = 0;
                }
            }
            
            
        }

        public override void draw(CrossImage g, int startx, int starty, long fcount)
        {
            //don't show
        }
    }
}
