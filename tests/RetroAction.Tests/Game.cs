using System;
using System.IO;
using System.Reflection;
using net.norletix.cross;
using net.norletix.cross.platform.windows;
using RetroAction.Core;
using RetroAction.Core.sprite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RetroAction.Tests
{
    /// <summary>
    /// Drives MainControl as MainForm does: Windows platform, JoyPad keys, update then draw each frame.
    /// Settings and saves go to a fresh folder for each test.
    /// </summary>
    internal class Game : IDisposable
    {
        public MainControl control;
        public FrameControler fcon = new FrameControler();
        public string folder = Path.Combine(Path.GetTempPath(), "retroaction-test-" + Guid.NewGuid().ToString("N"));

        public Game()
        {
            Directory.CreateDirectory(folder);
            // Both point at the fresh folder so settings and saves land there. The save test
            // expects folder/data/save.dat.
            Environment.CurrentDirectory = folder;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            // JoyPad is a single shared instance, so keys left down by an earlier test are
            // released here.
            for (int k = 0; k < 8; k++) JoyPad.getInstance().KeyboardSet(k, false);
            MainControl.setLocale(null);
            MainControl.setKeySwap(false);
            if (MainControl.control != null) MainControl.control.Dispose();
        }

        /// <summary>The loading screen, then init to the title, as MainForm_Shown.</summary>
        public Game Start()
        {
            if (MainControl.control != null) MainControl.control.Dispose();
            CrossResourceLoader.setPlatform(new WindowsResourceLoader());
            // NPC keeps the font of the first platform in the process; this one also hosts the phone front end
            typeof(RetroAction.Core.core.NPC).GetField("font", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, CrossResourceLoader.getFont(10, "PixelMplus10-Regular.ttf"));
            control = MainControl.getControl();
            control.draw(fcon);
            control.init();
            return this;
        }

        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                control.update();
                control.draw(fcon);
                fcon.nowaitNextLogicFrame();
            }
        }

        public void Press(Keyboard.KEY key, int frames = 1)
        {
            JoyPad.getInstance().KeyboardSet((int)key, true);
            Frames(frames);
            JoyPad.getInstance().KeyboardSet((int)key, false);
            // The extra frame with the key released separates two Presses of the same key.
            Frames(1);
        }

        public void Hold(Keyboard.KEY key, bool down)
        {
            JoyPad.getInstance().KeyboardSet((int)key, down);
        }

        public string Scene
        {
            get { return Private(control, "currentScene").ToString(); }
        }

        public Player Player
        {
            get { return control.player; }
        }

        /// <summary>New Game from the title: X on the first entry.</summary>
        public Game NewGame()
        {
            Start();
            Frames(31);
            // Pressing f once is relied on to bring the cursor back to entry 0.
            if ((int)Private(control, "titleCursol") != 0) Press(Keyboard.KEY.f);
            Press(Keyboard.KEY.z);
            Assert.Equal("dungeon", Scene);
            return this;
        }

        /// <summary>Stands the player on tile (x, y) and holds up at the door there.</summary>
        public void EnterDoor(int x, int y)
        {
            // Centres the player on the tile with its feet on the tile's bottom edge. Tile (3, 5)
            // with hit_height 16 gives (56, 88).
            Player.setPosition(x * 16 + 8, y * 16 + 16 - Player.hit_height / 2);
            Player.inertial_count = 0;
            Hold(Keyboard.KEY.f, true);
            Frames(8);
            Hold(Keyboard.KEY.f, false);
            Frames(1);
        }

        /// <summary>Keeps the monster beside the player and swings until it falls.</summary>
        public void Defeat(Monster boss)
        {
            // At most 120 frames. x alternates down and up each frame while the monster is kept 14
            // px to the right and 2 px up.
            for (int i = 0; i < 120 && control.list_monster.Contains(boss); i++)
            {
                boss.setPosition(Player.posx + 14, Player.posy - 2);
                Player.isFrontward = true;
                Hold(Keyboard.KEY.x, i % 2 == 0);
                Frames(1);
            }
            Hold(Keyboard.KEY.x, false);
            Assert.DoesNotContain(boss, control.list_monster);
        }

        /// <summary>Whether any pixel of the screen in the rectangle is white (text).</summary>
        public bool WhiteIn(int x, int y, int w, int h)
        {
            System.Drawing.Bitmap bmp = ((GdiImage)control.getImage()).image;
            for (int j = y; j < y + h; j++)
                for (int i = x; i < x + w; i++)
                    if (bmp.GetPixel(i, j).ToArgb() == -1) return true;
            return false;
        }

        public static object Private(object target, string name)
        {
            // A Type may be passed to read a static field; the instance is then null.
            Type type = target as Type ?? target.GetType();
            FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return field.GetValue(target is Type ? null : target);
        }

        public void Dispose()
        {
            // The current directory is moved out of the folder first. A delete that still fails is
            // ignored.
            Environment.CurrentDirectory = Path.GetTempPath();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
