using System;
using System.ComponentModel;
using Wrapper;

namespace AdminAPI.Misc.Licenses
{
    partial class LicMain
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "Designer")]
        private System.ComponentModel.IContainer components = null;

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
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated Code")]
        private void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnCpyToClip = new System.Windows.Forms.Button();
            this.licFiles = new AdminAPI.Misc.Licenses.LicFiles();
            this.licFeatures = new AdminAPI.Misc.Licenses.LicFeatures();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Location = new System.Drawing.Point(0, 35);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.licFiles);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.licFeatures);
            this.splitContainer.Size = new System.Drawing.Size(604, 436);
            this.splitContainer.SplitterDistance = 163;
            this.splitContainer.SplitterWidth = 2;
            this.splitContainer.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 1;
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(156, 6);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(339, 20);
            this.textBox1.TabIndex = 2;
            // 
            // btnCpyToClip
            // 
            this.btnCpyToClip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCpyToClip.Location = new System.Drawing.Point(501, 4);
            this.btnCpyToClip.Name = "btnCpyToClip";
            this.btnCpyToClip.Size = new System.Drawing.Size(102, 23);
            this.btnCpyToClip.TabIndex = 3;
            this.btnCpyToClip.Text = "Copy to Clipboard";
            this.btnCpyToClip.UseVisualStyleBackColor = true;
            this.btnCpyToClip.Click += new System.EventHandler(this.btnCpyToClip_Click);
            // 
            // licFiles
            // 
            this.licFiles.AlwaysReload = false;
            this.licFiles.AutoScroll = true;
            this.licFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licFiles.Initializing = false;
            this.licFiles.Location = new System.Drawing.Point(0, 0);
            this.licFiles.m_GotoParameter = null;
            this.licFiles.m_Parameter = null;
            this.licFiles.Name = "licFiles";
            this.licFiles.Size = new System.Drawing.Size(600, 159);
            this.licFiles.TabIndex = 1;
            // 
            // licFeatures
            // 
            this.licFeatures.AlwaysReload = false;
            this.licFeatures.AutoScroll = true;
            this.licFeatures.Dock = System.Windows.Forms.DockStyle.Fill;
            this.licFeatures.Initializing = false;
            this.licFeatures.Location = new System.Drawing.Point(0, 0);
            this.licFeatures.m_GotoParameter = null;
            this.licFeatures.m_Parameter = null;
            this.licFeatures.Name = "licFeatures";
            this.licFeatures.Size = new System.Drawing.Size(600, 267);
            this.licFeatures.TabIndex = 1;
            // 
            // LicMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCpyToClip);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.splitContainer);
            this.Name = "LicMain";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer;
        private LicFiles licFiles;
        private LicFeatures licFeatures;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btnCpyToClip;




    }
}
