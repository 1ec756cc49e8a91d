/*
 * Settings page for the seven login colors held in AdminMain.m_UserPref.m_LoginLocors. Init loads
 * each color into its ColorSelector and gives all of them the one shared ColorDialog. SaveSettings
 * copies the seven selector colors back and stores the inverted check box as m_UseLoginColors. The
 * Default button resets the preference object itself and reloads the selectors. The check box
 * blacks out the selectors and disables their panel. Init must run before the selectors are used,
 * because only Init attaches the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AdminAPI
{
    public class LoginsSettings : AdminSettings 
    {
        
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Panel panel2;

        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.CheckBox checkBox5;
        private CommonUtils.ColorSelector colselLoginUser;
        private CommonUtils.ColorSelector colselLoginViceManager;
        private CommonUtils.ColorSelector colselLoginManager;
        private CommonUtils.ColorSelector colselLoginViceSuper;
        private CommonUtils.ColorSelector colselLoginSuper;
        private CommonUtils.ColorSelector colselLoginViceAdmin;
        private CommonUtils.ColorSelector colselLoginAdmin;
        private System.Windows.Forms.ColorDialog colorDialog1;
        public LoginsSettings()
        {
            InitializeComponent();
        }

        public override void  Init()
        {
            colselLoginAdmin.Color = AdminMain.m_UserPref.m_LoginLocors.m_Admin;
            colselLoginAdmin.m_ColorDialog = this.colorDialog1;
            colselLoginViceAdmin.Color = AdminMain.m_UserPref.m_LoginLocors.m_ViceAdmin;
            colselLoginViceAdmin.m_ColorDialog = this.colorDialog1;
            colselLoginSuper.Color = AdminMain.m_UserPref.m_LoginLocors.m_Super;
            colselLoginSuper.m_ColorDialog = this.colorDialog1;
            colselLoginViceSuper.Color = AdminMain.m_UserPref.m_LoginLocors.m_ViceSuper;
            colselLoginViceSuper.m_ColorDialog = this.colorDialog1;
            colselLoginManager.Color = AdminMain.m_UserPref.m_LoginLocors.m_Manager;
            colselLoginManager.m_ColorDialog = this.colorDialog1;
            colselLoginViceManager.Color = AdminMain.m_UserPref.m_LoginLocors.m_ViceManager;
            colselLoginViceManager.m_ColorDialog = this.colorDialog1;
            
            colselLoginUser.Color = AdminMain.m_UserPref.m_LoginLocors.m_User;
            colselLoginUser.m_ColorDialog = this.colorDialog1;
            // The box means "do not use colors", so it holds the inverse of m_UseLoginColors. If
            // this turns the box on, checkBox5_CheckedChanged fires and paints the selectors
            // black.
            checkBox5.Checked = !AdminMain.m_UserPref.m_UseLoginColors;
        }

        private void button5_Click(object sender, EventArgs e)
        {
            // SetToDefault changes the stored preferences right away, not just the selectors, so
            // the reset persists even if SaveSettings never runs. The selectors are then reloaded
            // to match.
            AdminMain.m_UserPref.m_LoginLocors.SetToDefault();
            colselLoginAdmin.Color = AdminMain.m_UserPref.m_LoginLocors.m_Admin;
            colselLoginViceAdmin.Color = AdminMain.m_UserPref.m_LoginLocors.m_ViceAdmin;
            colselLoginManager.Color = AdminMain.m_UserPref.m_LoginLocors.m_Manager;
            colselLoginViceManager.Color = AdminMain.m_UserPref.m_LoginLocors.m_ViceManager;
            colselLoginSuper.Color = AdminMain.m_UserPref.m_LoginLocors.m_Super;
            colselLoginViceSuper.Color = AdminMain.m_UserPref.m_LoginLocors.m_ViceSuper;
            colselLoginUser.Color = AdminMain.m_UserPref.m_LoginLocors.m_User;
            panel2.Refresh();
        }

        private void checkBox5_CheckedChanged(object sender, EventArgs e)
        {
            // Checking sets every selector to black. Unchecking does not restore the earlier
            // colors, so the selectors stay black until Default is pressed or Init runs again. For
            // example, check then uncheck and save: all seven roles are stored as black with
            // m_UseLoginColors true.
            if (checkBox5.Checked)
            {
                colselLoginAdmin.Color = Color.Black.ToArgb();
                colselLoginViceAdmin.Color = Color.Black.ToArgb();
                colselLoginManager.Color = Color.Black.ToArgb();
                colselLoginViceManager.Color = Color.Black.ToArgb();
                colselLoginSuper.Color = Color.Black.ToArgb();
                colselLoginViceSuper.Color = Color.Black.ToArgb();
                colselLoginUser.Color = Color.Black.ToArgb();
            }
            panel2.Enabled = !checkBox5.Checked;
        }

        public override void SaveSettings()
        {
            // Colors are taken from the selectors as they stand. While the box is checked, all
            // seven stored colors become black and m_UseLoginColors is set to false.
            AdminMain.m_UserPref.m_LoginLocors.m_ViceManager = colselLoginViceManager.Color;
            AdminMain.m_UserPref.m_LoginLocors.m_User = colselLoginUser.Color;
            AdminMain.m_UserPref.m_LoginLocors.m_Manager = colselLoginManager.Color;
            AdminMain.m_UserPref.m_LoginLocors.m_Admin = colselLoginAdmin.Color;
            AdminMain.m_UserPref.m_LoginLocors.m_ViceAdmin = colselLoginViceAdmin.Color;
            AdminMain.m_UserPref.m_LoginLocors.m_Super = colselLoginSuper.Color;
            AdminMain.m_UserPref.m_LoginLocors.m_ViceSuper = colselLoginViceSuper.Color;
            AdminMain.m_UserPref.m_UseLoginColors = !checkBox5.Checked;
        }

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
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.colselLoginUser = new CommonUtils.ColorSelector();
            this.colselLoginViceManager = new CommonUtils.ColorSelector();
            this.colselLoginManager = new CommonUtils.ColorSelector();
            this.colselLoginViceSuper = new CommonUtils.ColorSelector();
            this.colselLoginSuper = new CommonUtils.ColorSelector();
            this.colselLoginViceAdmin = new CommonUtils.ColorSelector();
            this.colselLoginAdmin = new CommonUtils.ColorSelector();
            this.button5 = new System.Windows.Forms.Button();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.groupBox5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // groupBox5
            this.groupBox5.Controls.Add(this.panel2);
            this.groupBox5.Controls.Add(this.checkBox5);
            this.groupBox5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox5.Location = new System.Drawing.Point(0, 0);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(531, 467);
            this.groupBox5.TabIndex = 3;
            this.groupBox5.TabStop = false;
            this.groupBox5.Tag = "SETTINGS_COLORS_LOGINS";
            this.groupBox5.Text = "Nastavení barev loginů";
            // panel2
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            |System.Windows.Forms.AnchorStyles.Left) 
            |System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.colselLoginUser);
            this.panel2.Controls.Add(this.colselLoginViceManager);
            this.panel2.Controls.Add(this.colselLoginManager);
            this.panel2.Controls.Add(this.colselLoginViceSuper);
            this.panel2.Controls.Add(this.colselLoginSuper);
            this.panel2.Controls.Add(this.colselLoginViceAdmin);
            this.panel2.Controls.Add(this.colselLoginAdmin);
            this.panel2.Controls.Add(this.button5);
            this.panel2.Location = new System.Drawing.Point(6, 42);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(519, 419);
            this.panel2.TabIndex = 53;
            // colselLoginUser
            this.colselLoginUser.Location = new System.Drawing.Point(3, 110);
            this.colselLoginUser.Name = "colselLoginUser";
            this.colselLoginUser.Size = new System.Drawing.Size(226, 27);
            this.colselLoginUser.TabIndex = 67;
            this.colselLoginUser.Tag = "USERS_USER";
            this.colselLoginUser.TText = "Uzivatel";
            // colselLoginViceManager
            this.colselLoginViceManager.Location = new System.Drawing.Point(241, 75);
            this.colselLoginViceManager.Name = "colselLoginViceManager";
            this.colselLoginViceManager.Size = new System.Drawing.Size(226, 27);
            this.colselLoginViceManager.TabIndex = 66;
            this.colselLoginViceManager.Tag = "USERS_VICE_MANAGER";
            this.colselLoginViceManager.TText = "Zástupce vedoucího";
            // colselLoginManager
            this.colselLoginManager.Location = new System.Drawing.Point(241, 40);
            this.colselLoginManager.Name = "colselLoginManager";
            this.colselLoginManager.Size = new System.Drawing.Size(226, 27);
            this.colselLoginManager.TabIndex = 65;
            this.colselLoginManager.Tag = "USERS_MANAGER";
            this.colselLoginManager.TText = "Vedouci";
            // colselLoginViceSuper
            this.colselLoginViceSuper.Location = new System.Drawing.Point(241, 5);
            this.colselLoginViceSuper.Name = "colselLoginViceSuper";
            this.colselLoginViceSuper.Size = new System.Drawing.Size(226, 27);
            this.colselLoginViceSuper.TabIndex = 64;
            this.colselLoginViceSuper.Tag = "USERS_VICE_SUPER";
            this.colselLoginViceSuper.TText = "Vice super";
            // colselLoginSuper
            this.colselLoginSuper.Location = new System.Drawing.Point(3, 75);
            this.colselLoginSuper.Name = "colselLoginSuper";
            this.colselLoginSuper.Size = new System.Drawing.Size(226, 27);
            this.colselLoginSuper.TabIndex = 63;
            this.colselLoginSuper.Tag = "USERS_SUPER";
            this.colselLoginSuper.TText = "Super";
            // colselLoginViceAdmin
            this.colselLoginViceAdmin.Location = new System.Drawing.Point(3, 40);
            this.colselLoginViceAdmin.Name = "colselLoginViceAdmin";
            this.colselLoginViceAdmin.Size = new System.Drawing.Size(226, 27);
            this.colselLoginViceAdmin.TabIndex = 62;
            this.colselLoginViceAdmin.Tag = "USERS_VICE_ADMIN";
            this.colselLoginViceAdmin.TText = "Vice admin";
            // colselLoginAdmin
            this.colselLoginAdmin.Location = new System.Drawing.Point(3, 5);
            this.colselLoginAdmin.Name = "colselLoginAdmin";
            this.colselLoginAdmin.Size = new System.Drawing.Size(226, 27);
            this.colselLoginAdmin.TabIndex = 61;
            this.colselLoginAdmin.Tag = "USERS_ADMIN";
            this.colselLoginAdmin.TText = "Admin";
            // button5
            this.button5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button5.Location = new System.Drawing.Point(11, 384);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(75, 23);
            this.button5.TabIndex = 60;
            this.button5.Tag = "COMMON_DEFAULT";
            this.button5.Text = "Default";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // checkBox5
            this.checkBox5.AutoSize = true;
            this.checkBox5.Location = new System.Drawing.Point(17, 24);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new System.Drawing.Size(111, 17);
            this.checkBox5.TabIndex = 49;
            this.checkBox5.Tag = "SETTINGS_COLORS_DISABLE";
            this.checkBox5.Text = "Nepoužívat barvy";
            this.checkBox5.UseVisualStyleBackColor = true;
            this.checkBox5.CheckedChanged += new System.EventHandler(this.checkBox5_CheckedChanged);
            // LoginsSettings
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox5);
            this.Name = "LoginsSettings";
            this.Size = new System.Drawing.Size(531, 467);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
