namespace AdminAPI
{
    partial class MainSettings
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
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.stationsSettings1 = new AdminAPI.StationsSettings();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.loginsSettings1 = new AdminAPI.LoginsSettings();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tabsSettings1 = new AdminAPI.TabsSettings();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.portsSettings1 = new AdminAPI.PortsSettings();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.advancedSettings1 = new AdminAPI.AdvancedSettings();
            this.tabPage7.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.stationsSettings1);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage7.Size = new System.Drawing.Size(440, 461);
            this.tabPage7.TabIndex = 3;
            this.tabPage7.Tag = "SETTINGS_COLORS_TABSTATIONS";
            this.tabPage7.Text = "Stanice";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // stationsSettings1
            // 
            this.stationsSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stationsSettings1.Location = new System.Drawing.Point(3, 3);
            this.stationsSettings1.Name = "stationsSettings1";
            this.stationsSettings1.Size = new System.Drawing.Size(434, 455);
            this.stationsSettings1.TabIndex = 0;
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.loginsSettings1);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(440, 461);
            this.tabPage6.TabIndex = 2;
            this.tabPage6.Tag = "SETTINGS_COLORS_TABLOGINS";
            this.tabPage6.Text = "Loginy";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // loginsSettings1
            // 
            this.loginsSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loginsSettings1.Location = new System.Drawing.Point(3, 3);
            this.loginsSettings1.Name = "loginsSettings1";
            this.loginsSettings1.Size = new System.Drawing.Size(434, 455);
            this.loginsSettings1.TabIndex = 0;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.tabsSettings1);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(440, 461);
            this.tabPage5.TabIndex = 1;
            this.tabPage5.Tag = "SETTINGS_COLORS_TABTABLES";
            this.tabPage5.Text = "Tabulky";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // tabsSettings1
            // 
            this.tabsSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabsSettings1.Location = new System.Drawing.Point(3, 3);
            this.tabsSettings1.Name = "tabsSettings1";
            this.tabsSettings1.Size = new System.Drawing.Size(434, 455);
            this.tabsSettings1.TabIndex = 0;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.portsSettings1);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(440, 461);
            this.tabPage4.TabIndex = 0;
            this.tabPage4.Tag = "SETTINGS_COLORS_PORTS";
            this.tabPage4.Text = "Porty";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // portsSettings1
            // 
            this.portsSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portsSettings1.Location = new System.Drawing.Point(3, 3);
            this.portsSettings1.Name = "portsSettings1";
            this.portsSettings1.Size = new System.Drawing.Size(434, 455);
            this.portsSettings1.TabIndex = 0;
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPage4);
            this.tabControl2.Controls.Add(this.tabPage5);
            this.tabControl2.Controls.Add(this.tabPage6);
            this.tabControl2.Controls.Add(this.tabPage7);
            this.tabControl2.Controls.Add(this.tabPage1);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(448, 487);
            this.tabControl2.TabIndex = 4;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.advancedSettings1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(440, 461);
            this.tabPage1.TabIndex = 4;
            this.tabPage1.Tag = "SETTINGS_ADVANCED";
            this.tabPage1.Text = "Advanced";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // advancedSettings1
            // 
            this.advancedSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advancedSettings1.Location = new System.Drawing.Point(3, 3);
            this.advancedSettings1.Name = "advancedSettings1";
            this.advancedSettings1.Size = new System.Drawing.Size(434, 455);
            this.advancedSettings1.TabIndex = 0;
            // 
            // MainSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl2);
            this.Name = "MainSettings";
            this.Size = new System.Drawing.Size(448, 487);
            this.tabPage7.ResumeLayout(false);
            this.tabPage6.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabPage tabPage7;
        private StationsSettings stationsSettings1;
        private System.Windows.Forms.TabPage tabPage6;
        private LoginsSettings loginsSettings1;
        private System.Windows.Forms.TabPage tabPage5;
        private TabsSettings tabsSettings1;
        private System.Windows.Forms.TabPage tabPage4;
        private PortsSettings portsSettings1;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage1;
        private AdvancedSettings advancedSettings1;
    }
}
