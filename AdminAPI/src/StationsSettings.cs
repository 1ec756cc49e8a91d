/*
 * Settings page for station colors, backed only by AdminMain.m_UserPref.m_StationColors. Init
 * copies the four stored colors into the selectors. The checkbox paints them black and disables
 * them, and SaveSettings writes them back to the same preferences.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AdminAPI
{
    public class StationsSettings : AdminSettings
    {
        private IContainer components;

        private GroupBox groupBox6;

        private CheckBox checkBox6;
        private Panel panel3;
        private Button button3;
        private CommonUtils.ColorSelector colselStationsEmail;
        private CommonUtils.ColorSelector colselStationsExternal;
        private CommonUtils.ColorSelector colselStationsSip;
        private CommonUtils.ColorSelector colselStationsDefault;
        /// <summary>
        /// One dialog shared by all four selectors, attached to each in Init.
        /// </summary>
        private ColorDialog colorDialog1;

        public StationsSettings()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            // Set before the colors: a checked box fires the handler, which blackens the selectors
            // and disables panel3. The lines below then restore the stored colors while the panel
            // stays disabled.
            checkBox6.Checked = ! AdminMain.m_UserPref.m_UseStationsColors;

            colselStationsDefault.Color = AdminMain.m_UserPref.m_StationColors.m_Default;
            colselStationsDefault.m_ColorDialog = colorDialog1;

            colselStationsSip.Color = AdminMain.m_UserPref.m_StationColors.m_SIP;
            colselStationsSip.m_ColorDialog = colorDialog1;
            
            colselStationsEmail.Color = AdminMain.m_UserPref.m_StationColors.m_Email;
            colselStationsEmail.m_ColorDialog = colorDialog1;
            
            colselStationsExternal.Color = AdminMain.m_UserPref.m_StationColors.m_External;
            colselStationsExternal.m_ColorDialog = colorDialog1;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // The defaults are written straight into the user preferences, so they stay in place
            // even if SaveSettings is never called.
            AdminMain.m_UserPref.m_StationColors.SetToDefault();

            colselStationsDefault.Color = AdminMain.m_UserPref.m_StationColors.m_Default;
            colselStationsSip.Color = AdminMain.m_UserPref.m_StationColors.m_SIP;
            colselStationsExternal.Color = AdminMain.m_UserPref.m_StationColors.m_External;
            colselStationsEmail.Color = AdminMain.m_UserPref.m_StationColors.m_Email;
            // Repaints the panel after the four color changes.
            panel3.Refresh();
        }

        private void checkBox6_CheckedChanged( object sender, EventArgs e )
        {
            // Checking the box paints the four selectors black. Unchecking only re-enables the
            // panel and leaves them black.
            if ( checkBox6.Checked )
            {
                colselStationsDefault.Color = Color.Black.ToArgb();
                colselStationsSip.Color = Color.Black.ToArgb();
                colselStationsExternal.Color = Color.Black.ToArgb();
                colselStationsEmail.Color = Color.Black.ToArgb();
            }
            panel3.Enabled = ! checkBox6.Checked;
        }
        
        public override void SaveSettings()
        {
            // Inverted because the checkbox means "don't use colors".
            AdminMain.m_UserPref.m_UseStationsColors = ! checkBox6.Checked;

            // If the box was checked during this session, these are the black values the handler
            // set.
            AdminMain.m_UserPref.m_StationColors.m_Default = colselStationsDefault.Color;
            AdminMain.m_UserPref.m_StationColors.m_SIP = colselStationsSip.Color;
            AdminMain.m_UserPref.m_StationColors.m_External = colselStationsExternal.Color;
            AdminMain.m_UserPref.m_StationColors.m_Email = colselStationsEmail.Color;
        }

        #region ( kod generovany pri editaci dialogu )

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Lays out the group box, the checkbox and a panel of four selectors in two columns, with
        /// the Default button at the bottom left. The selectors get no initial color here, only in
        /// Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.colselStationsEmail = new CommonUtils.ColorSelector();
            this.colselStationsExternal = new CommonUtils.ColorSelector();
            this.colselStationsSip = new CommonUtils.ColorSelector();
            this.colselStationsDefault = new CommonUtils.ColorSelector();
            this.button3 = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.groupBox6.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.checkBox6);
            this.groupBox6.Controls.Add(this.panel3);
            this.groupBox6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox6.Location = new System.Drawing.Point(0, 0);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(531, 467);
            this.groupBox6.TabIndex = 2;
            this.groupBox6.TabStop = false;
            this.groupBox6.Tag = "SETTINGS_COLORS_STATIONS";
            this.groupBox6.Text = "Nastavení barev stanic";
            // 
            // checkBox6
            // 
            this.checkBox6.AutoSize = true;
            this.checkBox6.Location = new System.Drawing.Point(17, 24);
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new System.Drawing.Size(111, 17);
            this.checkBox6.TabIndex = 35;
            this.checkBox6.Tag = "SETTINGS_COLORS_DISABLE";
            this.checkBox6.Text = "Nepoužívat barvy";
            this.checkBox6.UseVisualStyleBackColor = true;
            this.checkBox6.CheckedChanged += new System.EventHandler(this.checkBox6_CheckedChanged);
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.colselStationsEmail);
            this.panel3.Controls.Add(this.colselStationsExternal);
            this.panel3.Controls.Add(this.colselStationsSip);
            this.panel3.Controls.Add(this.colselStationsDefault);
            this.panel3.Controls.Add(this.button3);
            this.panel3.Location = new System.Drawing.Point(6, 42);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(519, 419);
            this.panel3.TabIndex = 36;
            // 
            // colselStationsEmail
            // 
            this.colselStationsEmail.Location = new System.Drawing.Point(241, 40);
            this.colselStationsEmail.Name = "colselStationsEmail";
            this.colselStationsEmail.Size = new System.Drawing.Size(215, 29);
            this.colselStationsEmail.TabIndex = 48;
            this.colselStationsEmail.Tag = "SETTINGS_COLORS_STATIONS_EMAIL";
            this.colselStationsEmail.TText = "Email";
            // 
            // colselStationsExternal
            // 
            this.colselStationsExternal.Location = new System.Drawing.Point(241, 5);
            this.colselStationsExternal.Name = "colselStationsExternal";
            this.colselStationsExternal.Size = new System.Drawing.Size(215, 29);
            this.colselStationsExternal.TabIndex = 47;
            this.colselStationsExternal.Tag = "SETTINGS_COLORS_STATIONS_EXTERNAL";
            this.colselStationsExternal.TText = "Externi";
            // 
            // colselStationsSip
            // 
            this.colselStationsSip.Location = new System.Drawing.Point(3, 40);
            this.colselStationsSip.Name = "colselStationsSip";
            this.colselStationsSip.Size = new System.Drawing.Size(215, 29);
            this.colselStationsSip.TabIndex = 46;
            this.colselStationsSip.Tag = "SETTINGS_COLORS_STATIONS_SIP";
            this.colselStationsSip.TText = "SIP";
            // 
            // colselStationsDefault
            // 
            this.colselStationsDefault.Location = new System.Drawing.Point(3, 5);
            this.colselStationsDefault.Name = "colselStationsDefault";
            this.colselStationsDefault.Size = new System.Drawing.Size(215, 29);
            this.colselStationsDefault.TabIndex = 45;
            this.colselStationsDefault.Tag = "SETTINGS_COLORS_STATIONS_DEFAULT";
            this.colselStationsDefault.TText = "Default";
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button3.Location = new System.Drawing.Point(11, 384);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 35;
            this.button3.Tag = "COMMON_DEFAULT";
            this.button3.Text = "Default";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // StationsSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox6);
            this.Name = "StationsSettings";
            this.Size = new System.Drawing.Size( 531, 467 );
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
