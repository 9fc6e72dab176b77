/*
 * Checks the layers under the scenes: saving and loading, loading game text and map data along
 * with their fallbacks, and how the pad turns raw joystick readings into buttons. The checks that
 * use Game start with no save file, because Game points the working directory and XDG_DATA_HOME at
 * a fresh temporary folder.
 */
using System.Linq;
using net.norletix.cross;
using net.norletix.cross.platform.windows;
using RetroAction.Core;
using RetroAction.Core.core;
using RetroAction.util;
using Xunit;

namespace RetroAction.Tests
{
    public class CoreTests
    {
        [Fact]
        public void W9_SaveDataRoundTripsThroughLocalStorage()
        {
            using (Game game = new Game())
            {
                // With no save file yet, load returns default data whose sword is 1.
                Assert.Equal(1, SaveDataManager.load().equip_sword);
                SaveData data = new SaveData { playTime = 1234, bestTime = 99, currentStage = 3, gold = 456, equip_sword = 3, equip_shield = 12, equip_armor = 22, equip_boots = 32 };
                SaveDataManager.save(data);
                // The save is written under the test's folder because Game moved the working
                // directory there.
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.folder, "data", "save.dat")));
                SaveData back = SaveDataManager.load();
                // The first two values are long because boxed values compare by type as well, so
                // an int 1234 would not equal a long 1234.
                Assert.Equal(new object[] { 1234L, 99L, 3, 456, 3, 12, 22, 32 },
                    new object[] { back.playTime, back.bestTime, back.currentStage, back.gold, back.equip_sword, back.equip_shield, back.equip_armor, back.equip_boots });
            }
        }

        [Fact]
        public void GameDataLoadsWholeAndMissingDataFallsBack()
        {
            CrossResourceLoader.setPlatform(new WindowsResourceLoader());
            // An unknown locale file makes load return false, and a missing map file gives null.
            Assert.False(Setting.load("gametext_xx-XX.txt"));
            Assert.Null(CrossResourceLoader.loadBinary("map.map06.dat"));
            Assert.True(Setting.load("gametext_en-US.txt"));
            string[] items = Setting.getDataStrings("item");
            Assert.Equal("SOLD OUT,0,0,0", items[0]);
            Assert.Equal(17, items.Length);
            Assert.Equal(6 * 7 + 1, Setting.getDataStrings("event").Length);
            // third column is the power, fourth the price
            Equipment sword = new EquipmentManager().getItem(2);
            Assert.Equal(2, sword.power);
            Assert.Equal(100, sword.price);
            using (Game game = new Game())
            {
                game.Start();
                Assert.Equal(100, game.control.maps.getMap(5).width);
                // There is no stage 6 map, which matches the null for map.map06.dat above.
                Assert.Null(game.control.maps.getMap(6));
            }
        }

        [Fact]
        public void PadReadsButtonBitsHatAndStick()
        {
            CrossPad pad = new CrossPad();
            // In the Windows JOYINFOEX reading, 0xFFFF is the centred hat and 32767 is the middle
            // of the 0 to 65535 axis range, so no direction reads as pressed.
            pad.JoyInfoEx.dwPOV = 0xFFFF;
            pad.JoyInfoEx.dwXpos = pad.JoyInfoEx.dwYpos = 32767;
            Assert.False(pad.ButtonUP || pad.ButtonDOWN || pad.ButtonLEFT || pad.ButtonRIGHT || pad.ButtonCross);
            pad.JoyInfoEx.dwButtons = 1u << 1 | 1u << 14 | 1u << 30;
            Assert.True(pad.ButtonCross && pad.Button15 && pad.ButtonLEFT);
            Assert.False(pad.ButtonSquare || pad.ButtonCircle || pad.Button16 || pad.ButtonRIGHT);
            pad.JoyInfoEx.dwButtons = 0;
            // The hat reports hundredths of a degree clockwise from up, so 4500 is 45 degrees and
            // sets both up and right.
            pad.JoyInfoEx.dwPOV = 4500;
            Assert.True(pad.ButtonUP && pad.ButtonRIGHT);
            Assert.False(pad.ButtonDOWN || pad.ButtonLEFT);
            // 27000 is 270 degrees, which sets left only.
            pad.JoyInfoEx.dwPOV = 27000;
            Assert.True(pad.ButtonLEFT && !pad.ButtonUP && !pad.ButtonDOWN);
            // With Y at 0 and X at 65535, both axes are at their ends, so the stick reads as
            // pushed up and right beyond half.
            pad.JoyInfoEx.dwYpos = 0;
            pad.JoyInfoEx.dwXpos = 65535;
            Assert.True(pad.LeftStickY < -0.5f && pad.LeftStickX > 0.5f);
        }
    }
}
