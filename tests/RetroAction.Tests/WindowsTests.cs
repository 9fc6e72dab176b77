/*
 * Tests the Windows front end of the game: the main form's load, close, settings and key handling,
 * the pause screen, and background-music looping. Most tests work inside a Game helper and call
 * the form's private event handlers by reflection through Call, so no message loop is needed.
 * Game.Private reads private fields the same way. The closing test instead runs the whole program
 * in a second AppDomain and inspects it through DoCallBack and domain data. Tests that change the
 * static key swap or pad number reset them before returning.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using net.norletix.cross.platform.windows;
using RetroAction.Core;
using RetroAction.Windows;
using Xunit;

namespace RetroAction.Tests
{
    public class WindowsTests
    {
        /// <summary>
        /// GetMethod returns null when no non-public instance method has this name, so a renamed
        /// handler fails here with a NullReferenceException. An exception thrown inside the handler
        /// arrives wrapped in a TargetInvocationException.
        /// </summary>
        private static void Call(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        [Fact]
        public void W1_WindowOpensAtTheSavedScaleWithLoadingScreenThenTitle()
        {
            using (Game game = new Game())
            using (MainForm form = new MainForm())
            {
                // Load is invoked by hand because the form is never shown. The 960 by 540 client
                // size matches scale index 2, the value W10 finds selected when the dialog opens.
                Call(form, "MainForm_Load", form, EventArgs.Empty);
                Assert.Equal(new System.Drawing.Size(960, 540), form.ClientSize);
                // Points the helper at the static control the form created, so the draw and init
                // below act on it.
                game.control = MainControl.control;
                // A draw before init must show the loading screen, with white in the checked area
                // and settings not yet allowed.
                game.control.draw(game.fcon);
                Assert.True(game.WhiteIn(100, 80, 120, 20));
                Assert.False(game.control.canSetting());
                // init moves from loading to the title scene, after which settings become
                // available.
                game.control.init();
                Assert.Equal("title", game.Scene);
                Assert.True(game.control.canSetting());
            }
        }

        [Fact]
        public void W1_ClosingTheWindowEndsTheProgram()
        {
            using (Game game = new Game())
            {
                // a domain of its own, as the program has a process of its own: Mono's Windows Forms posts a plain loop's quit to the thread that used it first
                AppDomain domain = AppDomain.CreateDomain("CS ACT", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    // ExecuteAssembly runs the program's entry point on a background thread, so a
                    // hang cannot keep the test process alive.
                    Thread program = new Thread(() => domain.ExecuteAssembly(typeof(MainForm).Assembly.Location));
                    program.IsBackground = true;
                    program.Start();
                    // DoCallBack runs CloseAtTheTitle inside the program's domain, where
                    // MainControl.control and Application.OpenForms are that domain's statics, not
                    // this one's.
                    domain.DoCallBack(CloseAtTheTitle);
                    Assert.True(program.Join(30000), "Program.Main still runs after its window closed");
                    // Statics cannot be read across domains, so the result is copied into domain
                    // data with SetData and read back here with GetData.
                    domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("disposed", MainControl.control == null));
                    Assert.True((bool)domain.GetData("disposed"));
                    // Only the BackColorChanged hook set in CloseAtTheTitle writes this key, and
                    // only after disposal, so null means the loop left the gear alone.
                    Assert.Null(domain.GetData("touched after closing"));
                }
                finally
                {
                    // Runs even when an assertion fails, tearing down whatever the program left
                    // running.
                    AppDomain.Unload(domain);
                }
            }
        }

        private static void CloseAtTheTitle()
        {
            // Polls every 100 ms for at most 300 tries, about 30 seconds. If the title never
            // comes, the method carries on anyway and the later asserts fail.
            for (int i = 0; i < 300 && (MainControl.control == null || !MainControl.control.canSetting()); i++) Thread.Sleep(100);
            Form window = Application.OpenForms[0];
            // the game loop touches no control of the window once it has closed
            Control gear = (Control)Game.Private(window, "pictureBox_setting");
            gear.BackColorChanged += (s, e) => { if (window.IsDisposed) AppDomain.CurrentDomain.SetData("touched after closing", true); };
            // BeginInvoke queues the close on the thread that owns the window rather than closing
            // it from this callback's thread.
            window.BeginInvoke(new Action(window.Close));
        }

        [Fact]
        public void W7_PauseResumesAndHoldingOkReturnsToTitle()
        {
            using (Game game = new Game())
            {
                // Counts calls of the ad hook; opening the pause screen must show exactly one.
                int ads = 0;
                GameDelegate.AdShowing = () => ads++;
                game.NewGame();
                game.Press(Keyboard.KEY.space);
                Assert.Equal("pause", game.Scene);
                Assert.True(game.control.canSetting());
                Assert.True(game.WhiteIn(80 + 90, 35, 60, 20));
                Assert.Equal(1, ads);
                game.Press(Keyboard.KEY.space);
                Assert.Equal("dungeon", game.Scene);
                game.Press(Keyboard.KEY.space);
                // A press of length 60 leaves the game paused, while 90 reaches the title.
                game.Press(Keyboard.KEY.x, 60);
                Assert.Equal("pause", game.Scene);
                game.Press(Keyboard.KEY.x, 90);
                Assert.Equal("title", game.Scene);
            }
        }

        [Fact]
        public void W10_SettingsDialogSavesAndTheWindowAppliesThem()
        {
            using (Game game = new Game())
            using (MainForm form = new MainForm())
            {
                Call(form, "MainForm_Load", form, EventArgs.Empty);
                // The handler on Shown fills in the form's private settings dialog once it appears
                // and presses OK, before the click handler returns.
                Config config = (Config)Game.Private(form, "config");
                config.Shown += (s, e) =>
                {
                    Assert.Equal(2, ((ComboBox)Game.Private(config, "comboBox_scale")).SelectedIndex);
                    ((ComboBox)Game.Private(config, "comboBox_scale")).SelectedIndex = 3;
                    ((CheckBox)Game.Private(config, "checkBox_keyswap")).Checked = true;
                    ((NumericUpDown)Game.Private(config, "numericUpDown_pad")).Value = 2;
                    ((Button)Game.Private(config, "button_ok")).PerformClick();
                };
                // A click on the gear, with null event args, opens the dialog.
                Call(form, "pictureBox_setting_MouseClick", form, null);
                Assert.Equal(new System.Drawing.Size(1280, 720), form.ClientSize);
                Assert.Equal(2u, JoyPad.padNumber);
                // Reloads from disk to confirm all three values were written to setting.dat in the
                // helper's folder.
                ConfigSave saved = ConfigSaveManager.load();
                Assert.Equal(new object[] { 3, true, 2 }, new object[] { saved.scale, saved.keyswap, saved.pad });
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.folder, "setting.dat")));
                // Key swap and pad number are static, so they are reset for later tests.
                MainControl.setKeySwap(false);
                JoyPad.padNumber = 0;
            }
        }

        [Fact]
        public void W11_KeysDriveThePadAndTheSwapTradesJumpForAttack()
        {
            using (Game game = new Game())
            using (MainForm form = new MainForm())
            {
                JoyPad pad = JoyPad.getInstance();
                // Sends key down, updates the pad, samples the button, then sends key up and
                // updates again. It returns true only if the button was down after the press and
                // up after the release.
                Func<Keys, Func<bool>, bool> pressed = (key, button) =>
                {
                    Call(form, "MainForm_KeyDown", form, new KeyEventArgs(key));
                    pad.Update();
                    bool down = button();
                    Call(form, "MainForm_KeyUp", form, new KeyEventArgs(key));
                    pad.Update();
                    return down && !button();
                };
                // With swap off, each of these pad buttons answers to two keys.
                Assert.True(pressed(Keys.X, () => pad.ButtonCross) && pressed(Keys.N, () => pad.ButtonCross));
                Assert.True(pressed(Keys.C, () => pad.ButtonCircle) && pressed(Keys.M, () => pad.ButtonCircle));
                Assert.True(pressed(Keys.Z, () => pad.ButtonSquare) && pressed(Keys.B, () => pad.ButtonSquare));
                Assert.True(pressed(Keys.Space, () => pad.ButtonL1) && pressed(Keys.Escape, () => pad.ButtonL1));
                Assert.True(pressed(Keys.Up, () => pad.ButtonUP) && pressed(Keys.W, () => pad.ButtonUP));
                Assert.True(pressed(Keys.Down, () => pad.ButtonDOWN) && pressed(Keys.S, () => pad.ButtonDOWN));
                Assert.True(pressed(Keys.Left, () => pad.ButtonLEFT) && pressed(Keys.A, () => pad.ButtonLEFT));
                Assert.True(pressed(Keys.Right, () => pad.ButtonRIGHT) && pressed(Keys.D, () => pad.ButtonRIGHT));

                game.NewGame();
                game.Frames(40);
                // With swap on, holding z for three frames gives no jump but sets sword type 1,
                // while pressing x afterwards makes the player jump.
                MainControl.setKeySwap(true);
                game.Hold(Keyboard.KEY.z, true);
                game.Frames(3);
                Assert.Equal(0, game.Player.jumpcount);
                Assert.Equal(1, game.Player.sword.sword_type);
                game.Hold(Keyboard.KEY.z, false);
                game.Press(Keyboard.KEY.x, 3);
                Assert.True(game.Player.jumpcount > 0);
                MainControl.setKeySwap(false);
            }
        }

        [Fact]
        public void W12_MusicLoopsByItsLength()
        {
            using (Game game = new Game())
            {
                game.Start();
                // Reads WindowsSound's private static loop end, which is in the same time units
                // passed to update.
                Func<long> loopEnd = () => (long)Game.Private(typeof(WindowsSound), "loopEndTime");
                RetroAction.Core.core.SoundManager.update(1000);
                RetroAction.Core.core.SoundManager.playBGM("bgm2");
                // Playing bgm2 at time 1000 sets the end to 1000 + 228 * 60 = 14680.
                Assert.Equal(1000 + 228 * 60, loopEnd());
                // One unit past that end the track restarts, so the end moves to 14681 + 13680 =
                // 28361.
                RetroAction.Core.core.SoundManager.update(1000 + 228 * 60 + 1);
                Assert.Equal(1000 + 228 * 60 + 1 + 228 * 60, loopEnd());
                RetroAction.Core.core.SoundManager.stopBGM();
                RetroAction.Core.core.SoundManager.playBGM("bgm12");
                // After stopBGM, playing bgm12 leaves loopBGM as bgm2, and the end becomes 14681 +
                // 65535 * 60 = 3946781.
                Assert.Equal("bgm2", Game.Private(typeof(WindowsSound), "loopBGM"));
                Assert.Equal(1000 + 228 * 60 + 1 + 65535L * 60, loopEnd());
            }
        }
    }
}
