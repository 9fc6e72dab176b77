/*
 * Draws the side status panel each frame. It shows a heart gauge built from the player's hp and
 * maxhp, the gold count with an animated coin, the four equipment slots, the play time and the
 * fps. The icons are loaded once per instance in the constructor. draw reads the current player
 * state through control.player each time it is called.
 */
using System;
using net.norletix.cross;
using RetroAction.util;


namespace RetroAction.Core.sprite
{
    class LeftMenu : Sprite
    {
        private CrossImage img_hart;
        private CrossImage img_harth;
        private CrossImage img_harte;
        private CrossImage img_sword;
        private CrossImage img_shield;
        private CrossImage img_armor;
        private CrossImage img_boots;

        private Coin coin;

        public LeftMenu()
            : base(MainControl.MENUAREA_WIDTH, MainControl.MENUAREA_HEIGHT)
        {
            coin = new Coin(6, 8);
            img_hart = CrossResourceLoader.loadImage("etc/hart.png");
            img_harth = CrossResourceLoader.loadImage("etc/hart.png");
            img_harte = CrossResourceLoader.loadImage("etc/hart_e.png");
            img_sword = CrossResourceLoader.loadImage("etc/icon_sword.png");
            img_shield = CrossResourceLoader.loadImage("etc/icon_shield.png");
            img_armor = CrossResourceLoader.loadImage("etc/icon_armor.png");
            img_boots = CrossResourceLoader.loadImage("etc/icon_boots.png");

        }

        public void draw(CrossImage g, long fcount, int fps, long playTime)
        {
            Player player = control.player;
            g.FillRectangle(0xFF000000, 0, 0, MainControl.MENUAREA_WIDTH, MainControl.MENUAREA_HEIGHT);

            int gauge = player.hp;
            int gauge_end = player.maxhp;

            // cnt numbers the heart slots. With height (5) used as the column count, hearts wrap
            // into rows of five.
            int cnt = 0;

            int start_x = 4;
            int start_y = 20;
            int height = 5;
            int width = 11;
            uint backgroundcolor = CrossColor.getColor(48,48,48);

            // This gives 5 * 13 + 8 = 73 pixels, the width of each background strip.
            int menu_width = height * (width + 2) + 8;

            g.FillRectangle(backgroundcolor, start_x - 1, start_y - 1 + 6 + 1, menu_width, height);
            g.FillRectangle(backgroundcolor, start_x - 1, start_y - 1 + 6 + width + 2, menu_width, height);

            //draw hp
            for (int i = 0; i < gauge_end / 10; i++)
            {
                // Each heart stands for 10 hp, and gauge holds the hp that remains for this slot.
                // When 10 or more remain, the heart is full. Otherwise h = gauge + 1 is the width
                // of the filled part to draw. For example, hp 34 of 50 gives five slots with gauge
                // 34, 24, 14, 4 and -6: three full hearts, one filled 5 pixels wide, and one
                // empty.
                int h = width;
                if (gauge < 10)
                {
                    h = gauge + 1;
                }
                // Columns are 14 pixels apart and rows 12 pixels apart.
                int xx = start_x + (cnt % height) * (width+3) + 2;
                int yy = start_y + (cnt / height) * (width + 1);
                if (h < 10)
                {
                    if (i * 10 <= gauge_end)
                    {
                        g.DrawImage(img_harte, xx, yy);
                    }
                    if (h > 0)
                    {
                        // Only the left h pixels of the full-heart image are copied over the empty
                        // heart, so the heart looks partly filled.
                        g.DrawImage(img_harth, xx, yy, 0, 0, h, 10);
                    }
                }
                else
                {
                    g.DrawImage(img_hart, xx, yy);
                }
                gauge -= 10;
                cnt++;
            }

            //draw coin
            start_y = 51;
            g.FillRectangle(backgroundcolor, start_x - 1, start_y, menu_width, height);
            // The menu's own Coin instance is drawn at a fixed spot, with fcount passed through
            // for its animation.
            coin.setPosition(start_x + 7, start_y - 1);
            coin.draw(g, 0, 0, fcount);
            DrawingUtility.drawNumber(g, 72, start_y - 5, "" + player.gold);

            //draw status
            start_x -= 1;
            start_y = 59;
            int dy = 15;
            int dy2 = 59;
            g.DrawImage(img_sword, start_x, start_y);
            g.FillRectangle(backgroundcolor, start_x + 14, start_y + 8, dy2, 4);
            // equips is indexed 0 to 3 as sword, shield, armor and boots, so it must hold at least
            // four entries.
            g.DrawImage(player.equips[0].img, start_x + 16, start_y + 1);

            g.DrawImage(img_shield, start_x, start_y + dy * 1);
            g.FillRectangle(backgroundcolor, start_x + 14, start_y + dy * 1 + 8, dy2, 4);
            g.DrawImage(player.equips[1].img, start_x + 16, start_y + dy * 1 + 1);

            g.DrawImage(img_armor, start_x, start_y + dy * 2);
            g.FillRectangle(backgroundcolor, start_x + 14, start_y + dy * 2 + 8, dy2, 4);
            g.DrawImage(player.equips[2].img, start_x + 16, start_y + dy * 2 + 1);

            g.DrawImage(img_boots, start_x, start_y + dy * 3);
            g.FillRectangle(backgroundcolor, start_x + 14, start_y + dy * 3 + 8, dy2, 4);
            g.DrawImage(player.equips[3].img, start_x + 16, start_y + dy * 3 + 1);


            // The multipliers 6 and 7 leave two empty rows below the boots before the time and fps
            // lines.
            g.FillRectangle(backgroundcolor, start_x + 14, start_y + dy * 6 + 8, dy2, 4);
            DrawingUtility.drawNumber(g, 72, start_y + dy * 6 + 2, getTimeSt(playTime));
            g.FillRectangle(backgroundcolor, start_x + 14, start_y + dy * 7 + 8, dy2, 4);
            g.DrawImage(DrawingUtility.img_fps, 24, start_y + dy * 7 + 3);
            
            DrawingUtility.drawNumber(g, 72, start_y + dy * 7 + 2, "" + fps);
        }

        /// <summary>
        /// playTime counts frames at 60 per second. For example, 223260 frames is 3721 seconds,
        /// which formats as 01:02:01. Zero or a negative value returns the fixed string 99:99:99.
        /// Hours above 99 print with more than two digits.
        /// </summary>
        public static String getTimeSt(long playTime)
        {
            if (playTime <= 0)
            {
                return "99:99:99";
            }
            playTime /= 60;
            int hour = (int)(playTime / 3600);
            int min = (int)((playTime % 3600) / 60);
            int sec = (int)(playTime % 60);
            return hour.ToString("D2") + ":" + min.ToString("D2") + ":" + sec.ToString("D2");
        }
        
    }
}
