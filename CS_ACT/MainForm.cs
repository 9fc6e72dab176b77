/*
 * Hosts the game in a fixed-size window. It sizes the form from the stored scale, runs the game's
 * update, sound and draw loop on the UI thread, shows each frame in an InterpolatedPictureBox and
 * turns key presses into pad input. The loop starts from the Shown handler and returns only after
 * FormClosing sets stop. Key, click and close events reach the form through FrameControler's
 * DoEvents calls. Settings are read through ConfigSaveManager on load, on show and after the
 * settings dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using net.norletix.cross.platform.windows;

namespace RetroAction.Windows
{
    public partial class MainForm : Form
    {
        RetroAction.Core.MainControl maincontrol;
        /// <summary>
        /// Paces the loop in real time; fcon is the separate counter that is passed to draw and
        /// whose frame count drives the sound update and the button pulse.
        /// </summary>
        private FrameControler frameControler = new FrameControler();
        private RetroAction.FrameControler fcon = new RetroAction.FrameControler();

        /// <summary>
        /// A single settings form is reused on every click; a form shown with ShowDialog is hidden,
        /// not disposed, when it closes, so it can be shown again.
        /// </summary>
        Config config = new Config();

        bool stop = false;
        int scale;

        /// <summary>
        /// Maps physical keys to the game's logical key codes; several physical keys may share one
        /// code.
        /// </summary>
        Dictionary<Keys, int> dicPadmap = new Dictionary<Keys, int>();

        public MainForm()
        {
            this.InitializeComponent();
            this.setKeyMap();
            this.pictureBox_screen.Interpolation = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
        }

        private void MainForm_Load(object _sender, EventArgs _e)
        {
            net.norletix.cross.CrossResourceLoader.setPlatform(new net.norletix.cross.platform.windows.WindowsResourceLoader());

            this.maincontrol = RetroAction.Core.MainControl.getControl();
            this.sizeChanged(ConfigSaveManager.load());
        }

        private void sizeChanged(ConfigSave data)
        {
            // A stored scale s from 0 to 4 gives a multiplier of s + 1; the default 2 makes the
            // window three times the game screen.
            scale = (data.scale + 1) % 6;
            this.ClientSize = new System.Drawing.Size(RetroAction.Core.MainControl.SCREEN_WIDTH * scale, RetroAction.Core.MainControl.SCREEN_HEIGHT * scale);
            this.pictureBox_screen.Size = this.ClientSize;
            this.pictureBox_screen.Left = 0;
            this.pictureBox_screen.Top = 0;
        }

        private void MainForm_Shown(object _sender, EventArgs _e)
        {
            // init draw
            this.maincontrol.draw(fcon);
            GdiImage image = (GdiImage)this.maincontrol.getImage();
            this.pictureBox_screen.Image = image.image;
            Application.DoEvents();
            // Pumping messages around a 100 ms wait lets the window paint the first frame before
            // init runs.
            Task.Delay(100).Wait();
            Application.DoEvents();

            maincontrol.init();

            ConfigSave conf = ConfigSaveManager.load();
            JoyPad.padNumber = (uint)conf.pad;
            JoyPad.getInstance().StickClear();
            RetroAction.Core.MainControl.setKeySwap(conf.keyswap);

            // Shown does not return until the window closes; later events are handled from the
            // DoEvents calls inside this loop.
            this.mainloop();
        }

        private void MainForm_FormClosing(object _sender, FormClosingEventArgs _e)
        {
            this.stop = true;
        }

        void mainloop()
        {
            frameControler.start();
            this.stop = false;
            while (this.stop == false)
            {
                maincontrol.update();
                RetroAction.Core.core.SoundManager.update(this.fcon.getFrameCount());
                this.maincontrol.draw(this.fcon);

                GdiImage image = (GdiImage)this.maincontrol.getImage();
                this.pictureBox_screen.Image = image.image;

                frameControler.waitNextFrame();
                if (this.stop)
                {
                    // the window closed while waiting: it is disposed
                    break;
                }

                this.fcon.nowaitNextDrawFrame();
                this.fcon.nowaitNextLogicFrame();

                this.pictureBox_setting.Visible = maincontrol.canSetting();
                if (maincontrol.canSetting())
                {
                    // Pulses the settings button. The frame count mod 128 is folded into a 0 to 64
                    // triangle and mapped to grey 100 to 228, e.g. count 200 gives 72, then 56,
                    // then 212; one cycle takes 128 frames.
                    int c = (int)(this.fcon.getFrameCount() % 128);
                    if (c > 63) c = 128 - c;
                    c = c * 2 + 100;
                    this.pictureBox_setting.BackColor = Color.FromArgb(c, c, c);
                }
            }
            // Runs once the loop ends, after the last update, draw and sound step.
            maincontrol.Dispose();
        }

        private void pictureBox_setting_MouseClick(object _sender, MouseEventArgs _e)
        {
            // Removing before adding keeps exactly one subscription, however many times the button
            // is clicked.
            this.config.FormClosed -= Config_FormClosed;
            this.config.FormClosed += Config_FormClosed;
            // Modal: this click is handled inside waitNextFrame's DoEvents, so the game loop is
            // paused until the dialog closes.
            this.config.ShowDialog();
        }

        private void Config_FormClosed(object _sender, FormClosedEventArgs _e)
        {
            // Rereads the settings from disk and applies size, pad number and key swap, as Load
            // and Shown do.
            ConfigSave conf = ConfigSaveManager.load();
            this.sizeChanged(conf);
            JoyPad.padNumber = (uint)conf.pad;
            JoyPad.getInstance().StickClear();
            RetroAction.Core.MainControl.setKeySwap(conf.keyswap);
        }

        private void setKeyMap()
        {
            // Dictionary.Add throws on a repeated key, so each physical key is listed once and
            // this method may run only once.
            dicPadmap.Add(Keys.N, (int)Keyboard.KEY.z);
            dicPadmap.Add(Keys.M, (int)Keyboard.KEY.x);
            dicPadmap.Add(Keys.B, (int)Keyboard.KEY.c);

            dicPadmap.Add(Keys.X, (int)Keyboard.KEY.z);
            dicPadmap.Add(Keys.C, (int)Keyboard.KEY.x);
            dicPadmap.Add(Keys.Z, (int)Keyboard.KEY.c);

            dicPadmap.Add(Keys.Space, (int)Keyboard.KEY.space);
            dicPadmap.Add(Keys.Escape, (int)Keyboard.KEY.space);

            dicPadmap.Add(Keys.W, (int)Keyboard.KEY.f);
            dicPadmap.Add(Keys.S, (int)Keyboard.KEY.d);
            dicPadmap.Add(Keys.A, (int)Keyboard.KEY.s);
            dicPadmap.Add(Keys.D, (int)Keyboard.KEY.g);

            dicPadmap.Add(Keys.Up, (int)Keyboard.KEY.f);
            dicPadmap.Add(Keys.Down, (int)Keyboard.KEY.d);
            dicPadmap.Add(Keys.Left, (int)Keyboard.KEY.s);
            dicPadmap.Add(Keys.Right, (int)Keyboard.KEY.g);
        }

        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys that are not in the map are ignored; KeyUp sends false for the same code.
            if (dicPadmap.ContainsKey(e.KeyCode))
            {
                JoyPad.getInstance().KeyboardSet(dicPadmap[e.KeyCode], true);
            }
        }

        private void MainForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (dicPadmap.ContainsKey(e.KeyCode))
            {
                JoyPad.getInstance().KeyboardSet(dicPadmap[e.KeyCode], false);
            }
        }
    }
}
