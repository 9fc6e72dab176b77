namespace RetroAction.Windows
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.pictureBox_setting = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBox_screen = new RetroAction.Windows.InterpolatedPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_setting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_screen)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_setting
            // 
            this.pictureBox_setting.BackColor = System.Drawing.Color.Silver;
            this.pictureBox_setting.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox_setting.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_setting.Image = global::RetroAction.Windows.Properties.Resources.haguruma;
            this.pictureBox_setting.Location = new System.Drawing.Point(9, 9);
            this.pictureBox_setting.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_setting.Name = "pictureBox_setting";
            this.pictureBox_setting.Padding = new System.Windows.Forms.Padding(3);
            this.pictureBox_setting.Size = new System.Drawing.Size(40, 40);
            this.pictureBox_setting.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_setting.TabIndex = 1;
            this.pictureBox_setting.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBox_setting, "Game Setting");
            this.pictureBox_setting.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox_setting_MouseClick);
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 200;
            // 
            // pictureBox_screen
            // 
            this.pictureBox_screen.BackColor = System.Drawing.Color.Gray;
            this.pictureBox_screen.Interpolation = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.pictureBox_screen.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_screen.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_screen.Name = "pictureBox_screen";
            this.pictureBox_screen.Size = new System.Drawing.Size(294, 202);
            this.pictureBox_screen.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_screen.TabIndex = 0;
            this.pictureBox_screen.TabStop = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(289, 195);
            this.Controls.Add(this.pictureBox_setting);
            this.Controls.Add(this.pictureBox_screen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "CS ACT";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_setting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_screen)).EndInit();
            this.ResumeLayout(false);
        }

        private RetroAction.Windows.InterpolatedPictureBox pictureBox_screen;
        private System.Windows.Forms.PictureBox pictureBox_setting;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
