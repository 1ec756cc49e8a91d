/*
 * A WinForms session pot for a virtual input. Before running the base initialization, it points
 * the base pot at the virtual inputs table and its id filter. SetIcon replaces the picture shown
 * in the pot, and Dispose releases the designer components before the base class.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZaldeDex.Sessions.Pots
{
    public class VirtualPot : SessionPot
    {
        private System.ComponentModel.IContainer components = null;

        public VirtualPot()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            // Both fields are assigned ahead of base.Init, so they are in place when the base
            // initialization runs.
            m_sourceTable = "ELLELIX_SRVT_VIRTUAL_INPUTS";
            m_sourceFilter = "VirtualInputId=";
            base.Init();
        }

        /// <summary>
        /// Replaces the image that InitializeComponent set from resources.
        /// </summary>
        public void SetIcon(Image icon)
        {
            pictureBox1.Image = icon;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VirtualPot));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelOne.SuspendLayout();
            this.SuspendLayout();
            //
            // pictureBox1
            //
            this.pictureBox1.Image = global::ZaldeDex.Properties.Resources.virtual_input_small_dark;
            //
            // label1
            //
            this.label1.Size = new System.Drawing.Size(115, 13);
            this.label1.Tag = "";
            this.label1.Text = "SESS_VIRTUAL_POT";
            //
            // VirtualPot
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Name = "VirtualPot";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelOne.ResumeLayout(false);
            this.panelOne.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
