namespace RetroAction.Windows
{
    partial class Config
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
            this.label_pad = new System.Windows.Forms.Label();
            this.numericUpDown_pad = new System.Windows.Forms.NumericUpDown();
            this.checkBox_keyswap = new System.Windows.Forms.CheckBox();
            this.label_scale = new System.Windows.Forms.Label();
            this.comboBox_scale = new System.Windows.Forms.ComboBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_pad)).BeginInit();
            this.SuspendLayout();
            // 
            // label_pad
            // 
            this.label_pad.AutoSize = true;
            this.label_pad.Location = new System.Drawing.Point(12, 16);
            this.label_pad.Name = "label_pad";
            this.label_pad.Text = "Joystick number";
            // 
            // numericUpDown_pad
            // 
            this.numericUpDown_pad.Location = new System.Drawing.Point(130, 12);
            this.numericUpDown_pad.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
            this.numericUpDown_pad.Name = "numericUpDown_pad";
            this.numericUpDown_pad.Size = new System.Drawing.Size(60, 19);
            this.numericUpDown_pad.TabIndex = 0;
            // 
            // checkBox_keyswap
            // 
            this.checkBox_keyswap.AutoSize = true;
            this.checkBox_keyswap.Location = new System.Drawing.Point(12, 42);
            this.checkBox_keyswap.Name = "checkBox_keyswap";
            this.checkBox_keyswap.TabIndex = 1;
            this.checkBox_keyswap.Text = "Swap jump and attack";
            // 
            // label_scale
            // 
            this.label_scale.AutoSize = true;
            this.label_scale.Location = new System.Drawing.Point(12, 72);
            this.label_scale.Name = "label_scale";
            this.label_scale.Text = "Window scale";
            // 
            // comboBox_scale
            // 
            this.comboBox_scale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_scale.Items.AddRange(new object[] { "x1", "x2", "x3", "x4", "x5" });
            this.comboBox_scale.Location = new System.Drawing.Point(130, 68);
            this.comboBox_scale.Name = "comboBox_scale";
            this.comboBox_scale.Size = new System.Drawing.Size(60, 20);
            this.comboBox_scale.TabIndex = 2;
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(34, 104);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 3;
            this.button_ok.Text = "OK";
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(115, 104);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 4;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // Config
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(204, 139);
            this.Controls.Add(this.label_pad);
            this.Controls.Add(this.numericUpDown_pad);
            this.Controls.Add(this.checkBox_keyswap);
            this.Controls.Add(this.label_scale);
            this.Controls.Add(this.comboBox_scale);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Config";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Game Setting";
            this.VisibleChanged += new System.EventHandler(this.Config_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_pad)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label_pad;
        private System.Windows.Forms.NumericUpDown numericUpDown_pad;
        private System.Windows.Forms.CheckBox checkBox_keyswap;
        private System.Windows.Forms.Label label_scale;
        private System.Windows.Forms.ComboBox comboBox_scale;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;
    }
}
