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

        private void Config_VisibleChanged(object _sender, EventArgs _e)
        {
            if (this.Visible)
            {
                ConfigSave conf = ConfigSaveManager.load();
                this.numericUpDown_pad.Value = Math.Max(0, Math.Min(15, conf.pad));
                this.checkBox_keyswap.Checked = conf.keyswap;
                this.comboBox_scale.SelectedIndex = Math.Max(0, Math.Min(4, conf.scale));
            }
        }

        private void button_ok_Click(object _sender, EventArgs _e)
        {
            ConfigSave conf = new ConfigSave();
            conf.pad = (int)this.numericUpDown_pad.Value;
            conf.keyswap = this.checkBox_keyswap.Checked;
            conf.scale = this.comboBox_scale.SelectedIndex;
            ConfigSaveManager.save(conf);
            this.Close();
        }

        private void button_cancel_Click(object _sender, EventArgs _e)
        {
            this.Close();
        }
    }
}
