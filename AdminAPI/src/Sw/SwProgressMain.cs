/*
 * Hosts the progress editors as five tabs: sequences, other files, tones, aux input and default
 * files. Init gives the sequence editor this view's parameter and removes the aux input tab when
 * SwPbx.IsSw() is true. Only then does it call base.Init.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using AdminAPI.Sw;

namespace AdminAPI.Sw
{
	public class SwProgressMain : Wrapper.DbBasicView
	{
		private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private SwProgressFileMain swProgressFileMain2;
        private SwProgressToneMain swProgressToneMain1;
        private System.Windows.Forms.TabPage tabPage5;
        private SwProgressAuxMain swProgressAuxMain2;
        private SwProgressFileDefaultMain swProgressFileDefaultMain1;
        private SwProgressSeqMain swProgressSeqMain1;

		public SwProgressMain()
		{
			InitializeComponent();
        }

		public override void Init()
		{
			// Done before base.Init so the sequence editor has its parameter when initialisation
			// runs.
			swProgressSeqMain1.SetParameter(m_Parameter);

            if(SwPbx.IsSw())
            {
                // The tab is taken out of TabPages, not merely hidden, so it shows no header.
                tabControl1.TabPages.Remove(tabPage5);
                tabPage5.Visible = false;
            }

			base.Init();
        }

		#region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.swProgressSeqMain1 = new AdminAPI.Sw.SwProgressSeqMain();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.swProgressFileMain2 = new AdminAPI.Sw.SwProgressFileMain();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.swProgressToneMain1 = new AdminAPI.Sw.SwProgressToneMain();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.swProgressAuxMain2 = new AdminAPI.Sw.SwProgressAuxMain();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.swProgressFileDefaultMain1 = new AdminAPI.Sw.SwProgressFileDefaultMain();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(850, 635);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.swProgressSeqMain1);
            this.tabPage1.Location = new System.Drawing.Point(4, 4);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(842, 609);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Tag = "SW_PROGRESS_TAB_SEQ";
            this.tabPage1.Text = "Sequences";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // swProgressSeqMain1
            // 
            this.swProgressSeqMain1.AutoScroll = true;
            this.swProgressSeqMain1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swProgressSeqMain1.Location = new System.Drawing.Point(3, 3);
            this.swProgressSeqMain1.Name = "swProgressSeqMain1";
            this.swProgressSeqMain1.ProgressFilter = null;
            this.swProgressSeqMain1.Size = new System.Drawing.Size(836, 603);
            this.swProgressSeqMain1.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.swProgressFileMain2);
            this.tabPage3.Location = new System.Drawing.Point(4, 4);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(842, 609);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Tag = "SW_PROGRESS_TAB_FILE_OTHER";
            this.tabPage3.Text = "OtherFiles";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // swProgressFileMain2
            // 
            this.swProgressFileMain2.AutoScroll = true;
            this.swProgressFileMain2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swProgressFileMain2.Location = new System.Drawing.Point(3, 3);
            this.swProgressFileMain2.Name = "swProgressFileMain2";
            this.swProgressFileMain2.Size = new System.Drawing.Size(836, 603);
            this.swProgressFileMain2.TabIndex = 1;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.swProgressToneMain1);
            this.tabPage4.Location = new System.Drawing.Point(4, 4);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(842, 609);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Tag = "SW_PROGRESS_TAB_TONE";
            this.tabPage4.Text = "Tones";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // swProgressToneMain1
            // 
            this.swProgressToneMain1.AutoScroll = true;
            this.swProgressToneMain1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swProgressToneMain1.Location = new System.Drawing.Point(3, 3);
            this.swProgressToneMain1.Name = "swProgressToneMain1";
            this.swProgressToneMain1.Size = new System.Drawing.Size(836, 603);
            this.swProgressToneMain1.TabIndex = 1;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.swProgressAuxMain2);
            this.tabPage5.Location = new System.Drawing.Point(4, 4);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(842, 609);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Tag = "SW_PROGRESS_TAB_AUX";
            this.tabPage5.Text = "Aux In";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // swProgressAuxMain2
            // 
            this.swProgressAuxMain2.AutoScroll = true;
            this.swProgressAuxMain2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swProgressAuxMain2.Location = new System.Drawing.Point(3, 3);
            this.swProgressAuxMain2.Name = "swProgressAuxMain2";
            this.swProgressAuxMain2.Size = new System.Drawing.Size(836, 603);
            this.swProgressAuxMain2.TabIndex = 1;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.swProgressFileDefaultMain1);
            this.tabPage2.Location = new System.Drawing.Point(4, 4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(842, 609);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Tag = "SW_PROGRESS_TAB_FILE_DEFAULT";
            this.tabPage2.Text = "DefaultFiles";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // swProgressFileDefaultMain1
            // 
            this.swProgressFileDefaultMain1.AutoScroll = true;
            this.swProgressFileDefaultMain1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swProgressFileDefaultMain1.Location = new System.Drawing.Point(3, 3);
            this.swProgressFileDefaultMain1.Name = "swProgressFileDefaultMain1";
            this.swProgressFileDefaultMain1.Size = new System.Drawing.Size(836, 603);
            this.swProgressFileDefaultMain1.TabIndex = 0;
            // 
            // SwProgressMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tabControl1);
            this.Name = "SwProgressMain";
            this.Size = new System.Drawing.Size(850, 635);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
	}
}
