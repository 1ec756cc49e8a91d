/*
 * Lets the user choose a color for each port type on a settings page, or switch port colors off.
 * Init loads the checkbox and the thirteen selectors from AdminMain.m_UserPref. SaveSettings
 * writes each color back to those preferences and to the shared
 * CC.Common.StackTypeDef.m_PortColors, so both hold the same values. The checkbox handler paints
 * the selectors black and disables them, and the Default button resets StackTypeDef and reloads
 * the selectors from it. Init must run after construction, because InitializeComponent leaves
 * every selector at -1 with no dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AdminAPI
{
    /// <summary>
    /// Settings page whose entry points are its Init and SaveSettings overrides of AdminSettings.
    /// </summary>
    public class PortsSettings : AdminSettings
    {
        private IContainer components;

        private GroupBox groupBox2;
        private CheckBox checkBox1;
        /// <summary>
        /// Parent of every selector and of the Default button, so switching its Enabled locks or
        /// unlocks all of them at once.
        /// </summary>
        private Panel panel1;
        private Button button12;
        private CommonUtils.ColorSelector colselPSSmtpd;
        private CommonUtils.ColorSelector colselPSSmtp;
        private CommonUtils.ColorSelector colselPSSIPGateway;
        private CommonUtils.ColorSelector colselPSSIPProxy;
        private CommonUtils.ColorSelector colselPSAux;
        private CommonUtils.ColorSelector colselPSGsm;
        private CommonUtils.ColorSelector colselPSAvl;
        private CommonUtils.ColorSelector colselPSAsl;
        private CommonUtils.ColorSelector colselPSCornet;
        private CommonUtils.ColorSelector colselPSPri;
        private CommonUtils.ColorSelector colselPSBri;
        /// <summary>
        /// A single dialog shared by all thirteen selectors; Init hands it to each one through
        /// m_ColorDialog.
        /// </summary>
        private ColorDialog colorDialog1;
        private CommonUtils.ColorSelector colselPSSoft;
        private CommonUtils.ColorSelector colselPSSMPP;

        public PortsSettings()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            // The checkbox means "don't use colors", hence the negation. It is set before the
            // colors because setting it to true raises CheckedChanged, which paints every selector
            // black and disables panel1. The assignments below then replace that black with the
            // stored colors while the panel stays disabled. Moving this line after them would
            // leave the selectors black.
            checkBox1.Checked = ! AdminMain.m_UserPref.m_UsePortColors;

            colselPSBri.Color = AdminMain.m_UserPref.m_PortColors.m_Bri;
            // Every selector gets the same dialog, so one picker serves the whole page.
            colselPSBri.m_ColorDialog = this.colorDialog1;

            colselPSPri.Color = AdminMain.m_UserPref.m_PortColors.m_Pri;
            colselPSPri.m_ColorDialog = this.colorDialog1;

            colselPSCornet.Color = AdminMain.m_UserPref.m_PortColors.m_Cornet;
            colselPSCornet.m_ColorDialog = this.colorDialog1;

            colselPSAvl.Color = AdminMain.m_UserPref.m_PortColors.m_Avl;
            colselPSAvl.m_ColorDialog = this.colorDialog1;

            colselPSAsl.Color = AdminMain.m_UserPref.m_PortColors.m_Asl;
            colselPSAsl.m_ColorDialog = this.colorDialog1;

            colselPSAux.Color = AdminMain.m_UserPref.m_PortColors.m_Aux;
            colselPSAux.m_ColorDialog = this.colorDialog1;

            colselPSGsm.Color = AdminMain.m_UserPref.m_PortColors.m_Gsm;
            colselPSGsm.m_ColorDialog = this.colorDialog1;

            colselPSSIPProxy.Color = AdminMain.m_UserPref.m_PortColors.m_SipProxy;
            colselPSSIPProxy.m_ColorDialog = this.colorDialog1;

            colselPSSIPGateway.Color = AdminMain.m_UserPref.m_PortColors.m_SipGateway;
            colselPSSIPGateway.m_ColorDialog = this.colorDialog1;

            colselPSSmtp.Color = AdminMain.m_UserPref.m_PortColors.m_Smtp;
            colselPSSmtp.m_ColorDialog = this.colorDialog1;

            colselPSSmtpd.Color = AdminMain.m_UserPref.m_PortColors.m_Smtpd;
            colselPSSmtpd.m_ColorDialog = this.colorDialog1;

            colselPSSoft.Color = AdminMain.m_UserPref.m_PortColors.m_Soft;
            colselPSSoft.m_ColorDialog = this.colorDialog1;

            colselPSSMPP.Color = AdminMain.m_UserPref.m_PortColors.m_Smpp;
            colselPSSMPP.m_ColorDialog = this.colorDialog1;
        }

        /// <summary>
        /// Resets the global StackTypeDef.m_PortColors at once, before any save, then copies its
        /// values into the selectors. AdminMain.m_UserPref is left unchanged until SaveSettings
        /// runs.
        /// </summary>
        private void button12_Click( object sender, EventArgs e )
        {
            CC.Common.StackTypeDef.m_PortColors.SetToDefault();

            colselPSSIPGateway.Color = CC.Common.StackTypeDef.m_PortColors.m_SipGateway;
            colselPSSIPProxy.Color = CC.Common.StackTypeDef.m_PortColors.m_SipProxy;
            colselPSPri.Color = CC.Common.StackTypeDef.m_PortColors.m_Pri;
            colselPSBri.Color = CC.Common.StackTypeDef.m_PortColors.m_Bri;
            colselPSCornet.Color = CC.Common.StackTypeDef.m_PortColors.m_Cornet;
            colselPSAsl.Color = CC.Common.StackTypeDef.m_PortColors.m_Asl;
            colselPSAvl.Color = CC.Common.StackTypeDef.m_PortColors.m_Avl;
            colselPSGsm.Color = CC.Common.StackTypeDef.m_PortColors.m_Gsm;
            colselPSAux.Color = CC.Common.StackTypeDef.m_PortColors.m_Aux;
            colselPSSmtp.Color = CC.Common.StackTypeDef.m_PortColors.m_Smtp;
            colselPSSmtpd.Color = CC.Common.StackTypeDef.m_PortColors.m_Smtpd;
            colselPSSoft.Color = CC.Common.StackTypeDef.m_PortColors.m_Soft;
            colselPSSMPP.Color = CC.Common.StackTypeDef.m_PortColors.m_Smpp;
            // Repaints the panel and its selectors after all thirteen color changes.
            panel1.Refresh();
        }

        /// <summary>
        /// Checking the box paints every selector black. Unchecking only re-enables the panel and
        /// does not bring back the earlier colors, which stay black until edited or reset with
        /// Default.
        /// </summary>
        private void checkBox1_CheckedChanged( object sender, EventArgs e )
        {
            if ( checkBox1.Checked )
            {
                colselPSSIPGateway.Color = Color.Black.ToArgb();
                colselPSSIPProxy.Color = Color.Black.ToArgb();
                colselPSPri.Color = Color.Black.ToArgb();
                colselPSBri.Color = Color.Black.ToArgb();
                colselPSCornet.Color = Color.Black.ToArgb();
                colselPSAsl.Color = Color.Black.ToArgb();
                colselPSAvl.Color = Color.Black.ToArgb();
                colselPSGsm.Color = Color.Black.ToArgb();
                colselPSAux.Color = Color.Black.ToArgb();
                colselPSSmtp.Color = Color.Black.ToArgb();
                colselPSSmtpd.Color = Color.Black.ToArgb();
                colselPSSoft.Color = Color.Black.ToArgb();
                colselPSSMPP.Color = Color.Black.ToArgb();
            }
            panel1.Enabled = ! checkBox1.Checked;
        }

        public override void SaveSettings()
        {
            // Stored inverted, matching Init: a checked box means port colors are off.
            AdminMain.m_UserPref.m_UsePortColors = ! checkBox1.Checked;

            // Chained assignment: the selector color goes first into StackTypeDef.m_PortColors,
            // and the same value goes into the user preferences, keeping both copies equal. If the
            // user checked the box during this session, the values stored are the black that the
            // handler set.
            AdminMain.m_UserPref.m_PortColors.m_Pri = CC.Common.StackTypeDef.m_PortColors.m_Pri = colselPSPri.Color;
            AdminMain.m_UserPref.m_PortColors.m_Bri = CC.Common.StackTypeDef.m_PortColors.m_Bri = colselPSBri.Color;
            AdminMain.m_UserPref.m_PortColors.m_Avl = CC.Common.StackTypeDef.m_PortColors.m_Avl = colselPSAvl.Color;
            AdminMain.m_UserPref.m_PortColors.m_Asl = CC.Common.StackTypeDef.m_PortColors.m_Asl = colselPSAsl.Color;
            AdminMain.m_UserPref.m_PortColors.m_Aux = CC.Common.StackTypeDef.m_PortColors.m_Aux = colselPSAux.Color;
            AdminMain.m_UserPref.m_PortColors.m_Gsm = CC.Common.StackTypeDef.m_PortColors.m_Gsm = colselPSGsm.Color;
            AdminMain.m_UserPref.m_PortColors.m_Cornet = CC.Common.StackTypeDef.m_PortColors.m_Cornet = colselPSCornet.Color;
            AdminMain.m_UserPref.m_PortColors.m_SipProxy = CC.Common.StackTypeDef.m_PortColors.m_SipProxy = colselPSSIPProxy.Color;
            AdminMain.m_UserPref.m_PortColors.m_SipGateway = CC.Common.StackTypeDef.m_PortColors.m_SipGateway = colselPSSIPGateway.Color;
            AdminMain.m_UserPref.m_PortColors.m_Smtp = CC.Common.StackTypeDef.m_PortColors.m_Smtp = colselPSSmtp.Color;
            AdminMain.m_UserPref.m_PortColors.m_Smtpd = CC.Common.StackTypeDef.m_PortColors.m_Smtpd = colselPSSmtpd.Color;
            AdminMain.m_UserPref.m_PortColors.m_Soft = CC.Common.StackTypeDef.m_PortColors.m_Soft = colselPSSoft.Color;
            AdminMain.m_UserPref.m_PortColors.m_Smpp = CC.Common.StackTypeDef.m_PortColors.m_Smpp = colselPSSMPP.Color;
        }

        #region ( kod generovany pri editaci dialogu )

        /// <summary>
        /// Disposes the designer container only when called with disposing true, not from a
        /// finalizer, then lets the base class release the rest.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the page: a docked group box holds the checkbox and an anchored panel. The panel
        /// has a two-column grid of 215x29 selectors spaced 35 px apart vertically, with the
        /// Default button pinned to the bottom left. Every selector starts at color -1 until Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.colselPSSoft = new CommonUtils.ColorSelector();
            this.colselPSSmtpd = new CommonUtils.ColorSelector();
            this.colselPSSmtp = new CommonUtils.ColorSelector();
            this.colselPSSIPGateway = new CommonUtils.ColorSelector();
            this.colselPSSIPProxy = new CommonUtils.ColorSelector();
            this.colselPSAux = new CommonUtils.ColorSelector();
            this.colselPSGsm = new CommonUtils.ColorSelector();
            this.colselPSAvl = new CommonUtils.ColorSelector();
            this.colselPSAsl = new CommonUtils.ColorSelector();
            this.colselPSCornet = new CommonUtils.ColorSelector();
            this.colselPSPri = new CommonUtils.ColorSelector();
            this.colselPSBri = new CommonUtils.ColorSelector();
            this.button12 = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.colselPSSMPP = new CommonUtils.ColorSelector();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBox1);
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(531, 467);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Tag = "SETTINGS_COLORS_SET";
            this.groupBox2.Text = "Nastavení barev portů";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(17, 24);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(111, 17);
            this.checkBox1.TabIndex = 35;
            this.checkBox1.Tag = "SETTINGS_COLORS_DISABLE";
            this.checkBox1.Text = "Nepoužívat barvy";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.colselPSSMPP);
            this.panel1.Controls.Add(this.colselPSSoft);
            this.panel1.Controls.Add(this.colselPSSmtpd);
            this.panel1.Controls.Add(this.colselPSSmtp);
            this.panel1.Controls.Add(this.colselPSSIPGateway);
            this.panel1.Controls.Add(this.colselPSSIPProxy);
            this.panel1.Controls.Add(this.colselPSAux);
            this.panel1.Controls.Add(this.colselPSGsm);
            this.panel1.Controls.Add(this.colselPSAvl);
            this.panel1.Controls.Add(this.colselPSAsl);
            this.panel1.Controls.Add(this.colselPSCornet);
            this.panel1.Controls.Add(this.colselPSPri);
            this.panel1.Controls.Add(this.colselPSBri);
            this.panel1.Controls.Add(this.button12);
            this.panel1.Location = new System.Drawing.Point(6, 42);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(519, 419);
            this.panel1.TabIndex = 36;
            // 
            // colselPSSoft
            // 
            this.colselPSSoft.Color = -1;
            this.colselPSSoft.Location = new System.Drawing.Point(243, 180);
            this.colselPSSoft.Name = "colselPSSoft";
            this.colselPSSoft.Size = new System.Drawing.Size(215, 29);
            this.colselPSSoft.TabIndex = 60;
            this.colselPSSoft.Tag = "COMMON_PS_SOFT";
            this.colselPSSoft.TText = "Softwarový";
            // 
            // colselPSSmtpd
            // 
            this.colselPSSmtpd.Color = -1;
            this.colselPSSmtpd.Location = new System.Drawing.Point(243, 145);
            this.colselPSSmtpd.Name = "colselPSSmtpd";
            this.colselPSSmtpd.Size = new System.Drawing.Size(215, 29);
            this.colselPSSmtpd.TabIndex = 59;
            this.colselPSSmtpd.Tag = "COMMON_PS_SMTPD";
            this.colselPSSmtpd.TText = "SMTPD";
            // 
            // colselPSSmtp
            // 
            this.colselPSSmtp.Color = -1;
            this.colselPSSmtp.Location = new System.Drawing.Point(243, 110);
            this.colselPSSmtp.Name = "colselPSSmtp";
            this.colselPSSmtp.Size = new System.Drawing.Size(215, 29);
            this.colselPSSmtp.TabIndex = 58;
            this.colselPSSmtp.Tag = "COMMON_PS_SMTP";
            this.colselPSSmtp.TText = "SMTP";
            // 
            // colselPSSIPGateway
            // 
            this.colselPSSIPGateway.Color = -1;
            this.colselPSSIPGateway.Location = new System.Drawing.Point(3, 145);
            this.colselPSSIPGateway.Name = "colselPSSIPGateway";
            this.colselPSSIPGateway.Size = new System.Drawing.Size(215, 29);
            this.colselPSSIPGateway.TabIndex = 57;
            this.colselPSSIPGateway.Tag = "COMMON_PS_SIP_GATEWAY";
            this.colselPSSIPGateway.TText = "SIP gateway";
            // 
            // colselPSSIPProxy
            // 
            this.colselPSSIPProxy.Color = -1;
            this.colselPSSIPProxy.Location = new System.Drawing.Point(243, 75);
            this.colselPSSIPProxy.Name = "colselPSSIPProxy";
            this.colselPSSIPProxy.Size = new System.Drawing.Size(215, 29);
            this.colselPSSIPProxy.TabIndex = 56;
            this.colselPSSIPProxy.Tag = "COMMON_PS_SIP_PROXY";
            this.colselPSSIPProxy.TText = "SIP Proxy";
            // 
            // colselPSAux
            // 
            this.colselPSAux.Color = -1;
            this.colselPSAux.Location = new System.Drawing.Point(243, 40);
            this.colselPSAux.Name = "colselPSAux";
            this.colselPSAux.Size = new System.Drawing.Size(215, 29);
            this.colselPSAux.TabIndex = 55;
            this.colselPSAux.Tag = "COMMON_PS_AUX";
            this.colselPSAux.TText = "Aux";
            // 
            // colselPSGsm
            // 
            this.colselPSGsm.Color = -1;
            this.colselPSGsm.Location = new System.Drawing.Point(243, 5);
            this.colselPSGsm.Name = "colselPSGsm";
            this.colselPSGsm.Size = new System.Drawing.Size(215, 29);
            this.colselPSGsm.TabIndex = 54;
            this.colselPSGsm.Tag = "COMMON_PS_GSM";
            this.colselPSGsm.TText = "Gsm";
            // 
            // colselPSAvl
            // 
            this.colselPSAvl.Color = -1;
            this.colselPSAvl.Location = new System.Drawing.Point(3, 180);
            this.colselPSAvl.Name = "colselPSAvl";
            this.colselPSAvl.Size = new System.Drawing.Size(215, 29);
            this.colselPSAvl.TabIndex = 53;
            this.colselPSAvl.Tag = "COMMON_PS_AVL";
            this.colselPSAvl.TText = "Avl";
            // 
            // colselPSAsl
            // 
            this.colselPSAsl.Color = -1;
            this.colselPSAsl.Location = new System.Drawing.Point(3, 110);
            this.colselPSAsl.Name = "colselPSAsl";
            this.colselPSAsl.Size = new System.Drawing.Size(215, 29);
            this.colselPSAsl.TabIndex = 52;
            this.colselPSAsl.Tag = "COMMON_PS_ASL";
            this.colselPSAsl.TText = "Asl";
            // 
            // colselPSCornet
            // 
            this.colselPSCornet.Color = -1;
            this.colselPSCornet.Location = new System.Drawing.Point(3, 75);
            this.colselPSCornet.Name = "colselPSCornet";
            this.colselPSCornet.Size = new System.Drawing.Size(215, 29);
            this.colselPSCornet.TabIndex = 51;
            this.colselPSCornet.Tag = "COMMON_PS_CORNET";
            this.colselPSCornet.TText = "Cornet";
            // 
            // colselPSPri
            // 
            this.colselPSPri.Color = -1;
            this.colselPSPri.Location = new System.Drawing.Point(3, 40);
            this.colselPSPri.Name = "colselPSPri";
            this.colselPSPri.Size = new System.Drawing.Size(215, 29);
            this.colselPSPri.TabIndex = 50;
            this.colselPSPri.Tag = "COMMON_PS_PRI";
            this.colselPSPri.TText = "PRI";
            // 
            // colselPSBri
            // 
            this.colselPSBri.Color = -1;
            this.colselPSBri.Location = new System.Drawing.Point(3, 5);
            this.colselPSBri.Name = "colselPSBri";
            this.colselPSBri.Size = new System.Drawing.Size(215, 29);
            this.colselPSBri.TabIndex = 49;
            this.colselPSBri.Tag = "COMMON_PS_BRI";
            this.colselPSBri.TText = "BRI";
            // 
            // button12
            // 
            this.button12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button12.Location = new System.Drawing.Point(11, 384);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(75, 23);
            this.button12.TabIndex = 35;
            this.button12.Tag = "COMMON_DEFAULT";
            this.button12.Text = "Default";
            this.button12.UseVisualStyleBackColor = true;
            this.button12.Click += new System.EventHandler(this.button12_Click);
            // 
            // colselPSSMPP
            // 
            this.colselPSSMPP.Color = -1;
            this.colselPSSMPP.Location = new System.Drawing.Point(3, 215);
            this.colselPSSMPP.Name = "colselPSSMPP";
            this.colselPSSMPP.Size = new System.Drawing.Size(215, 29);
            this.colselPSSMPP.TabIndex = 61;
            this.colselPSSMPP.Tag = "COMMON_PS_SMPP";
            this.colselPSSMPP.TText = "SMPP";
            // 
            // PortsSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Name = "PortsSettings";
            this.Size = new System.Drawing.Size( 531, 467 );
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
