using System;
using System.Windows.Forms;

namespace RetroAction.Windows
{
    /// <summary>
    /// Settings dialog: joystick number, key swap and window scale, kept by ConfigSaveManager.
    /// </summary>
    public partial class Config : Form
    {
        public Config()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The fields are refilled from the file each time the dialog appears, so edits left by
        /// Cancel are gone the next time it opens.
        /// </summary>
        private void Config_VisibleChanged(object _sender, EventArgs _e)
        {
            if (this.Visible)
            {
                ConfigSave conf = ConfigSaveManager.load();
                this.numericUpDown_pad.Value = conf.pad;
                this.checkBox_keyswap.Checked = conf.keyswap;
                // The saved scale must be 0 to 4 and the pad 0 to 15, the ranges of these
                // controls, or the assignment throws.
                this.comboBox_scale.SelectedIndex = conf.scale;
            }
            else if (Application.OpenForms.Count > 0 && Application.OpenForms[0] != this)
            {
                // Mono leaves no control focused when a modal dialog closes: give the keys back to the window that opened it
                Form opener = Application.OpenForms[0];
                opener.BeginInvoke((Action)(() => opener.Focus()));
            }
        }

        private void button_ok_Click(object _sender, EventArgs _e)
        {
            ConfigSave conf = new ConfigSave();
            conf.pad = (int)this.numericUpDown_pad.Value;
            conf.keyswap = this.checkBox_keyswap.Checked;
            conf.scale = this.comboBox_scale.SelectedIndex;
            // Saved before Close because MainForm reads the file back in its FormClosed handler.
            ConfigSaveManager.save(conf);
            this.Close();
        }

        private void button_cancel_Click(object _sender, EventArgs _e)
        {
            this.Close();
        }
    }
}
