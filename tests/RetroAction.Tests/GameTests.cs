/*
 * Plays the desktop game from start to finish through the Game helper. Each test gets a fresh
 * folder and steps MainControl one frame at a time, with simulated key presses. Private state such
 * as the scene, cursor, times and checkpoint is read through Game.Private. Positions are given in
 * 16-pixel tiles, with 8 added for a tile's centre. Doors at fixed tiles of the first map lead to
 * talks, shops, the hospital, the checkpoint and the boss warp.
 */
using System;
using System.Linq;
using net.norletix.cross.platform.windows;
using RetroAction.Core;
using RetroAction.Core.core;
using RetroAction.Core.sprite;
using RetroAction.util;
using Xunit;

namespace RetroAction.Tests
{
    public class GameTests
    {
        [Fact]
        public void W2_TitleCursorNewGameAndContinue()
        {
            using (Game game = new Game())
            {
                // A save with a stage makes the title open with its cursor on the second entry.
                SaveDataManager.save(new SaveData { playTime = 600, bestTime = 7200, currentStage = 2, gold = 300, equip_sword = 3 });
                game.Start();
                Assert.Equal("title", game.Scene);
                Assert.Equal(1, (int)Game.Private(game.control, "titleCursol"));
                // bestTime counts 60 per second, so 7200 / 60 = 120 seconds, which shows as two
                // minutes.
                Assert.Equal("00:02:00", LeftMenu.getTimeSt((long)Game.Private(game.control, "bestTime")));
                game.Frames(31);
                // The title has two entries, so d moves the cursor from 1 to 0 and f moves it back
                // to 1 before z picks Continue.
                game.Press(Keyboard.KEY.d);
                Assert.Equal(0, (int)Game.Private(game.control, "titleCursol"));
                game.Press(Keyboard.KEY.f);
                game.Press(Keyboard.KEY.z);
                Assert.Equal("dungeon", game.Scene);
                Assert.Equal(2, game.control.currentStage);
                Assert.Equal(300, game.Player.gold);
                Assert.Equal(3, game.Player.equips[0].id);

                // NewGame goes back through the title and resets everything that Continue loaded.
                game.NewGame();
                Assert.Equal(0, game.control.currentStage);
                Assert.Equal(0, game.Player.gold);
                // A new game starts with the first piece of each of the four equipment slots.
                Assert.Equal(new[] { 1, 11, 21, 31 }, game.Player.equips.Select(e => e.id));
            }
        }

        [Fact]
        public void W3_PlayerWalksJumpsAndSwings()
        {
            using (Game game = new Game())
            {
                game.NewGame();
                // These 40 frames let the stage settle before the player is measured; the other
                // tests wait the same way.
                game.Frames(40);
                Player p = game.Player;
                float x = p.posx, y = p.posy;
                Assert.Equal(0, p.jumpcount);
                // Holding g for 30 frames walks more than 20 pixels, and holding z for 10 frames
                // rises more than 20 pixels.
                game.Press(Keyboard.KEY.g, 30);
                Assert.True(p.posx > x + 20);
                game.Press(Keyboard.KEY.z, 10);
                Assert.True(p.posy < y - 20);
                game.Frames(60);
                // After 60 frames the player has landed back at exactly the starting height.
                Assert.Equal(y, p.posy);
                game.Hold(Keyboard.KEY.x, true);
                game.Frames(5);
                // A swing on the ground sets sword type 1.
                Assert.Equal(1, p.sword.sword_type);
                game.Hold(Keyboard.KEY.x, false);
                // the downward thrust in the air
                game.Hold(Keyboard.KEY.z, true);
                game.Frames(5);
                // Pressing d together with x while still in the air sets sword type 2.
                game.Hold(Keyboard.KEY.d, true);
                game.Hold(Keyboard.KEY.x, true);
                game.Frames(2);
                Assert.Equal(2, p.sword.sword_type);
            }
        }

        [Fact]
        public void W3_OneWayFloorsWaterMovingFloorsAndTheMenu()
        {
            using (Game game = new Game())
            {
                game.NewGame();
                game.Frames(40);
                Player p = game.Player;
                // the gold is drawn right-aligned at x 72 of the menu
                Assert.True(game.WhiteIn(66, 46, 5, 7));
                Assert.False(game.WhiteIn(72, 46, 8, 7));
                // a one-way floor (row 83) is passed from below and stood on from above
                p.setPosition(31 * 16 + 8, 86 * 16 - 9);
                p.inertial_count = 0;
                game.Hold(Keyboard.KEY.z, true);
                game.Frames(40);
                game.Hold(Keyboard.KEY.z, false);
                game.Frames(60);
                Assert.Equal(83 * 16 - 9, p.posy);
                Assert.Equal(0, p.jumpcount);
                // water (the pit at x 25-28) slows the fall
                p.setPosition(26 * 16 + 8, 85 * 16);
                game.Frames(5);
                float y = p.posy;
                game.Frames(1);
                Assert.InRange(p.posy - y, 0.5f, 4 / 3);
                // a moving floor carries the player
                Float floor = game.control.list_float.First(f => f.initial_posx == 38 * 16 + 8 && f.initial_posy == 83 * 16 + 8);
                // The player is placed just above the floor, so within 10 frames the player lands
                // on it and it becomes lastOnFloat.
                p.setPosition(floor.posx, floor.posy - 8 - 9 - 2);
                game.Frames(10);
                Assert.Same(floor, p.lastOnFloat);
                float x = p.posx, fx = floor.posx;
                game.Frames(20);
                Assert.NotEqual(fx, floor.posx);
                // Over 20 frames the player must move by the same distance as the floor, to one
                // decimal place.
                Assert.Equal(floor.posx - fx, p.posx - x, 1);
            }
        }

        [Fact]
        public void W4_MonstersHurtAndDropItemsThatAddGold()
        {
            using (Game game = new Game())
            {
                game.NewGame();
                game.Frames(40);
                Player p = game.Player;
                Monster zako = game.control.list_monster.OfType<MonsZako>().First();
                // a body hit costs its attack less the armour
                p.setPosition(zako.posx, zako.posy);
                game.Frames(1);
                // A new game starts at 50 HP, so one contact costs the monster's attack minus the
                // power of equips[2].
                Assert.Equal(50 - (zako.atack - p.equips[2].power), p.hp);
                // a swing kills it and it drops a coin or a heart
                game.Frames(70);
                game.Defeat(zako);
                Sprite drop = game.control.list_sprite.First(s => s is Coin || s is Heart);
                int gold = p.gold;
                // With HP set to 10, a heart shows up as HP 20; a coin shows up instead as its
                // gold added.
                p.hp = 10;
                for (int i = 0; i < 10 && game.control.list_sprite.Contains(drop); i++)
                {
                    p.setPosition(drop.posx, drop.posy);
                    game.Frames(1);
                }
                Assert.DoesNotContain(drop, game.control.list_sprite);
                Assert.True(p.gold == gold + drop.gold || p.hp == 20);
                // the shield: a bullet met by the still sword is blocked
                p.hp = p.maxhp;
                game.Frames(70);
                // The bullet is put 40 pixels ahead of the player, facing back towards them, and
                // goes into the monster list so it is updated with the monsters.
                Bullet bullet = new Bullet();
                bullet.setPosition(p.posx + 40, p.posy);
                bullet.isFrontward = false;
                game.control.list_monster.Add(bullet);
                game.Frames(40);
                Assert.DoesNotContain(bullet, game.control.list_monster);
                // The player did not swing, so the bullet vanishing with HP still full means it
                // was blocked.
                Assert.Equal(p.maxhp, p.hp);
                // walking through an item box releases coins
                int sprites = game.control.list_sprite.OfType<Coin>().Count();
                // The player enters the item box at tile (10, 85) and then walks 30 pixels on
                // through it.
                game.EnterDoor(10, 85);
                game.Frames(5);
                p.setPosition(p.posx + 30, p.posy);
                game.Frames(50);
                Assert.True(game.control.list_sprite.OfType<Coin>().Count() > sprites);
            }
        }

        [Fact]
        public void W5_DoorsOpenTalksShopsHospitalCheckpointAndWarp()
        {
            using (Game game = new Game())
            {
                game.NewGame();
                game.Frames(40);
                Player p = game.Player;
                // opens the door at (x, y), chooses the line at cursor on its select page and reads the answer
                Action<int, int, int> choose = (x, y, cursor) =>
                {
                    game.Frames(10);
                    game.EnterDoor(x, y);
                    Assert.Equal("npc", game.Scene);
                    game.Press(Keyboard.KEY.x);
                    for (int i = 0; i < cursor; i++) game.Press(Keyboard.KEY.d);
                    game.Press(Keyboard.KEY.x);
                    game.Press(Keyboard.KEY.x);
                    Assert.Equal("dungeon", game.Scene);
                };
                // hint talk: three pages, then back to the stage
                game.EnterDoor(6, 85);
                // The talk has three pages, so it is still in the npc scene after two presses and
                // returns to the dungeon after the third.
                game.Press(Keyboard.KEY.x);
                game.Press(Keyboard.KEY.x);
                Assert.Equal("npc", game.Scene);
                game.Press(Keyboard.KEY.x);
                Assert.Equal("dungeon", game.Scene);
                // shop without gold: "not enough gold", nothing bought
                choose(20, 83, 1);
                Assert.Equal(1, p.equips[0].id);
                // with gold: the Bronze Sword is bought
                p.gold = 1000;
                // The Bronze Sword costs 100, so 1000 becomes 900 and sword 2 is equipped.
                choose(20, 83, 1);
                Assert.Equal(2, p.equips[0].id);
                Assert.Equal(900, p.gold);
                // now sold out: choosing it costs nothing
                choose(20, 83, 1);
                Assert.Equal(900, p.gold);
                // hospital: +10 HP for 10G, full HP for 50G
                p.hp = 20;
                choose(44, 85, 1);
                Assert.Equal(30, p.hp);
                Assert.Equal(890, p.gold);
                choose(44, 85, 2);
                Assert.Equal(p.maxhp, p.hp);
                Assert.Equal(840, p.gold);
                // checkpoint: the restart point and its talk
                game.Frames(10);
                game.EnterDoor(60, 85);
                Assert.Equal("npc", game.Scene);
                // continue_posx holds the tile column of the checkpoint door, 60, not a pixel
                // position.
                Assert.Equal(60, (int)Game.Private(game.control, "continue_posx"));
                game.Press(Keyboard.KEY.x);
                game.Press(Keyboard.KEY.x);
                Assert.Equal("dungeon", game.Scene);
                // warp into the boss arena: fixed screen
                game.Frames(10);
                game.EnterDoor(92, 85);
                Assert.True((bool)Game.Private(game.control, "fixedScreenMode"));
                // After the warp the player stands at the centre of tile 3 and the screen stops
                // scrolling.
                Assert.Equal(3 * 16 + 8, p.posx);
                Assert.Contains(game.control.list_monster, m => m is Boss1);
            }
        }

        [Fact]
        public void W6_BeatingTheBossClearsTheStageAndSaves()
        {
            using (Game game = new Game())
            {
                game.NewGame();
                game.Frames(40);
                game.EnterDoor(92, 85);
                Boss boss = game.control.list_monster.OfType<Boss1>().Single();
                // Setting the boss to 1 HP lets one hit from Defeat end the fight.
                boss.hp = 1;
                game.Defeat(boss);
                // The 600 frames cover the clear sequence. The test then expects the next stage,
                // maxhp raised from 50 to 60, scrolling back on, and stage 1 written to the save.
                game.Frames(600);
                Assert.Equal(1, game.control.currentStage);
                Assert.Equal(60, game.Player.maxhp);
                Assert.False((bool)Game.Private(game.control, "fixedScreenMode"));
                Assert.Equal(1, SaveDataManager.load().currentStage);
            }
        }

        [Fact]
        public void W6_AfterTheLastBossComeTheEndingAndGameClear()
        {
            using (Game game = new Game())
            {
                int ads = 0;
                // The delegate counts ad requests, so the test can check that the return to the
                // title asks for one ad.
                GameDelegate.AdShowing = () => ads++;
                SaveDataManager.save(new SaveData { playTime = 3600, currentStage = 5 });
                game.Start();
                game.Frames(31);
                // With the save's stage 5, the cursor already sits on Continue, so z alone resumes
                // there.
                game.Press(Keyboard.KEY.z);
                Assert.Equal(5, game.control.currentStage);
                game.Frames(40);
                game.EnterDoor(92, 85);
                // In this stage the warp puts the player at tile 5 instead of tile 3.
                Assert.Equal(5 * 16 + 8, game.Player.posx);
                Boss dragon = game.control.list_monster.OfType<Boss6>().Single();
                dragon.hp = 1;
                game.Defeat(dragon);
                game.Frames(600);
                Assert.Equal("npc", game.Scene);
                game.Frames(30);
                game.Press(Keyboard.KEY.x);
                game.Press(Keyboard.KEY.x);
                game.Press(Keyboard.KEY.x);
                Assert.Equal("ending", game.Scene);
                long bestTime = (long)Game.Private(game.control, "bestTime");
                // The save started at 3600, so the recorded best time is at least 3601 and no more
                // than the current play time.
                Assert.InRange(bestTime, 3601, (long)Game.Private(game.control, "playTime"));
                Assert.Equal(bestTime, SaveDataManager.load().bestTime);
                Assert.True(game.WhiteIn(100, 40, 120, 30));
                // An early x is ignored; the ending only takes input after the 300 frames that
                // follow.
                game.Press(Keyboard.KEY.x);
                Assert.Equal("ending", game.Scene);
                game.Frames(300);
                game.Press(Keyboard.KEY.x);
                Assert.Equal("title", game.Scene);
                Assert.Equal(1, ads);
            }
        }

        [Fact]
        public void W8_GameOverRestartsFromTheCheckpointAndSaves()
        {
            using (Game game = new Game())
            {
                game.NewGame();
                game.Frames(40);
                game.EnterDoor(60, 85);
                game.Press(Keyboard.KEY.x);
                game.Press(Keyboard.KEY.x);
                // The player is moved away from the checkpoint before dying, so the restart
                // position shows that the checkpoint was used.
                game.Player.setPosition(30 * 16, game.Player.posy);
                game.Player.hp = 0;
                game.Frames(1);
                Assert.Equal("death", game.Scene);
                game.Frames(150);
                Assert.True(game.WhiteIn(80 + 60, 30, 120, 30));
                // As on the ending, x is ignored until 260 more frames have passed.
                game.Press(Keyboard.KEY.x);
                Assert.Equal("death", game.Scene);
                game.Frames(260);
                game.Press(Keyboard.KEY.x);
                Assert.Equal("dungeon", game.Scene);
                // The restart puts the player at the centre of tile 60 with full HP and a save
                // file written.
                Assert.Equal(60 * 16 + 8, game.Player.posx);
                Assert.Equal(game.Player.maxhp, game.Player.hp);
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.folder, "data", "save.dat")));
            }
        }

        [Fact]
        public void W13_OtherLocalesFallBackToEnglishTextWithTheirItemImages()
        {
            using (Game game = new Game())
            {
                // ja-JP has no text file of its own, so the names stay English. Its item image
                // differs at the first pixel from the one used for fr-FR, so each locale's images
                // are loaded.
                MainControl.setLocale("ja-JP");
                game.Start();
                Assert.Equal("Wood Sword", game.Player.equips[0].name);
                System.Drawing.Color jp = ((GdiImage)game.Player.equips[0].img).image.GetPixel(0, 0);
                MainControl.setLocale("fr-FR");
                game.Start();
                System.Drawing.Color en = ((GdiImage)game.Player.equips[0].img).image.GetPixel(0, 0);
                Assert.NotEqual(jp, en);
                Assert.Equal("Wood Sword", game.Player.equips[0].name);
            }
        }
    }
}
