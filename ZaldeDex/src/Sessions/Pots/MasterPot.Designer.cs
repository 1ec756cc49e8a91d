using CommonUtils;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeDex.Sessions.Pots
{
    [GrabAttribute(false)]
    public class MasterPot : SessionPot
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CommonUtils.ThreeStateButton activator;
        public CommonUtils.ThreeStateButton listeningIn;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.FlowLayoutPanel destinationsPanel;

        public MasterPot()
        {
            // this is a constant control over system
            m_expandMask |= ExpandType.Extended;
            ExpandState = ExpandType.Extended;
            expandBtn.Visible = false;
            removeBtn.Visible = false;

            InitializeComponent();
            panelBottom.SuspendLayout();
            panelBottom.Controls.AddRange(
                new Control[] {
                    activator,
                    listeningIn
                });
            panelBottom.ResumeLayout(true);
            label4.Text = National.GetText((string)label4.Tag);
        }

        protected override void OnInit() {
            base.Init();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterPot));
            this.activator = new CommonUtils.ThreeStateButton();
            this.listeningIn = new CommonUtils.ThreeStateButton();
            this.label4 = new System.Windows.Forms.Label();
            this.destinationsPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelOne.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelOne
            // 
            this.panelOne.Controls.Add(this.label4);
            this.panelOne.Controls.Add(this.destinationsPanel);
            this.panelOne.Size = new System.Drawing.Size(287, 244);
            this.panelOne.Controls.SetChildIndex(this.destinationsPanel, 0);
            this.panelOne.Controls.SetChildIndex(this.label4, 0);
            this.panelOne.Controls.SetChildIndex(this.level, 0);
            this.panelOne.Controls.SetChildIndex(this.volume, 0);
            this.panelOne.Controls.SetChildIndex(this.balance, 0);
            this.panelOne.Controls.SetChildIndex(this.label3, 0);
            this.panelOne.Controls.SetChildIndex(this.label2, 0);
            // 
            // label1
            // 
            this.label1.Size = new System.Drawing.Size(39, 13);
            this.label1.Tag = "SESS_MASTER_POT";
            this.label1.Text = "Master";
            // 
            // volume
            // 
            this.volume.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(172)))));
            // 
            // balance
            // 
            this.balance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(227)))), ((int)(((byte)(172)))));
            // 
            // skinnedBackground1
            // 
            this.skinnedBackground1.Bottom = 46;
            this.skinnedBackground1.DoomedControl = this;
            this.skinnedBackground1.FillLayout = CommonUtils.SkinnedBackground.FillType.Stretch;
            this.skinnedBackground1.Left = 4;
            this.skinnedBackground1.Right = 4;
            this.skinnedBackground1.SourceImage = ZaldeDex.Properties.Resources.session_master_pot_bg;
            this.skinnedBackground1.Stripes = new System.Drawing.Rectangle(4, 28, 4, 46);
            this.skinnedBackground1.Top = 28;
            // 
            // activator
            // 
            this.activator.Appearance = System.Windows.Forms.Appearance.Button;
            this.activator.BackgroundImage = global::ZaldeDex.Properties.Resources.SessionActivate_32;
            this.activator.CheckedImage = global::ZaldeDex.Properties.Resources.SessionDeactivate_32;
            this.activator.CheckedSmallImage = null;
            this.activator.FlatAppearance.BorderSize = 0;
            this.activator.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.activator.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.activator.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.activator.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.activator.HoverImage = global::ZaldeDex.Properties.Resources.SessionActivate_dark_32;
            this.activator.HoverImageChecked = global::ZaldeDex.Properties.Resources.SessionDeactivate_dark_32;
            this.activator.IndeterminateImage = null;
            this.activator.Location = new System.Drawing.Point(41, 3);
            this.activator.Name = "activator";
            this.activator.Size = new System.Drawing.Size(32, 32);
            this.activator.TabIndex = 11;
            this.activator.UncheckedImage = global::ZaldeDex.Properties.Resources.SessionActivate_32;
            this.activator.UncheckedSmallImage = null;
            this.activator.UseHoverImage = true;
            this.activator.UseVisualStyleBackColor = true;
            // 
            // listeningIn
            // 
            this.listeningIn.Appearance = System.Windows.Forms.Appearance.Button;
            this.listeningIn.BackgroundImage = global::ZaldeDex.Properties.Resources.SessionListeningIn_OFF_32;
            this.listeningIn.CheckedImage = global::ZaldeDex.Properties.Resources.SessionListeningIn_ON_32;
            this.listeningIn.CheckedSmallImage = null;
            this.listeningIn.FlatAppearance.BorderSize = 0;
            this.listeningIn.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.listeningIn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.listeningIn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.listeningIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.listeningIn.HoverImage = global::ZaldeDex.Properties.Resources.SessionListeningIn_OFF_dark_32;
            this.listeningIn.HoverImageChecked = global::ZaldeDex.Properties.Resources.SessionListeningIn_ON_dark_32;
            this.listeningIn.IndeterminateImage = null;
            this.listeningIn.Location = new System.Drawing.Point(79, 3);
            this.listeningIn.Name = "listeningIn";
            this.listeningIn.Size = new System.Drawing.Size(32, 32);
            this.listeningIn.TabIndex = 12;
            this.listeningIn.UncheckedImage = global::ZaldeDex.Properties.Resources.SessionListeningIn_OFF_32;
            this.listeningIn.UncheckedSmallImage = null;
            this.listeningIn.UseHoverImage = true;
            this.listeningIn.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(97, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(106, 13);
            this.label4.TabIndex = 13;
            this.label4.Tag = "SPKS_DEST_TITLE";
            this.label4.Text = "SPKS_DEST_TITLE";
            // 
            // destinationsPanel
            // 
            this.destinationsPanel.AutoScroll = true;
            this.destinationsPanel.BackColor = System.Drawing.Color.White;
            this.destinationsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.destinationsPanel.Location = new System.Drawing.Point(100, 28);
            this.destinationsPanel.Name = "destinationsPanel";
            this.destinationsPanel.Size = new System.Drawing.Size(175, 153);
            this.destinationsPanel.TabIndex = 14;
            // 
            // MasterPot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Name = "MasterPot";
            this.Size = new System.Drawing.Size(287, 268);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelOne.ResumeLayout(false);
            this.panelOne.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
