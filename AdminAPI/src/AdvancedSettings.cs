/*
 * Settings page with one check box mirroring the shared preference m_GetDestBeforeDelete: Init
 * copies the preference into the box, and SaveSettings writes the box back, so changes stay local
 * until saved.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AdminAPI
{
    public class AdvancedSettings : AdminSettings
    {

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBox5;
        public AdvancedSettings()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            checkBox5.Checked = AdminMain.m_UserPref.m_GetDestBeforeDelete;
        }
        public override void SaveSettings()
        {
            AdminMain.m_UserPref.m_GetDestBeforeDelete = checkBox5.Checked;
        }
        /// <summary>
        /// Disposes the components container only when disposing is true, then always calls the
        /// base dispose.
        /// </summary>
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
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // checkBox5
            this.checkBox5.AutoSize = true;
            this.checkBox5.Location = new System.Drawing.Point(17, 24);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new System.Drawing.Size(215, 17);
            this.checkBox5.TabIndex = 50;
            this.checkBox5.Tag = "SETTINGS_ADVANCED_GET_DESTS";
            this.checkBox5.Text = "SETTINGS_ADVANCED_GET_DESTS";
            this.checkBox5.UseVisualStyleBackColor = true;
            // AdvancedSettings
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBox5);
            this.Name = "AdvancedSettings";
            this.Size = new System.Drawing.Size(435, 132);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
